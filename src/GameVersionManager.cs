/*
 * Keeps a single GameVersionManager alive across scene loads by destroying later copies, and
 * formats the version as "Outpath V.1.0.0".
 */
using UnityEngine;

public class GameVersionManager : MonoBehaviour
{
    public static GameVersionManager instance;

    public string gameName = "Outpath";
    public string gameVersion = "1.0.0";

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public string GetGameVersion()
    {
        return gameName + " V." + gameVersion;
    }
}
