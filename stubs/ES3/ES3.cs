// Stand-in for Easy Save 3: a key-value save file per path under persistentDataPath, values kept as JSON.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ES3Settings
{
    public string path;
    public ES3Settings() { }
    public ES3Settings(string path) { this.path = path; }
    internal string FullPath => ES3.FullPath(path);
}

public class ES3File
{
    readonly Dictionary<string, JToken> cache = new Dictionary<string, JToken>();
    public ES3Settings settings;

    public ES3File(string path) : this(path, new ES3Settings(path)) { }
    public ES3File(string path, ES3Settings settings)
    {
        this.settings = settings;
        settings.path = path;
        string full = settings.FullPath;
        if (File.Exists(full))
            foreach (var p in ES3.Read(full)) cache[p.Key] = p.Value;
    }

    public void Save<T>(string key, T value) => cache[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value, ES3.Serializer);
    public T Load<T>(string key)
    {
        if (!cache.TryGetValue(key, out JToken v)) throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + settings.path + "\".");
        return v.ToObject<T>(ES3.Serializer);
    }
    public T Load<T>(string key, T defaultValue) => cache.TryGetValue(key, out JToken v) ? v.ToObject<T>(ES3.Serializer) : defaultValue;
    public object Load(string key) => Load<object>(key);
    public bool KeyExists(string key) => cache.ContainsKey(key);
    public void DeleteKey(string key) => cache.Remove(key);
    public string[] GetKeys() => new List<string>(cache.Keys).ToArray();
    public void Clear() => cache.Clear();
    public void Sync() => ES3.Write(settings.FullPath, cache);
}

public static class ES3
{
    internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        Converters = { new VectorConverter() },
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore
    });

    internal static string FullPath(string path) => Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);

    internal static Dictionary<string, JToken> Read(string full)
    {
        var o = JObject.Parse(File.ReadAllText(full));
        var d = new Dictionary<string, JToken>();
        foreach (var p in o) d[p.Key] = p.Value;
        return d;
    }

    internal static void Write(string full, Dictionary<string, JToken> values)
    {
        var o = new JObject();
        foreach (var p in values) o[p.Key] = p.Value;
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        File.WriteAllText(full, o.ToString(Formatting.None));
    }

    public static void DeleteKey(string key, string path, ES3Settings settings)
    {
        string full = FullPath(path);
        if (!File.Exists(full)) return;
        var values = Read(full);
        if (values.Remove(key)) Write(full, values);
    }

    public static void CopyFile(string oldPath, string newPath) => File.Copy(FullPath(oldPath), FullPath(newPath), true);

    /// <summary>Writes the engine's vectors, quaternions and colours by their components only.</summary>
    class VectorConverter : JsonConverter
    {
        static readonly Dictionary<Type, string[]> parts = new Dictionary<Type, string[]>
        {
            [typeof(Vector2)] = new[] { "x", "y" },
            [typeof(Vector3)] = new[] { "x", "y", "z" },
            [typeof(Vector4)] = new[] { "x", "y", "z", "w" },
            [typeof(Quaternion)] = new[] { "x", "y", "z", "w" },
            [typeof(Color)] = new[] { "r", "g", "b", "a" },
        };
        public override bool CanConvert(Type t) => parts.ContainsKey(t);
        public override void WriteJson(JsonWriter w, object value, JsonSerializer s)
        {
            w.WriteStartObject();
            foreach (string n in parts[value.GetType()])
            {
                w.WritePropertyName(n);
                w.WriteValue((float)value.GetType().GetField(n).GetValue(value));
            }
            w.WriteEndObject();
        }
        public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s)
        {
            var o = JObject.Load(r);
            object v = Activator.CreateInstance(t);
            foreach (string n in parts[t]) t.GetField(n).SetValue(v, o[n]?.Value<float>() ?? 0f);
            return v;
        }
    }
}

