/*
 * Chat log line that destroys itself after timeToDestroy seconds. It starts the inventory's
 * layout-update coroutine as it goes.
 */
using TMPro;
using UnityEngine;

public class UI_ChatlogPopup : MonoBehaviour
{
	public TextMeshProUGUI chatlogText;

	public Animator anim;

	[Space]
	public float timeToDestroy = 4f;

	private void Start()
	{
		Invoke("DestroyPopup", timeToDestroy);
	}

	private void DestroyPopup()
	{
		// The coroutine is started by name on InventoryManager, so it keeps running after this
		// object is destroyed.
		InventoryManager.instance.StartCoroutine("UpdateChatlogLayout");
		Object.Destroy(base.gameObject);
	}

	public void SetupInfo(string _text, Color _color)
	{
		chatlogText.text = _text;
		chatlogText.color = _color;
	}
}
