// Stand-in for the rest of the Unity engine that the game's scripts call: time, input, screen,
// cameras, renderers and materials, sound, physics bodies, scenes, settings and the log. Plain:
// values are kept so they can be read back; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// This returns the raw frame time. Unity's smoothDeltaTime is a smoothed average over
        /// recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float time { get; internal set; }
        public static float timeScale = 1;
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        public static int touchCount;
        public static Vector3 acceleration;
        public static float scrollWheel;
        /// <summary>The first fingers' positions and moves this frame, as the Player sets them.</summary>
        public static Touch[] touches = new Touch[2];
        public static Touch GetTouch(int index) { return touches[index]; }
        /// <summary>
        /// Every axis other than the scroll wheel reads 0 here. Unity reads the named axis from its
        /// input settings and throws for a name it does not define.
        /// </summary>
        public static float GetAxis(string axis) { return axis == "Mouse ScrollWheel" ? scrollWheel : 0; }
        internal static void Reset() { touchCount = 0; touches = new Touch[2]; acceleration = Vector3.zero; scrollWheel = 0; }
    }

    public static class Screen
    {
        public static int width = 960;
        public static int height = 640;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(Convert.ToString(message, CultureInfo.InvariantCulture)); }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float fieldOfView = 60;
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> found = new List<Camera>();
                foreach (GameObject go in Engine.Live()) { Camera c = go.GetComponent<Camera>(); if (c && go.active && c.enabled) found.Add(c); }
                return found.ToArray();
            }
        }
    }

    public class Light : Behaviour { }

    public class Texture : Object { }

    public class Shader : Object
    {
        /// <summary>
        /// This always gives a new Shader with the given name. Unity returns null when no shader of
        /// that name exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader;
        public Texture mainTexture;
        public Material(Shader shader) { this.shader = shader; }
        public Material(string name) { this.name = name; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string property, Color c) { colors[property] = c; }
        public Color GetColor(string property) { Color c; return colors.TryGetValue(property, out c) ? c : Color.white; }
        /// <summary>
        /// The value is dropped here, while Unity stores it on the material.
        /// </summary>
        public void SetFloat(string property, float v) { }
    }

    public class Renderer : Component
    {
        public Material[] shared = new Material[0];
        /// <summary>
        /// Reading material or materials gives the shared Material objects themselves. Unity gives
        /// this renderer its own copies, so here changes made through them reach every renderer
        /// sharing them.
        /// </summary>
        public Material material { get { return shared.Length > 0 ? shared[0] : null; } set { shared = new[] { value }; } }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); } }
        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); } }
    }
    public class MeshRenderer : Renderer { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleEmitter : Component { public bool emit = true; }

    public static class Resources
    {
        public static void UnloadUnusedAssets() { }
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "GUI" };
        public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class AsyncOperation
    {
        public bool isDone;
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }
        /// <summary>Loads the scene at the end of this frame.</summary>
        public static void LoadLevel(string name) { Engine.pendingScene = name; }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            Engine.pendingScene = name;
            Engine.pendingOperation = new AsyncOperation();
            return Engine.pendingOperation;
        }
        public static void OpenURL(string url) { Console.WriteLine("Opening " + url); }
    }

    /// <summary>Settings kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        internal static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);
        static T Get<T>(string key, T fallback) { object v; return values.TryGetValue(key, out v) && v is T ? (T)v : fallback; }
        public static int GetInt(string key, int fallback) { return Get(key, fallback); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static float GetFloat(string key, float fallback) { return Get(key, fallback); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static string GetString(string key, string fallback) { return Get(key, fallback); }
        public static string GetString(string key) { return Get(key, string.Empty); }
        public static void SetInt(string key, int v) { values[key] = v; }
        public static void SetFloat(string key, float v) { values[key] = v; }
        public static void SetString(string key, string v) { values[key] = v; }
        public static void DeleteAll() { values.Clear(); }
        public static IEnumerable<KeyValuePair<string, object>> All { get { return values; } }
    }

    public enum iPhoneGeneration { Unknown, iPhone, iPhone3G, iPhone3GS, iPodTouch1Gen, iPodTouch2Gen, iPodTouch3Gen, iPad1Gen, iPhone4, iPodTouch4Gen }

    public static class iPhoneSettings
    {
        public static iPhoneGeneration generation = iPhoneGeneration.Unknown;
    }

    public static class iPhoneKeyboard
    {
        public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeRight, autorotateToLandscapeLeft;
    }
}
