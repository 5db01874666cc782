// Stand-in for Pro GIF (ProGifManager, FilePathName): records nothing; saving writes a 1x1 placeholder GIF under persistentDataPath.
using System;
using System.IO;
using UnityEngine;

public class ProGifManager
{
    static ProGifManager instance;
    public static ProGifManager Instance => instance ??= new ProGifManager();

    static readonly byte[] placeholderGif = {
        0x47, 0x49, 0x46, 0x38, 0x39, 0x61, 1, 0, 1, 0, 0x80, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF,
        0x21, 0xF9, 4, 1, 0, 0, 0, 0, 0x2C, 0, 0, 0, 0, 1, 0, 1, 0, 0, 2, 2, 0x44, 1, 0, 0x3B };

    public bool autoAspect;
    public int width, height, fps, repeat, quality;
    public float duration;
    public Camera recordCamera;
    public bool isRecording;
    int nextId;

    public void SetRecordSettings(bool autoAspect, int width, int height, float duration, int fps, int repeat, int quality)
    {
        this.autoAspect = autoAspect; this.width = width; this.height = height;
        this.duration = duration; this.fps = fps; this.repeat = repeat; this.quality = quality;
    }

    /// <summary>
    /// In this stub the progress and duration-limit callbacks and autoClear are ignored, and no
    /// frames are captured; Pro GIF records from the camera and calls those callbacks while it
    /// records.
    /// </summary>
    public void StartRecord(Camera camera, Action<float> onRecordProgress, Action onRecordDurationMax, bool autoClear)
    {
        recordCamera = camera;
        isRecording = true;
    }

    public void StopAndSaveRecord(Action onPreProcessingDone, Action<int, float> onFileProgress, Action<int, string> onFileSaved, string fileName)
    {
        isRecording = false;
        int id = ++nextId;
        string path = Path.Combine(Application.persistentDataPath, fileName + ".gif");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, placeholderGif);
        // In this stub all three callbacks run at once, before the method returns; Pro GIF encodes
        // the GIF first and calls them when that work reports progress and finishes.
        onPreProcessingDone?.Invoke();
        onFileProgress?.Invoke(id, 1f);
        onFileSaved?.Invoke(id, path);
    }

    public void Clear()
    {
        isRecording = false;
        recordCamera = null;
    }
}

public class FilePathName
{
    static FilePathName instance;
    public static FilePathName Instance => instance ??= new FilePathName();

    public void MoveFile(string fromPath, string toPath, bool replaceIfExist)
    {
        if (!File.Exists(fromPath)) return;
        if (File.Exists(toPath))
        {
            if (!replaceIfExist) return;
            File.Delete(toPath);
        }
        Directory.CreateDirectory(Path.GetDirectoryName(toPath));
        File.Move(fromPath, toPath);
    }
}
