// Stand-in for Unity's rendering, animation and audio components. Nothing is drawn or heard: each
// keeps the values set on it (enabled, materials and their named colours, Animator parameters and
// the state last played, clips and whether they are playing) so the game's logic runs on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        [NonSerialized] readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            m_Colors["_Color"] = Color.white;
            m_Colors["_SColor"] = Color.white;
        }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source.m_Colors) m_Colors[p.Key] = p.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Color GetColor(string propertyName) { return m_Colors.TryGetValue(propertyName, out Color c) ? c : default(Color); }
        public void SetColor(string propertyName, Color value) { m_Colors[propertyName] = value; }
        internal override Object CloneAsset() { return new Material(this); }
    }

    public class Mesh : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { public Texture2D(int width, int height) { } }

    public class Sprite : Object
    {
        Rect m_Rect;
        public Rect rect { get { return m_Rect; } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { m_Rect = rect }; }
    }

    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material[] m_Materials = { new Material(Shader.Find("Standard")) };
        [NonSerialized] bool m_Instanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { m_Materials = new[] { value }; m_Instanced = false; } }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); m_Instanced = false; } }

        /// <summary>Reading gives this renderer its own copies, so tints do not reach other objects.</summary>
        public Material material { get { Instance(); return m_Materials[0]; } set { m_Materials = new[] { value }; m_Instanced = true; } }
        public Material[] materials { get { Instance(); return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); m_Instanced = true; } }

        void Instance()
        {
            if (m_Instanced) return;
            for (int i = 0; i < m_Materials.Length; i++)
                m_Materials[i] = m_Materials[i] == null ? new Material(Shader.Find("Standard")) : new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
            m_Instanced = true;
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
    public class TrailRenderer : Renderer { public float time = 5f; }

    public sealed class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor, ambientSkyColor, ambientEquatorColor, ambientGroundColor;
        public static FogMode fogMode;
        public static float fogStartDistance, fogEndDistance;
        public static Material skybox;

        internal static void ResetState()
        {
            fog = false; fogColor = ambientSkyColor = ambientEquatorColor = ambientGroundColor = Color.gray;
            fogMode = FogMode.Linear; fogStartDistance = 0f; fogEndDistance = 300f; skybox = null;
        }
    }

    public class Camera : Behaviour
    {
        public float pixelsPerUnit = 100f;
        /// <summary>The first running camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.LiveComponents<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        /// <summary>A plain projection: world units to pixels around the screen centre.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 rel = position - transform.position;
            return new Vector3(rel.x * pixelsPerUnit + Screen.width / 2f, rel.y * pixelsPerUnit + Screen.height / 2f, rel.z);
        }
    }

    public sealed class Canvas : Behaviour { }

    public class AnimationClip : Object
    {
        public float length { get; internal set; } = 1f;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        [NonSerialized] string m_State;
        public float speed = 1f;

        public void SetBool(string name, bool value) { m_Params[name] = value; }
        public bool GetBool(string name) { return m_Params.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetTrigger(string name) { m_Params[name] = true; }
        public void SetFloat(string name, float value) { m_Params[name] = value; }
        public float GetFloat(string name) { return m_Params.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public void SetInteger(string name, int value) { m_Params[name] = value; }
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { m_State = stateName; }
        public void PlayInFixedTime(string stateName) { m_State = stateName; }
        public void PlayInFixedTime(string stateName, int layer, float fixedTime) { m_State = stateName; }
        /// <summary>The state last played (the stand-in's own accessor).</summary>
        public string CurrentState { get { return m_State; } }
    }

    public sealed class Animation : Behaviour
    {
        public AnimationClip clip;
        [NonSerialized] float m_Start;
        [NonSerialized] bool m_Playing;

        public bool isPlaying { get { return m_Playing && clip != null && Time.time - m_Start < clip.length; } }
        public bool Play() { m_Start = Time.time; m_Playing = true; return true; }
        public void Stop() { m_Playing = false; }
        public void Rewind() { m_Start = Time.time; }
        internal override void FillOwnBlanks() { if (clip == null) clip = new AnimationClip { name = name }; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; } = 1f;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        [NonSerialized] float m_Start;
        [NonSerialized] bool m_Playing;
        /// <summary>Clips played so far, one-shots included (the stand-in's own record).</summary>
        [NonSerialized] public readonly List<AudioClip> Played = new List<AudioClip>();

        public bool isPlaying
        {
            get { return m_Playing && clip != null && (loop || Time.unscaledTime - m_Start < clip.length); }
        }
        public void Play() { m_Playing = true; m_Start = Time.unscaledTime; if (clip != null) Played.Add(clip); }
        public void Stop() { m_Playing = false; }
        public void PlayOneShot(AudioClip clip) { if (clip != null) Played.Add(clip); }
    }

    public sealed class AudioListener : Behaviour
    {
        /// <summary>The volume of everything heard; 0 mutes every source.</summary>
        public static float volume { get; set; } = 1f;
    }

    public sealed class ParticleSystem : Component
    {
        public float duration = 1f;
        [NonSerialized] float m_Start;
        [NonSerialized] bool m_Playing;

        public bool isPlaying { get { return m_Playing && Time.time - m_Start < duration; } }
        public void Play() { m_Start = Time.time; m_Playing = true; }
        public void Stop() { m_Playing = false; }
        public bool IsAlive(bool withChildren = true)
        {
            if (isPlaying) return true;
            if (withChildren)
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this && p.isPlaying) return true;
            return false;
        }
    }
}
