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
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
    public class MeshRenderer : Renderer { }
    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class GUITexture : Behaviour
    {
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset { get; set; }
    }

    public class EllipsoidParticleEmitter : Component
    {
        public float minEmission { get; set; } = 50f;
        public float maxEmission { get; set; } = 50f;
    }
    public class ParticleAnimator : Component
    {
        public Vector3 force { get; set; }
    }
    public class ParticleRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public float emissionRate { get; set; } = 10f;
        public float startLifetime { get; set; } = 5f;
        /// <summary>
        /// Play and Pause do nothing here, while Unity's ParticleSystem starts or pauses its
        /// particles.
        /// </summary>
        public void Play() { }
        public void Pause() { }
    }
}
