// Stand-in for UnityEngine.SceneManagement. Scene files are not shipped: a load creates an empty
// scene and raises sceneLoaded, and the game's start (its first subscriber) builds the scene's
// objects there. LoadScene takes effect at the end of the frame, as Unity's does on the next frame.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal SceneData m_data;
        internal Scene(SceneData data) { m_data = data; }
        public string name { get { return m_data == null ? null : m_data.name; } }
        public bool isLoaded { get { return m_data != null && m_data.loaded; } }
        public int handle { get { return m_data == null ? 0 : m_data.handle; } }
        public GameObject[] GetRootGameObjects() { return m_data == null ? new GameObject[0] : m_data.roots.ToArray(); }
        public static bool operator ==(Scene a, Scene b) { return a.m_data == b.m_data; }
        public static bool operator !=(Scene a, Scene b) { return a.m_data != b.m_data; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, LoadSceneMode>> s_pendingLoads = new List<KeyValuePair<string, LoadSceneMode>>();
        static readonly List<KeyValuePair<string, AsyncOperation>> s_pendingUnloads = new List<KeyValuePair<string, AsyncOperation>>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount { get { return Engine.s_scenes.Count; } }
        public static Scene GetActiveScene() { return new Scene(Engine.s_active); }
        public static Scene GetSceneAt(int index) { return new Scene(Engine.s_scenes[index]); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            s_pendingLoads.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            s_pendingUnloads.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            return op;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.transform.parent != null || scene.m_data == null) return;
            Engine.DetachRoot(go.transform);
            Engine.AddRoot(go, scene.m_data, false);
        }

        internal static void ProcessPending()
        {
            foreach (var u in s_pendingUnloads.ToArray())
            {
                s_pendingUnloads.Remove(u);
                SceneData s = Engine.s_scenes.Find(x => x.name == u.Key);
                if (s != null) Unload(s);
                u.Value.m_done = true;
            }
            foreach (var l in s_pendingLoads.ToArray())
            {
                s_pendingLoads.Remove(l);
                if (l.Value == LoadSceneMode.Single)
                    foreach (SceneData s in Engine.s_scenes.ToArray()) Unload(s);
                SceneData scene = new SceneData(l.Key);
                Engine.s_scenes.Add(scene);
                if (l.Value == LoadSceneMode.Single) Engine.s_active = scene;
                Debug.Log("Scene loaded: " + l.Key + (l.Value == LoadSceneMode.Additive ? " (additive)" : ""));
                if (sceneLoaded != null)
                    foreach (UnityAction<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
                        Engine.Guard(() => h(new Scene(scene), l.Value), "sceneLoaded");
            }
        }

        static void Unload(SceneData s)
        {
            foreach (GameObject go in s.roots.ToArray()) Engine.DestroyNow(go);
            s.loaded = false;
            Engine.s_scenes.Remove(s);
            if (Engine.s_active == s) Engine.s_active = Engine.s_scenes.Count > 0 ? Engine.s_scenes[0] : null;
        }

        internal static void ResetState() { s_pendingLoads.Clear(); s_pendingUnloads.Clear(); sceneLoaded = null; }
    }
}
