// Stand-in for UnityEngine's rendering, audio and animation components: Camera, Renderer and its
// kinds, Material, Shader, textures, Sprite, Mesh, Light, ParticleSystem, LineRenderer, TextMesh,
// Graphics, AudioSource, AudioClip, Animator. No pixels and no sound: the values are kept, and
// the Animator sends the animation events its builder registered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Shaders, materials and textures only store what is set on them. The Animator's bool and
    /// trigger parameters queue registered messages or field changes in AnimationEvents, each due
    /// at Time.time plus its delay. AnimationEvents.Run then sends those that are due and drops any
    /// whose animator is destroyed, disabled or inactive.
    /// </summary>
    public enum HideFlags { None = 0, HideAndDontSave = 61 }
    public enum DepthTextureMode { None = 0, Depth = 1 }
    public enum RenderTextureFormat { ARGB32 = 0 }

    /// <summary>The stand-in renderer has no graphics device.</summary>
    public static class SystemInfo
    {
        /// <summary>
        /// A fixed string on every run; Unity reports the version of the actual graphics API.
        /// </summary>
        public static string graphicsDeviceVersion => "Null Device";
    }

    public class UnityException : Exception { public UnityException(string message) : base(message) { } }

    public class Shader : Object
    {
        internal static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        /// <summary>
        /// Any name gives a new Shader here, so a missing shader is never caught; Unity returns
        /// null for a name it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static void SetGlobalFloat(string name, float value) => globals[name] = value;
        public static void SetGlobalVector(string name, Vector4 value) => globals[name] = value;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader;
        public HideFlags hideFlags;
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? "Material"; }
        public Material(Material source) { shader = source.shader; properties = new Dictionary<string, object>(source.properties); name = source.name; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetFloat(string name, float value) => properties[name] = value;
        public float GetFloat(string name) => properties.TryGetValue(name, out object v) && v is float f ? f : 0;
        public void SetColor(string name, Color value) => properties[name] = value;
        public Color GetColor(string name) => properties.TryGetValue(name, out object v) && v is Color c ? c : Color.white;
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public void SetMatrix(string name, Matrix4x4 value) => properties[name] = value;
        public override string ToString() => $"{name} {{{string.Join(", ", properties.Select(p => $"{p.Key}: {p.Value}"))}}}";
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>A blank white texture of the given size, unless pixels are set.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;
        public bool isReadable = true;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = Enumerable.Repeat(Color.white, width * height).ToArray(); }
        public void SetPixel(int x, int y, Color c) => pixels[y * width + x] = c;
        public Color GetPixel(int x, int y)
        {
            if (!isReadable) throw new UnityException($"Texture '{name}' is not readable");
            // Out-of-range coordinates are always clamped here; Unity clamps or repeats them by
            // the texture's wrap mode.
            return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }
        /// <summary>
        /// Does nothing; in Unity, Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        /// <summary>Temporary textures taken and not yet released.</summary>
        public static readonly List<RenderTexture> Taken = new List<RenderTexture>();
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        bool created;
        public bool Create() => created = true;
        public bool IsCreated() => created;
        public void Release() => created = false;
        /// <summary>
        /// Every call makes a new texture and adds it to Taken; Unity may hand back a pooled
        /// texture of matching size.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height)
        {
            var rt = new RenderTexture(width, height, 0) { name = "TempBuffer" };
            Taken.Add(rt);
            return rt;
        }
        public static void ReleaseTemporary(RenderTexture rt) => Taken.Remove(rt);
    }

    public static class Graphics
    {
        /// <summary>Draws nothing; counts the blits.</summary>
        public static int BlitCount { get; private set; }
        public static void Blit(Texture source, RenderTexture dest, Material mat) => BlitCount++;
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect textureRect;
        /// <summary>
        /// The pivot argument is dropped, unlike Unity, which keeps it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, textureRect = rect };
    }

    public class Mesh : Object { }

    public class MeshFilter : Component { public Mesh mesh; public Mesh sharedMesh; }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public Material[] materials = new Material[0];
        /// <summary>
        /// A box at the transform's position, sized by its lossy scale; Unity gives the world
        /// bounds of the rendered geometry.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        /// <summary>True when enabled and in front of an enabled camera.</summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy && Camera.allCameras.Any(c =>
            Vector3.Dot(transform.position - c.transform.position, c.transform.forward) > 0);
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Intersects(Bounds b) => min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
        public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public Color startColor = Color.white;
        public void SetPosition(int index, Vector3 p) => points[index] = p;
    }


    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
    }

    public enum LightType { Directional = 1, Point = 2 }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1;
        public float range = 10;
    }

    /// <summary>Keeps its modules' settings and counts Play.</summary>
    public class ParticleSystem : Component
    {
        public struct TrailModule
        {
            internal ParticleSystem system;
            public MinMaxGradient colorOverLifetime { get => system.trailColor; set => system.trailColor = value; }
            public bool enabled { get => system.trailsEnabled; set => system.trailsEnabled = value; }
        }
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public MinMaxCurve rateOverTime { get => system.rate; set => system.rate = value; }
            public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
        }
        public struct MainModule
        {
            internal ParticleSystem system;
            public MinMaxGradient startColor { get => system.mainStartColor; set => system.mainStartColor = value; }
        }
        public struct MinMaxGradient
        {
            public Gradient gradient; public Color color;
            public static implicit operator MinMaxGradient(Gradient g) => new MinMaxGradient { gradient = g };
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient { color = c };
        }
        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float f) => new MinMaxCurve { constant = f };
        }

        internal MinMaxGradient trailColor, mainStartColor;
        internal MinMaxCurve rate = 10;
        internal bool trailsEnabled, emissionEnabled = true;
        bool playing;
        public int PlayCount { get; private set; }
        public Color startColor;
        public int maxParticles = 1000;
        public TrailModule trails => new TrailModule { system = this };
        public EmissionModule emission => new EmissionModule { system = this };
        public MainModule main => new MainModule { system = this };
        public bool isPlaying => playing;
        public void Play() { playing = true; PlayCount++; }
        public void Stop() { playing = false; }
        /// <summary>
        /// Empty; Unity's Clear removes the system's live particles.
        /// </summary>
        public void Clear() { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f, farClipPlane = 1000;
        public int cullingMask = -1;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;
        public Color backgroundColor = Color.black;
        public DepthTextureMode depthTextureMode;
        public float depth;

        public static Camera main => allCameras.FirstOrDefault(c => c.CompareTag("MainCamera"));
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
        public float aspect => Screen.width * rect.width / (Screen.height * rect.height);
        public Matrix4x4 worldToCameraMatrix => Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, -1)) * transform.worldToLocalMatrix;
        public Matrix4x4 projectionMatrix => Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);

        /// <summary>Projects with fieldOfView onto the screen; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float f = 1f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float w = Screen.width * rect.width, h = Screen.height * rect.height;
            float z = local.z == 0 ? 1e-5f : local.z;
            float nx = local.x * f / aspect / z, ny = local.y * f / z;
            if (local.z < 0) { nx = -nx; ny = -ny; }
            return new Vector3(Screen.width * rect.x + (nx + 1) / 2 * w, Screen.height * rect.y + (ny + 1) / 2 * h, local.z);
        }
    }

    /// <summary>A silent clip of a set length.</summary>
    public class AudioClip : Object
    {
        public float length = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
        /// <summary>
        /// Replaces clip with the one-shot clip; Unity's PlayOneShot leaves clip unchanged.
        /// </summary>
        public void PlayOneShot(AudioClip c) { clip = c; isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    /// <summary>
    /// Keeps its parameters; stands in for the clips' animation events: when a registered bool turns
    /// true, or a registered trigger is set, the message is sent to the object after the delay.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public List<(string parameter, string message, float delay)> events = new List<(string, string, float)>();
        public float speed = 1;

        public void AddAnimationEvent(string parameter, string message, float delay) => events.Add((parameter, message, delay));
        /// <summary>A clip that animates a script's field: the change is made on the animated object after the delay.</summary>
        public void AddAnimatedField(string parameter, Action<GameObject> change, float delay) => curves.Add((parameter, change, delay));
        List<(string parameter, Action<GameObject> change, float delay)> curves = new List<(string, Action<GameObject>, float)>();

        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            parameters[name] = value;
            if (value && !was) Fire(name);
        }
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0;
        /// <summary>
        /// The trigger stays true after the call; Unity resets a trigger once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; Fire(name); }
        public void Play(string state) => parameters["state:" + state] = true;

        void Fire(string parameter)
        {
            foreach (var e in events.Where(e => e.parameter == parameter))
                AnimationEvents.Schedule(this, e.message, e.delay);
            foreach (var c in curves.Where(c => c.parameter == parameter))
                AnimationEvents.Schedule(this, null, c.delay, c.change);
        }
    }

    /// <summary>The runner of the Animator's registered events: a hidden script on the same object.</summary>
    internal static class AnimationEvents
    {
        static readonly List<(Animator animator, string message, float at, Action<GameObject> change)> pending = new List<(Animator, string, float, Action<GameObject>)>();
        internal static void Reset() => pending.Clear();
        internal static void Schedule(Animator a, string message, float delay, Action<GameObject> change = null) => pending.Add((a, message, Time.time + delay, change));
        internal static void Run()
        {
            foreach (var p in pending.ToList())
            {
                if (p.at > Time.time) continue;
                pending.Remove(p);
                if (!p.animator || !p.animator.enabled || !p.animator.gameObject.activeInHierarchy) continue;
                if (p.change != null) p.change(p.animator.gameObject); else p.animator.gameObject.SendMessage(p.message);
            }
        }
    }
}
