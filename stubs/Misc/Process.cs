// Stand-in for the desktop's file browser, which the game opens on a folder through Process.Start: there is no desktop here, so the request is only logged.
public static class Process
{
    public static void Start(string folder) => UnityEngine.Debug.Log("Open folder: " + folder);
}
