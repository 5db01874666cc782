/*
 * Menu button handlers that load a scene by build index or quit the application.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
	public void OpenScene(int id)
	{
		SceneManager.LoadScene(id);
	}

	public void QuitApplication()
	{
		Application.Quit();
	}
}
