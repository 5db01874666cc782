// Stand-in for the engine's rendering, animation and particle types: they hold what they are given and draw nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader in this stub, unlike Unity, whose Shader.Find returns null
        /// for a shader it doesn't have.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public int renderQueue;
        public Material(Shader shader) { this.shader = shader; name = shader?.name; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; foreach (var kv in source.values) values[kv.Key] = kv.Value; }
        public void SetFloat(string n, float v) => values[n] = v;
        /// <summary>
        /// A float set by ID is stored under the ID's digits, so GetFloat by name won't see it
        /// here, unlike Unity, where both forms address one property.
        /// </summary>
        public void SetFloat(int id, float v) => values[id.ToString()] = v;
        /// <summary>
        /// A value from SetInt is a boxed int and throws when unboxed as float here, unlike Unity,
        /// where GetFloat reads it.
        /// </summary>
        public float GetFloat(string n) => values.TryGetValue(n, out object v) ? (float)v : 0;
        public void SetInt(string n, int v) => values[n] = v;
        public void SetColor(string n, Color c) { values[n] = c; if (n == "_Color" || n == "_BaseColor") color = c; }
        public Color GetColor(string n) => values.TryGetValue(n, out object v) ? (Color)v : color;
        public void SetVector(string n, Vector4 v) => values[n] = v;
        public void SetTexture(string n, Texture t) { values[n] = t; if (n == "_MainTex" || n == "_BaseMap") mainTexture = t; }
        public Texture GetTexture(string n) => values.TryGetValue(n, out object v) ? (Texture)v : mainTexture;
        /// <summary>
        /// Always true in this stub, unlike Unity, which returns false when the shader lacks the
        /// property.
        /// </summary>
        public bool HasProperty(string n) => true;
        public void EnableKeyword(string k) => values["kw:" + k] = true;
        public void DisableKeyword(string k) => values.Remove("kw:" + k);
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
    }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { Resize(width, height); }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public bool Reinitialize(int w, int h) { Resize(w, h); return true; }
        void Resize(int w, int h) { this.width = w; this.height = h; pixels = new Color[w * h]; }
        /// <summary>
        /// Coordinates are always clamped here, whatever wrapMode is, unlike Unity, which repeats
        /// them for a Repeat texture.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] c) { Array.Copy(c, pixels, Math.Min(c.Length, pixels.Length)); }
        public void Apply() { }
        /// <summary>
        /// Leaves the pixels unchanged in this stub, unlike Unity, which copies them from the
        /// active render target.
        /// </summary>
        public void ReadPixels(Rect source, int x, int y) { }
        public void ReadPixels(Rect source, int x, int y, bool recalculateMipMaps) { }
        /// <summary>Reads the image's size from a PNG header; the pixels stay blank.</summary>
        public bool LoadImage(byte[] data)
        {
            // JPEG data returns false here, unlike Unity, whose LoadImage also accepts JPG.
            if (data == null || data.Length < 24 || data[1] != 'P') return false;
            int ReadBigEndian(int o) => data[o] << 24 | data[o + 1] << 16 | data[o + 2] << 8 | data[o + 3];
            Resize(ReadBigEndian(16), ReadBigEndian(20));
            return true;
        }
        /// <summary>A real, uncompressed-filter PNG of the pixels.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++) { Color32 c = pixels[y * width + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new MemoryStream(); void WriteBigEndian(MemoryStream s, int v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
            WriteBigEndian(ihdr, width); WriteBigEndian(ihdr, height); ihdr.Write(new byte[] { 8, 6, 0, 0, 0 });
            void Chunk(string type, byte[] body)
            {
                WriteBigEndian(png, body.Length);
                byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
                png.Write(t); png.Write(body);
                uint crc = 0xFFFFFFFF;
                foreach (byte b in t.Concat(body)) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
                WriteBigEndian(png, (int)~crc);
            }
            Chunk("IHDR", ihdr.ToArray()); Chunk("IDAT", z.ToArray()); Chunk("IEND", new byte[0]);
            return png.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// Ignores pivot and pixelsPerUnit, always centring at zero with 100 pixels per unit; in
        /// Unity both shape the bounds.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) return;
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals() { }
        /// <summary>
        /// uv is kept here, unlike Unity, whose Clear drops all vertex data.
        /// </summary>
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; }
        /// <summary>
        /// Leaves this mesh unchanged, unlike Unity, which fills it from the combined meshes.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine) { }
    }
    public struct CombineInstance { public Mesh mesh; public Matrix4x4 transform; }
    public struct Matrix4x4 { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Returns the shared mesh itself, unlike Unity, which gives the filter its own copy on
        /// first access.
        /// </summary>
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public Material[] sharedMaterials = new Material[0];
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        /// <summary>
        /// Depends only on enabled and active state here, unlike Unity, where it is true only while
        /// some camera renders the object.
        /// </summary>
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;
        public int sortingOrder;
        public string sortingLayerName;
        public bool receiveShadows = true;
        public Rendering.ShadowCastingMode shadowCastingMode;
        /// <summary>
        /// Built from the transform's position and scale, not from any mesh or sprite as in Unity.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        public Material sharedMaterial { get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; } set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; } }
        /// <summary>
        /// Returns the shared material itself, unlike Unity, which hands out a per-renderer copy.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
        public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
        public void SetPropertyBlock(MaterialPropertyBlock block) { }
        public void GetPropertyBlock(MaterialPropertyBlock block) { }
    }
    public class MaterialPropertyBlock { public void SetColor(string n, Color c) { } public void SetFloat(string n, float f) { } }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
        public bool flipX, flipY;
    }
    public enum LineTextureMode { Stretch, Tile }
    public enum LineAlignment { View, TransformZ }
    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public float startWidth = 1, endWidth = 1, widthMultiplier = 1;
        public Color startColor = Color.white, endColor = Color.white;
        public bool useWorldSpace = true, generateLightingData, loop;
        public LineTextureMode textureMode;
        public LineAlignment alignment;
        public int positionCount { get { return positions.Length; } set { Array.Resize(ref positions, value); } }
        public void SetPosition(int i, Vector3 p) => positions[i] = p;
        public Vector3 GetPosition(int i) => positions[i];
        public void SetPositions(Vector3[] p) { positions = (Vector3[])p.Clone(); }
    }
    public class TrailRenderer : Renderer { public float time = 5; public bool emitting = true; public void Clear() { } }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth, orthographicSize = 5, aspect = 16f / 9f;
        public bool orthographic;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;
        public static Camera main => Engine.FindObjects(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public static Camera current => main;
        public static Camera[] allCameras => Engine.FindObjects(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled).ToArray();
        /// <summary>
        /// Always the screen size here, even with a targetTexture, whose size Unity uses instead.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public void Render() { }
        public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position, ScreenToWorldPoint(new Vector3(p.x, p.y, 1)) - transform.position);
        public Ray ViewportPointToRay(Vector3 p) => ScreenPointToRay(new Vector3(p.x * Screen.width, p.y * Screen.height, 0));
        /// <summary>
        /// Always a perspective mapping with the screen's aspect; orthographic and aspect are
        /// ignored here, unlike Unity.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z, w = h * Screen.width / Screen.height;
            Vector3 local = new Vector3((p.x / Screen.width * 2 - 1) * w, (p.y / Screen.height * 2 - 1) * h, p.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * Mathf.Max(l.z, 1e-4f), w = h * Screen.width / Screen.height;
            return new Vector3((l.x / w + 1) * 0.5f * Screen.width, (l.y / h + 1) * 0.5f * Screen.height, l.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p) { Vector3 s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public static float HorizontalToVerticalFieldOfView(float h, float aspect) => 2 * Mathf.Atan(Mathf.Tan(h * Mathf.Deg2Rad / 2) / aspect) * Mathf.Rad2Deg;
        public static float VerticalToHorizontalFieldOfView(float v, float aspect) => 2 * Mathf.Atan(Mathf.Tan(v * Mathf.Deg2Rad / 2) * aspect) * Mathf.Rad2Deg;
    }

    public enum LightType { Spot, Directional, Point }
    public enum LightShadows { None, Hard, Soft }
    public class Light : Behaviour
    {
        public float intensity = 1, range = 10, spotAngle = 30, shadowStrength = 1;
        public Color color = Color.white;
        public LightType type = LightType.Point;
        public LightShadows shadows;
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        /// <summary>
        /// A fresh module each time, so shape settings are lost, as are the MainModule sizes,
        /// speeds and emission.enabled, unlike Unity, whose modules write through.
        /// </summary>
        public ShapeModule shape => new ShapeModule();
        internal MinMaxGradient startColorValue;
        internal MinMaxCurve rateValue;
        internal float duration = 5; internal bool loopValue = true;
        public bool isPlaying => playing;
        public bool isStopped => !playing;
        public bool isEmitting => playing;
        public int particleCount => 0;
        public void Play() => Play(true);
        public void Play(bool withChildren) { playing = true; foreach (ParticleSystem p in Children(withChildren)) p.playing = true; }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren, ParticleSystemStopBehavior behavior = ParticleSystemStopBehavior.StopEmitting) { playing = false; foreach (ParticleSystem p in Children(withChildren)) p.playing = false; }
        public void Pause() { playing = false; }
        public void Clear() { }
        public void Emit(int count) { }
        IEnumerable<ParticleSystem> Children(bool with) => with ? GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this) : new ParticleSystem[0];
        void Awake() { }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient startColor { get { return ps.startColorValue; } set { ps.startColorValue = value; } }
            public float duration { get { return ps.duration; } set { ps.duration = value; } }
            public bool loop { get { return ps.loopValue; } set { ps.loopValue = value; } }
            public MinMaxCurve startSize { get; set; }
            public MinMaxCurve startSpeed { get; set; }
            public MinMaxCurve startLifetime { get; set; }
            public float simulationSpeed { get; set; }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get; set; }
            public MinMaxCurve rateOverTime { get { return ps.rateValue; } set { ps.rateValue = value; } }
        }
        public struct ShapeModule { public float radius { get; set; } public Vector3 scale { get; set; } public Vector3 position { get; set; } }
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float c) { constant = c; }
            public static implicit operator MinMaxCurve(float c) => new MinMaxCurve(c);
        }
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color c) { color = c; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
        }
    }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class RuntimeAnimatorController : Object { }
    public class AnimationClip : Object { public float length = 1; }
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1;
        public RuntimeAnimatorController runtimeAnimatorController;
        public bool applyRootMotion;
        public string currentState { get; private set; }
        public void Play(string state) { currentState = state; }
        public void Play(string state, int layer) { currentState = state; }
        public void Play(string state, int layer, float normalizedTime) { currentState = state; }
        public void SetBool(string n, bool v) => parameters[n] = v;
        public bool GetBool(string n) => parameters.TryGetValue(n, out object v) && (bool)v;
        public void SetFloat(string n, float v) => parameters[n] = v;
        public float GetFloat(string n) => parameters.TryGetValue(n, out object v) ? (float)v : 0;
        public void SetInteger(string n, int v) => parameters[n] = v;
        /// <summary>
        /// A trigger stays set until ResetTrigger here, unlike Unity, where a transition consuming
        /// it clears it.
        /// </summary>
        public void SetTrigger(string n) => parameters[n] = true;
        public void ResetTrigger(string n) => parameters.Remove(n);
        public void Rebind() { }
    }
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool isPlaying { get; private set; }
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string name) { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
    }
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }
        public int length => keys.Length;
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
        /// <summary>
        /// Gives a straight line here, unlike Unity, whose curve eases at both ends.
        /// </summary>
        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => Linear(t0, v0, t1, v1);
        public static AnimationCurve Constant(float t0, float t1, float v) => Linear(t0, v, t1, v);
        public int AddKey(float time, float value) { keys = keys.Append(new Keyframe(time, value)).OrderBy(k => k.time).ToArray(); return Array.FindIndex(keys, k => k.time == time); }
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time) return Mathf.Lerp(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / Mathf.Max(keys[i].time - keys[i - 1].time, 1e-6f));
            return keys[keys.Length - 1].value;
        }
    }
    [Serializable]
    public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color c, float t) { color = c; time = t; } }
    [Serializable]
    public struct GradientAlphaKey { public float alpha, time; public GradientAlphaKey(float a, float t) { alpha = a; time = t; } }
    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
        public void SetKeys(GradientColorKey[] c, GradientAlphaKey[] a) { colorKeys = c; alphaKeys = a; }
        /// <summary>
        /// alphaKeys are ignored here, unlike Unity, which applies them to the result's alpha.
        /// </summary>
        public Color Evaluate(float t)
        {
            Color c = colorKeys.Length == 0 ? Color.white : colorKeys[0].color;
            for (int i = 1; i < colorKeys.Length; i++)
                if (t >= colorKeys[i - 1].time) c = Color.Lerp(colorKeys[i - 1].color, colorKeys[i].color, (t - colorKeys[i - 1].time) / Mathf.Max(colorKeys[i].time - colorKeys[i - 1].time, 1e-6f));
            return c;
        }
    }

    public struct LOD { public float screenRelativeTransitionHeight; public Renderer[] renderers; public LOD(float h, Renderer[] r) { screenRelativeTransitionHeight = h; renderers = r; } }
    public class LODGroup : Component
    {
        LOD[] lods = new LOD[0];
        public float size = 1;
        public int lodCount => lods.Length;
        public LOD[] GetLODs() => lods;
        public void SetLODs(LOD[] l) { lods = l; }
        public bool enabled { get; set; } = true;
    }

    public struct BoundingSphere { public Vector3 position; public float radius; public BoundingSphere(Vector3 p, float r) { position = p; radius = r; } }
    public struct CullingGroupEvent
    {
        public int index { get; internal set; }
        public bool isVisible { get; internal set; }
        public bool wasVisible { get; internal set; }
        public bool hasBecomeVisible => isVisible && !wasVisible;
        public bool hasBecomeInvisible => !isVisible && wasVisible;
    }
    public class CullingGroup : IDisposable
    {
        public delegate void StateChanged(CullingGroupEvent sphere);
        public StateChanged onStateChanged;
        public bool enabled = true;
        public Camera targetCamera;
        /// <summary>
        /// onStateChanged is never raised in this stub, unlike Unity, which calls it as spheres
        /// change visibility.
        /// </summary>
        public void SetBoundingSpheres(BoundingSphere[] spheres) { }
        public void SetBoundingSphereCount(int count) { }
        public void Dispose() { }
    }

    public enum FogMode { Linear = 1, Exponential, ExponentialSquared }
    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
        public static float reflectionIntensity { get; set; } = 1;
        public static Color ambientLight { get; set; }
        public static float ambientIntensity { get; set; } = 1;
        public static Material skybox { get; set; }
        public static Light sun { get; set; }
    }
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
        public static int GetQualityLevel() => 0;
        public static void SetQualityLevel(int level) { }
        public static float shadowDistance { get; set; }
    }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public struct Resolution { public int width, height, refreshRate; }
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; }
        public static FullScreenMode fullScreenMode { get; set; }
        /// <summary>
        /// A fixed single mode, and currentResolution stays at it after SetResolution, unlike
        /// Unity, which reports the display.
        /// </summary>
        public static Resolution[] resolutions => new[] { new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
        public static Resolution currentResolution => resolutions[0];
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; }
    }
    public static class ScreenCapture
    {
        /// <summary>Writes a blank image of the screen's size.</summary>
        public static void CaptureScreenshot(string path, int superSize = 1)
        {
            string full = Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);
            File.WriteAllBytes(full, new Texture2D(Screen.width * superSize, Screen.height * superSize).EncodeToPNG());
        }
        public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(Screen.width, Screen.height);
    }
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawCube(Vector3 c, Vector3 s) { }
        public static void DrawWireCube(Vector3 c, Vector3 s) { }
        public static void DrawSphere(Vector3 c, float r) { }
        public static void DrawWireSphere(Vector3 c, float r) { }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawRay(Vector3 a, Vector3 d) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
