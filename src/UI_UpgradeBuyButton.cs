/*
 * A button that buys or toggles the upgrade currently selected in UI_CreditShopManager. Left click
 * buys while the upgrade's tier is below its number of costs, and right click toggles once the
 * tier is at least 1. Pointer events only set a target scale, tooltipSize, which Update eases the
 * card toward every frame: 1.08 on hover, 0.9 while pressed and 1 after exit.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using FishNet.Object;
using TelviVel.FirstPersonController;
using FishNet.CodeGenerating;
using Steamworks.Data;
using Steamworks;

public class UI_UpgradeBuyButton : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{
    public Transform cardMoveTrans;
    public RectTransform cardRectTransform;

    public Vector3 tooltipSize;

    public float animationSpeed = 30.0f;

    public enum State
    {
        Normal, Preview
    }

    public State slotState;
    void Awake()
    {
        
    }

    private void Update()
    {
        cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, tooltipSize, Time.unscaledDeltaTime * animationSpeed);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            // A tier below costList.Length means another tier can still be bought; with three
            // costs, tiers 0 to 2 shrink on press and tier 3 does not react.
            if (UpgradesData.instance.skillsTiers[UI_CreditShopManager.instance.upgradeInfo.upgradeIndex] < UI_CreditShopManager.instance.upgradeInfo.costList.Length)
            {
                tooltipSize = new Vector3(0.9f, 0.9f, 1f);
            }
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            // Right click reacts only once at least one tier is owned.
            if (UpgradesData.instance.skillsTiers[UI_CreditShopManager.instance.upgradeInfo.upgradeIndex] >= 1)
            {
                tooltipSize = new Vector3(0.9f, 0.9f, 1f);
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            // The check runs again on release, so the purchase happens at release and only if it
            // is still allowed at that moment.
            if (UpgradesData.instance.skillsTiers[UI_CreditShopManager.instance.upgradeInfo.upgradeIndex] < UI_CreditShopManager.instance.upgradeInfo.costList.Length)
            {
                tooltipSize = new Vector3(1.08f, 1.08f, 1f);
                UI_CreditShopManager.instance.BuyUpgrade();
            }
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            if (UpgradesData.instance.skillsTiers[UI_CreditShopManager.instance.upgradeInfo.upgradeIndex] >= 1)
            {
                tooltipSize = new Vector3(1.08f, 1.08f, 1f);
                UI_CreditShopManager.instance.ToggleUpgrade();
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        slotState = State.Preview;

        tooltipSize = new Vector3(1.08f, 1.08f, 1f);
        AudioManager2.instance.PlaySound("Inv_PreviewItem");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        tooltipSize = new Vector3(1f, 1f, 1f);
    }
}
