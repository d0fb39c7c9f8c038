// Stand-in for Unity's Time, Input, Screen, Application, PlayerPrefs, Handheld and Camera (engine not rebuilt): state kept by EngineHost.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)EngineHost.now; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get { return (float)EngineHost.unscaledNow; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        Escape = 27, Space = 32
    }

    public static class Input
    {
        internal static HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), prev = new HashSet<KeyCode>();
        internal static bool mouseTarget, mouseNow, mousePrev;
        internal static Vector3 mousePos;

        internal static void BeginFrame()
        {
            prev = down; down = pending; pending = new HashSet<KeyCode>();
            mousePrev = mouseNow; mouseNow = mouseTarget;
        }
        internal static void Clear() { pending.Clear(); down.Clear(); prev.Clear(); mouseTarget = mouseNow = mousePrev = false; mousePos = Vector3.zero; }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// Only button 0 is ever reported as pressed here, unlike Unity, which also tracks the
        /// right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseNow; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseNow && !mousePrev; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseNow && mousePrev; }
        public static Vector3 mousePosition { get { return mousePos; } }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }


    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1080 by 1920 here instead of the real display size that
        /// Unity reports.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
    }


    public static class Application
    {
        public static string persistentDataPath { get { Directory.CreateDirectory(EngineHost.DataPath); return EngineHost.DataPath; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static string version { get { return "1.0"; } }
        public static string unityVersion { get { return "5.6.7f1"; } }
        public static bool HasProLicense() { return false; }
        /// <summary>
        /// In this stub the URL is only logged and nothing is opened, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
        public static void Quit() { EngineHost.RequestQuit(); }
        public static void CancelQuit() { EngineHost.quitCancelled = true; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string loadedFrom;
        static string FilePath { get { return Path.Combine(EngineHost.DataPath, "playerprefs.json"); } }
        static bool dirty;
        internal static void Drop() { Flush(); data = null; }
        internal static void Flush() { if (dirty) Save(); }

        static Dictionary<string, object> D
        {
            get
            {
                if (data == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    data = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : null;
                    data = data ?? new Dictionary<string, object>();
                }
                return data;
            }
        }
        static void Set(string key, object v) { D[key] = v; Changed(); }
        static void Changed() { dirty = true; if (!EngineHost.InFrame) Save(); }
        public static void Save() { Directory.CreateDirectory(EngineHost.DataPath); File.WriteAllText(FilePath, JsonConvert.SerializeObject(D)); dirty = false; }
        public static bool HasKey(string key) { return D.ContainsKey(key); }
        public static void DeleteAll() { D.Clear(); Changed(); }
        public static void SetInt(string key, int value) { Set(key, (long)value); }
        public static int GetInt(string key, int defaultValue) { return D.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue; }
    }

    public enum FullScreenMovieControlMode { CancelOnInput }
    public enum FullScreenMovieScalingMode { AspectFill }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            // No movie is played here; the path is logged and true is returned.
            Debug.Log("Handheld.PlayFullScreenMovie: " + path);
            return true;
        }
    }


    public class Camera : Behaviour
    {
        /// <summary>
        /// When no enabled camera is tagged MainCamera, this falls back to any enabled camera,
        /// whereas Unity returns null.
        /// </summary>
        public static Camera main
        {
            get
            {
                var all = FindObjectsOfType<Camera>();
                foreach (var c in all) if (c.enabled && c.CompareTag("MainCamera")) return c;
                foreach (var c in all) if (c.enabled) return c;
                return null;
            }
        }
        public float orthographicSize { get; set; } = 5f;
    }
}
