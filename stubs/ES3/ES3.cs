// Stand-in for Easy Save 3's static ES3 API and ES3Settings: file-level helpers over ES3File.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ES3Settings
{
    public string path;
    public ES3Settings(string path = null) { this.path = path; }
}

public static class ES3
{
    internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new ES3UnityConverter() } });

    internal static string FullPath(string path) => Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);

    /// <summary>
    /// The settings argument is ignored: the file is always opened with new settings built from
    /// filePath, unlike Easy Save 3, which uses the settings it is given.
    /// </summary>
    public static void DeleteKey(string key, string filePath, ES3Settings settings)
    {
        if (!File.Exists(FullPath(filePath))) return;
        var file = new ES3File(filePath, new ES3Settings(filePath));
        file.DeleteKey(key);
        file.Sync();
    }

    public static void CopyFile(string oldFilePath, string newFilePath)
    {
        string dst = FullPath(newFilePath);
        Directory.CreateDirectory(Path.GetDirectoryName(dst));
        File.Copy(FullPath(oldFilePath), dst, true);
    }
}

// Writes engine value types as their plain components only (x,y,z(,w) or r,g,b,a).
class ES3UnityConverter : JsonConverter
{
    public override bool CanConvert(Type t) => t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Quaternion) || t == typeof(Color);

    public override void WriteJson(JsonWriter w, object v, JsonSerializer s)
    {
        float[] f = v switch
        {
            Vector2 a => new[] { a.x, a.y },
            Vector3 a => new[] { a.x, a.y, a.z },
            Quaternion q => new[] { q.x, q.y, q.z, q.w },
            Color c => new[] { c.r, c.g, c.b, c.a },
            _ => new float[0]
        };
        string names = v is Color ? "rgba" : "xyzw";
        w.WriteStartObject();
        for (int i = 0; i < f.Length; i++) { w.WritePropertyName(names[i].ToString()); w.WriteValue(f[i]); }
        w.WriteEndObject();
    }

    public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s)
    {
        var o = JObject.Load(r);
        float F(string n) => (float?)o[n] ?? 0f;
        if (t == typeof(Vector2)) return new Vector2(F("x"), F("y"));
        if (t == typeof(Vector3)) return new Vector3(F("x"), F("y"), F("z"));
        if (t == typeof(Quaternion)) return new Quaternion(F("x"), F("y"), F("z"), F("w"));
        return new Color(F("r"), F("g"), F("b"), F("a"));
    }
}
