/*
 * Shows and hides the backpack and builds HUD buttons, swaps the backpack icon sprite, and toggles
 * an alert object, reached through a static instance set in Awake. One second after Start it reads
 * whether the inventory holds items and uses that for both visibility and the spawned flag.
 */
using UnityEngine;
using pworld.Scripts.Extensions;
using UnityEngine.UI;

public class InvAlertNewItem : MonoBehaviour
{
    public static InvAlertNewItem instance;

    public GameObject backpackGO;
    public GameObject buildsGO;

    public Animator anim_Backpack;
    public Animator anim_Builds;

    public GameObject alertGO;

    public Image backpackIcon;
	public Sprite backpack_Open, backpack_Closed;
    bool firstTimeBackpack;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        Invoke("UpdateBackpackState",1f);
    }
    void UpdateBackpackState()
	{
		bool _state = InventoryManager.instance.CheckIfWeHaveItemsInInv();
		// Setting the flag before toggling means buttons already visible at load skip the Spawn
		// animation; it plays only when they first appear later.
		firstTimeBackpack = _state;
		ToggleBackpack(_state);
    }
    public void ToggleBackpack(bool _state)
    {
        backpackGO.SetActive(_state);
        buildsGO.SetActive(_state);
        if (!firstTimeBackpack && _state)
        {
            firstTimeBackpack = true;
            anim_Backpack.Play("Spawn");
            anim_Builds.Play("Spawn");
        }
    }

    public void ToggleBackpackState(bool _state)
    {
        if (_state)
        {
            backpackIcon.sprite = backpack_Open;
        }
        else
        {
            backpackIcon.sprite = backpack_Closed;
        }
        // The same animation plays for both opening and closing.
        anim_Backpack.Play("InvKey_Open");

    }

    public void ToggleAlert(bool _state)
    {
        alertGO.SetActive(_state);
    }
}
