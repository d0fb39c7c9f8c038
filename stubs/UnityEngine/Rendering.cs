// Stand-in for Unity's renderers, GUITexture and legacy/Shuriken particles (engine not rebuilt): state only, nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material _material;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        public Material material
        {
            get { return _material ?? (_material = sharedMaterial == null ? new Material() : new Material(sharedMaterial)); }
            set { _material = value; sharedMaterial = value; }
        }
        public Material[] materials { get { return new[] { material }; } set { material = value.Length > 0 ? value[0] : null; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }
    public class MeshRenderer : Renderer { }
    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }

    public class GUIElement : Behaviour { }
    public class GUITexture : GUIElement
    {
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset { get; set; }
        public Texture texture { get; set; }
    }

    public class ParticleEmitter : Component
    {
        public bool enabled { get; set; } = true;
        public bool emit { get; set; } = true;
        public float minEmission { get; set; } = 50f;
        public float maxEmission { get; set; } = 50f;
        public float minEnergy { get; set; } = 3f;
        public float maxEnergy { get; set; } = 3f;
        public int particleCount { get { return 0; } }
        public void Emit() { }
        public void ClearParticles() { }
    }
    public class EllipsoidParticleEmitter : ParticleEmitter { }
    public class ParticleAnimator : Component
    {
        public Vector3 force { get; set; }
        public bool autodestruct { get; set; }
    }
    public class ParticleRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public float emissionRate { get; set; } = 10f;
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public bool isStopped { get { return !isPlaying && !isPaused; } }
        public int particleCount { get { return 0; } }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { isPlaying = true; isPaused = false; }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { isPlaying = false; isPaused = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { isPlaying = false; isPaused = false; }
        public void Clear() { }
        public void Emit(int count) { }
    }
}
