using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    public static LevelManager instance;

    private void Awake()
    {
        instance = this;
    }

    public void LoadScene(string _sceneName)
    {
        // Scene changes always start with normal time, whatever menu paused it.
        Time.timeScale = 1f;
        SceneManager.LoadScene(_sceneName);
    }
}
