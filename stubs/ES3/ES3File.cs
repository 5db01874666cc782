// Stand-in for Easy Save 3's ES3File: a key-value save file under persistentDataPath, values kept as JSON.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ES3File
{
    public ES3Settings settings;
    readonly Dictionary<string, JToken> cache = new Dictionary<string, JToken>();

    public ES3File(string path) : this(path, null) { }
    public ES3File(string path, ES3Settings settings)
    {
        this.settings = settings ?? new ES3Settings(path);
        if (this.settings.path == null) this.settings.path = path;
        string full = ES3.FullPath(path);
        if (File.Exists(full)) foreach (var p in JObject.Parse(File.ReadAllText(full))) cache[p.Key] = p.Value;
    }

    public void Save<T>(string key, T value) => cache[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value, ES3.Serializer);

    public T Load<T>(string key)
    {
        if (!cache.TryGetValue(key, out JToken t)) throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + settings.path + "\"");
        return t.ToObject<T>(ES3.Serializer);
    }
    public T Load<T>(string key, T defaultValue) => cache.TryGetValue(key, out JToken t) ? t.ToObject<T>(ES3.Serializer) : defaultValue;

    public bool KeyExists(string key) => cache.ContainsKey(key);
    public void DeleteKey(string key) => cache.Remove(key);

    public void Sync()
    {
        string full = ES3.FullPath(settings.path);
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        var o = new JObject();
        foreach (var p in cache) o[p.Key] = p.Value;
        // Only the path is used from the settings here, and the values are written as plain JSON;
        // Easy Save 3 also applies settings such as encryption and compression when it writes the
        // file.
        File.WriteAllText(full, o.ToString(Formatting.None));
    }
}
