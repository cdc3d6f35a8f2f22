// Stand-in for Unity's small static services: Time, Input (driven by the host or a test through
// Engine), Debug (to the log), Application (the save folder comes from GAME_DATA_DIR), Screen,
// Resources (what the start registers, and text files embedded under Resources/), TextAsset,
// JsonUtility, LayerMask (the game's layer table) and the GUI types FPSCounter draws with.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float dt, int frame)
        {
            frameCount = frame;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
        }

        internal static void ResetState()
        {
            timeScale = 1f; deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0f; frameCount = 0;
        }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static bool s_pendingDown, s_pendingUp, s_held, s_down, s_up;
        static readonly HashSet<KeyCode> s_pendingKeysDown = new HashSet<KeyCode>(), s_pendingKeysUp = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_keysHeld = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>(), s_keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>A touch is also the left mouse button, as Unity simulates it on a phone.</summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 are always false here, while Unity reports
        /// them.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_up; }
        public static int touchCount { get { return s_held || s_up ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            if (index >= touchCount) throw new ArgumentException("Index out of bounds.");
            // The phase is never Moved, even if the position changes while held, and the finger id
            // is always 0. Unity reports Moved when a touch travels.
            return new Touch { fingerId = 0, position = mousePosition, phase = s_down ? TouchPhase.Began : s_up ? TouchPhase.Ended : TouchPhase.Stationary };
        }
        public static bool GetKey(KeyCode key) { return s_keysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_keysUp.Contains(key); }

        internal static bool Held { get { return s_held || s_pendingDown; } }
        internal static void Press(Vector2 at) { mousePosition = at; s_pendingDown = true; }
        internal static void Release() { s_pendingUp = true; }
        internal static void KeyDown(KeyCode k) { s_pendingKeysDown.Add(k); }
        internal static void KeyUp(KeyCode k) { s_pendingKeysUp.Add(k); }

        internal static void BeginFrame()
        {
            s_down = s_pendingDown; s_up = s_pendingUp;
            if (s_down) s_held = true;
            if (s_up) s_held = false;
            s_pendingDown = s_pendingUp = false;
            s_keysDown.UnionWith(s_pendingKeysDown); s_keysHeld.UnionWith(s_pendingKeysDown);
            s_keysUp.UnionWith(s_pendingKeysUp); s_keysHeld.ExceptWith(s_pendingKeysUp);
            s_pendingKeysDown.Clear(); s_pendingKeysUp.Clear();
        }

        internal static void EndFrame() { s_down = s_up = false; s_keysDown.Clear(); s_keysUp.Clear(); }

        internal static void ResetState()
        {
            s_pendingDown = s_pendingUp = s_held = s_down = s_up = false;
            s_pendingKeysDown.Clear(); s_pendingKeysUp.Clear(); s_keysHeld.Clear(); s_keysDown.Clear(); s_keysUp.Clear();
            mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        }
    }

    public static class Debug
    {
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
        public static void Log(object message) { Engine.WriteLog(Text(message), false); }
        public static void LogWarning(object message) { Engine.WriteLog("Warning: " + Text(message), false); }
        public static void LogError(object message) { Engine.WriteLog("Error: " + Text(message), true); }
        public static void LogException(Exception exception) { Engine.WriteLog("Exception: " + exception, true); }
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum RuntimePlatform { Android = 11 }

    public static class Application
    {
        /// <summary>The stand-in device is online unless a test says otherwise.</summary>
        public static NetworkReachability internetReachability { get; set; }
        /// <summary>
        /// Always Android here, on any host, while Unity gives the platform the player actually
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>GAME_DATA_DIR when set, else a folder under the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".jumping-game");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void Quit() { Debug.Log("Application.Quit"); Engine.QuitRequested = true; }

        internal static void ResetState() { internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 here, while Unity reports the device's real resolution.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset(string text) { m_Text = text; }
        public string text { get { return m_Text; } }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (s_registered.TryGetValue(path, out Object o)) return o;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                foreach (string n in a.GetManifestResourceNames())
                {
                    // Only two kinds of object are found here. The first is anything the start
                    // registered. The second is a text file embedded under a name that begins with
                    // Resources/, the path and a dot, loaded as a TextAsset and cached by path.
                    // Unity loads any asset type from Resources folders.
                    if (!n.StartsWith("Resources/" + path + ".")) continue;
                    using (StreamReader r = new StreamReader(a.GetManifestResourceStream(n)))
                        return s_registered[path] = new TextAsset(r.ReadToEnd()) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            Object o = Load(path);
            if (o is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return go.GetComponent<T>();
            return o as T;
        }

        internal static void ResetState() { s_registered.Clear(); }
    }

    public static class JsonUtility
    {
        static readonly System.Text.Json.JsonSerializerOptions s_options = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// Parsed with System.Text.Json, which fills public fields and properties but no private
        /// fields marked SerializeField. Unity's JsonUtility fills public and SerializeField fields
        /// and no properties.
        /// </summary>
        public static T FromJson<T>(string json) { return System.Text.Json.JsonSerializer.Deserialize<T>(json, s_options); }
    }

    public struct LayerMask
    {
        static readonly string[] s_layers = new string[32];
        static LayerMask()
        {
            s_layers[0] = "Default"; s_layers[1] = "TransparentFX"; s_layers[2] = "Ignore Raycast"; s_layers[4] = "Water";
            s_layers[5] = "UI"; s_layers[8] = "item"; s_layers[31] = "world_block";
        }
        public static int NameToLayer(string layerName) { return Array.IndexOf(s_layers, layerName); }
    }

    public enum TextAnchor { UpperLeft = 0 }

    public sealed class GUIStyleState { public Color textColor; }

    public sealed class GUIStyle
    {
        readonly GUIStyleState m_Normal = new GUIStyleState();
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal { get { return m_Normal; } }
    }

    /// <summary>OnGUI runs once a frame; nothing is drawn, the labels are kept.</summary>
    public static class GUI
    {
        /// <summary>Labels drawn in the last frame (the stand-in's own record).</summary>
        public static readonly List<string> Labels = new List<string>();
        public static void Label(Rect position, string text, GUIStyle style) { Labels.Add(text); }
    }
}
