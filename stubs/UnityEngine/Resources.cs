// Stand-in for Unity's assets, Resources and SceneManager (engine not rebuilt): text assets from files, placeholder art, registered prefabs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public class TextAsset : Object
    {
        string _text;
        public TextAsset() { }
        public TextAsset(string text) { _text = text; }
        public string text { get { return _text; } }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(_text ?? ""); } }
        public override string ToString() { return _text; }
    }

    public class Texture : Object
    {
        public int width { get; set; } = 64;
        public int height { get; set; } = 64;
    }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }
    public class Material : Object
    {
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { name = source.name; shader = source.shader; mainTexture = source.mainTexture; color = source.color; }
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; }
        public void SetTexture(string propertyName, Texture texture) { mainTexture = texture; }
        public void SetColor(string propertyName, Color c) { color = c; }
        public void SetFloat(string propertyName, float value) { }
    }
    public class Sprite : Object
    {
        Texture2D _texture;
        public Texture2D texture { get { return _texture ?? (_texture = new Texture2D { name = name }); } set { _texture = value; } }
        public Rect rect { get; set; } = new Rect(0, 0, 64, 64);
        public Vector2 pivot { get; set; } = new Vector2(32, 32);
        public float pixelsPerUnit { get; set; } = 100f;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name }; }
    }
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public void Clear() { vertices = new Vector3[0]; }
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string File0(string path)
        {
            var full = Path.Combine(EngineHost.ResourcesPath, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full) && !f.EndsWith(".meta"))
                .OrderBy(f => f).FirstOrDefault();
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance;
            if (EngineHost.prefabs.TryGetValue(path, out var prefab))
            {
                if (type.IsInstanceOfType(prefab)) return prefab;
                if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
            }
            string key = type.FullName + ":" + path;
            if (cache.TryGetValue(key, out var hit)) return hit;
            Object r = null;
            var file = File0(path);
            if (type.IsAssignableFrom(typeof(TextAsset)) && file != null) r = new TextAsset(File.ReadAllText(file));
            else if (type == typeof(Sprite)) r = LoadAll<Sprite>(path).FirstOrDefault() ?? new Sprite();
            else if (type == typeof(Texture) || type == typeof(Texture2D)) r = new Texture2D();
            else if (type == typeof(AudioClip)) r = new AudioClip();
            else if (type == typeof(Material)) r = new Material();
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) r = ScriptableObject.CreateInstance(type);
            if (r == null) return null;
            if (string.IsNullOrEmpty(r.name)) r.name = Path.GetFileName(path);
            cache[key] = r;
            return r;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path, Type type)
        {
            if (type != typeof(Sprite))
            {
                var r = Load(path, type);
                return r == null ? new Object[0] : new[] { r };
            }
            string key = "all:" + path;
            if (cache.TryGetValue(key, out var hit)) return ((Holder)hit).items;
            var full = Path.Combine(EngineHost.ResourcesPath, path);
            IEnumerable<string> sheets = Directory.Exists(full)
                ? Directory.GetFiles(full, "*.txt").OrderBy(f => f)
                : File.Exists(full + ".txt") ? new[] { full + ".txt" } : new string[0];
            var items = sheets.SelectMany(File.ReadAllLines).Select(l => l.Trim()).Where(l => l.Length > 0)
                .Select(l => (Object)new Sprite { name = l }).ToArray();
            cache[key] = new Holder { items = items };
            return items;
        }
        class Holder : Object { public Object[] items; }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var k in cache.Where(p => p.Value == (object)assetToUnload).Select(p => p.Key).ToList()) cache.Remove(k);
        }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get { return "scene" + buildIndex; } }
        public bool isLoaded { get { return true; } }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { buildIndex = EngineHost.currentScene }; }
        public static void LoadScene(int sceneBuildIndex) { EngineHost.QueueScene(sceneBuildIndex); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(sceneBuildIndex); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return EngineHost.QueueScene(sceneBuildIndex); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(sceneBuildIndex); }
        public static int sceneCountInBuildSettings { get { return EngineHost.SceneCount; } }
    }
}
