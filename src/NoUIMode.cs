/*
 * Lets the player hide and restore the UI by toggling a canvas and a game canvas object together,
 * except while diving. Other code can force both off or re-enable only the canvas.
 */
using UnityEngine;

public class NoUIMode : MonoBehaviour
{
	public static NoUIMode instance;

	public Canvas canvasToToggle;

	public GameObject gameCanvasGO;

	public bool hideCanvas;

	private void Awake()
	{
		instance = this;
	}

	private void Update()
	{
		if (PlayerGarden.instance.inMenu == PlayerGarden.GameState.Diving)
		{
			return;
		}
		if (CharacterInput.instance.GetKeyState_Down("Hide UI"))
		{
			hideCanvas = !hideCanvas;
			canvasToToggle.enabled = !hideCanvas;
			gameCanvasGO.SetActive(!hideCanvas);
		}
		// Pressing pause while the UI is hidden brings it back.
		if (CharacterInput.instance.GetKeyState_Down("Pause Menu") && !canvasToToggle.enabled)
		{
			hideCanvas = false;
			canvasToToggle.enabled = true;
			gameCanvasGO.SetActive(value: true);
		}
	}

	public void ToggleOffCanvas()
	{
		hideCanvas = true;
		canvasToToggle.enabled = false;
		gameCanvasGO.SetActive(value: false);
	}

	public void ToggleOnlyGeneralCanvas()
	{
		// Leaves hideCanvas and gameCanvasGO unchanged.
		canvasToToggle.enabled = true;
	}
}
