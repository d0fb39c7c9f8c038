// Stand-in for Unity's assets, Resources and SceneManager (engine not rebuilt): text assets from files, placeholder art, registered prefabs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }

    public class TextAsset : Object
    {
        string _text;
        public TextAsset(string text) { _text = text; }
        public string text { get { return _text; } }
        public override string ToString() { return _text; }
    }

    public class Texture : Object
    {
    }
    public class Material : Object
    {
        public Material() { }
        public Material(Material source) { name = source.name; mainTexture = source.mainTexture; color = source.color; }
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
    }
    public class Sprite : Object
    {
    }
    public class Mesh : Object
    {
        public void Clear() { }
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
            // Sprite, Texture, AudioClip and Material paths give a new placeholder even when no
            // file exists, whereas Unity's Resources.Load returns null for a missing asset.
            if (type.IsAssignableFrom(typeof(TextAsset)) && file != null) r = new TextAsset(File.ReadAllText(file));
            else if (type == typeof(Sprite)) r = LoadAll<Sprite>(path).FirstOrDefault() ?? new Sprite();
            else if (type == typeof(Texture)) r = new Texture();
            else if (type == typeof(AudioClip)) r = new AudioClip();
            else if (type == typeof(Material)) r = new Material();
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) r = (Object)Activator.CreateInstance(type, true);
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
            // Sprite sheets are text files naming one sprite per non-empty line, so these sprites
            // carry a name and no image, unlike Unity, which slices them from textures.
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
        /// <summary>
        /// Completes at once here; Unity unloads asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return EngineHost.QueueScene(sceneBuildIndex); }
    }
}
