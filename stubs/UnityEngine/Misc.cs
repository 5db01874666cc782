// Stand-in for the engine's application services: Application, PlayerPrefs (a real file), Debug, Resources, LayerMask, inspector attributes, audio sources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath;
        /// <summary>A folder named by the GAME_DATA_DIR environment variable, else a folder in the temp directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    if (string.IsNullOrEmpty(dataPath)) dataPath = Path.Combine(Path.GetTempPath(), "GameData");
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
        }
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isFocused => true;
        public static string version => "1.0";
        /// <summary>
        /// platform is fixed at LinuxPlayer whatever the host system, and systemLanguage below is
        /// fixed at English, where Unity reports the running platform and the operating system's
        /// language.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool runInBackground { get; set; }
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static string lastOpenedUrl { get; private set; }
        public static bool quitRequested { get; private set; }
        public static event Action quitting;
        /// <summary>
        /// Only records the URL and logs it, and nothing is opened, unlike Unity, which hands the
        /// URL to the system.
        /// </summary>
        public static void OpenURL(string url) { lastOpenedUrl = url; Debug.Log("Open URL: " + url); }
        public static void Quit() { quitRequested = true; quitting?.Invoke(); }
        /// <summary>Host: a new settings folder (tests use one each).</summary>
        public static void SetPersistentDataPath(string path) { Directory.CreateDirectory(path); dataPath = path; PlayerPrefs.Reload(); }
    }
    public enum RuntimePlatform { WindowsPlayer = 2, LinuxPlayer = 13 }
    public enum SystemLanguage { English = 10, French = 14, German = 15, Portuguese = 28, Russian = 30, Spanish = 34, ChineseSimplified = 40, Japanese = 22, Korean = 23 }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('\t');
                        if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                    }
                return values;
            }
        }
        internal static void Reload() { values = null; }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        /// <summary>
        /// Each change here and in the setters below rewrites the file at once, where Unity writes
        /// PlayerPrefs to disk only on Save or when the application quits.
        /// </summary>
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void SetInt(string key, int v) { Values[key] = v.ToString(CultureInfo.InvariantCulture); Save(); }
        public static void SetFloat(string key, float v) { Values[key] = v.ToString("R", CultureInfo.InvariantCulture); Save(); }
        public static void SetString(string key, string v) { Values[key] = v; Save(); }
        public static int GetInt(string key, int def = 0) => Values.TryGetValue(key, out string s) && int.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out int v) ? v : def;
        public static float GetFloat(string key, float def = 0) => Values.TryGetValue(key, out string s) && float.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out float v) ? v : def;
        public static string GetString(string key, string def = "") => Values.TryGetValue(key, out string s) ? s : def;
        public static void Save() => File.WriteAllLines(FilePath, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }
    public class Logger { public bool logEnabled { get; set; } = true; }
    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();
        /// <summary>Every line logged; the host prints them when asked.</summary>
        public static readonly List<string> lines = new List<string>();
        static void Write(string kind, object m)
        {
            if (!unityLogger.logEnabled) return;
            string text = kind + m;
            lines.Add(text);
            if (lines.Count > 5000) lines.RemoveRange(0, 1000);
            Engine.Log(text);
        }
        public static void Log(object m) => Write("", m);
        public static void Log(object m, Object context) => Write("", m);
        public static void LogWarning(object m) => Write("Warning: ", m);
        public static void LogWarning(object m, Object context) => Write("Warning: ", m);
        public static void LogError(object m) => Write("Error: ", m);
        public static void LogError(object m, Object context) => Write("Error: ", m);
        public static void LogException(Exception e) => Write("Exception: ", e);
        public static void LogFormat(string f, params object[] a) => Write("", string.Format(f, a));
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float d = 0) { }
        public static void DrawRay(Vector3 a, Vector3 d) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c, float t = 0) { }
        public static void Break() { }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }

    public static class Resources
    {
        /// <summary>Loads text assets from the Resources folder beside the program.</summary>
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        /// <summary>
        /// Only text assets are found, matched by file name alone in one Resources folder, so any
        /// folders in the path are dropped. Any other type gives null, unlike Unity, which loads
        /// every asset type by its path.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (type == typeof(TextAsset) && Directory.Exists(dir))
            {
                string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
                if (file != null) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
        /// <summary>
        /// Always an empty array here, and UnloadUnusedAssets below finishes at once, where Unity
        /// loads every asset under the path.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }

    public struct LayerMask
    {
        static Dictionary<string, int> layers;
        int mask;
        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
        static Dictionary<string, int> Layers
        {
            get
            {
                if (layers != null) return layers;
                layers = new Dictionary<string, int> { ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5 };
                string path = Path.Combine(AppContext.BaseDirectory, "Layers.txt");
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                    {
                        string[] p = line.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
                        if (p.Length == 2 && int.TryParse(p[0], out int n)) layers[p[1].Trim()] = n;
                    }
                return layers;
            }
        }
        public static int NameToLayer(string name) => Layers.TryGetValue(name, out int n) ? n : -1;
        public static string LayerToName(int layer) => Layers.FirstOrDefault(kv => kv.Value == layer).Key ?? "";
        public static int GetMask(params string[] names) => names.Select(NameToLayer).Where(n => n >= 0).Aggregate(0, (m, n) => m | 1 << n);
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Returns the machine name, unlike Unity, which returns an identifier derived from the
        /// device.
        /// </summary>
        public static string deviceUniqueIdentifier => Environment.MachineName;
        public static string operatingSystem => Environment.OSVersion.ToString();
    }

    public static class JsonUtility
    {
        /// <summary>
        /// The pretty flag is ignored, so output is always compact, and fields are chosen by
        /// Newtonsoft.Json's rules rather than Unity's.
        /// </summary>
        public static string ToJson(object o, bool pretty = false) => Newtonsoft.Json.JsonConvert.SerializeObject(o);
        public static T FromJson<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeReference : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    public class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    public class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    public class ColorUsageAttribute : PropertyAttribute { public ColorUsageAttribute(bool showAlpha) { } public ColorUsageAttribute(bool showAlpha, bool hdr) { } }
    public class ContextMenuAttribute : Attribute { public ContextMenuAttribute(string name) { } }
    public class ExecuteInEditMode : Attribute { }
    public class ExecuteAlways : Attribute { }
    public class DisallowMultipleComponent : Attribute { }
    public class DefaultExecutionOrder : Attribute { public DefaultExecutionOrder(int order) { } }
    public class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t, Type t2) { m_Type0 = t; m_Type1 = t2; }
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public class AudioClip : Object
    {
        public float length = 1;
        public int samples, frequency = 44100, channels = 2;
    }
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
        public static bool pause { get; set; }
    }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, spatialBlend, minDistance = 1, maxDistance = 500, panStereo, dopplerLevel = 1, spread, reverbZoneMix = 1;
        public bool mute, loop, playOnAwake = true, bypassEffects, ignoreListenerPause, ignoreListenerVolume;
        public int priority = 128;
        public AudioRolloffMode rolloffMode;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        float startedAt = -1;
        bool paused;
        public float time { get { return isPlaying ? Time.unscaledTime - startedAt : 0; } set { startedAt = Time.unscaledTime - value; } }
        public bool isPlaying => startedAt >= 0 && !paused && clip != null && (loop || Time.unscaledTime - startedAt < clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f));
        public void Play() { startedAt = Time.unscaledTime; paused = false; }
        /// <summary>
        /// The delay is ignored and the source starts at once, unlike Unity, which starts playback
        /// after the delay.
        /// </summary>
        public void PlayDelayed(float delay) => Play();
        public void Stop() { startedAt = -1; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
        /// <summary>
        /// One-shot and point playback do nothing here, where Unity plays the clip.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 p, float volume = 1) { }
        void OnEnable() { if (playOnAwake && clip != null) Play(); }
    }
}
