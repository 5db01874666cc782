/*
 * Shows one priced line item built from a PricePanelInfo asset and lets the player switch it on or
 * off. Toggling swaps money between the asset's amount and zero, then asks HouseManager to
 * recompute the total, so SetupPanel must run before ToggleSelected.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PricePanel : MonoBehaviour
{
    public TextMeshProUGUI tittleText;
    public TextMeshProUGUI priceText;
    public int money;
    public bool selected;
    public bool canBeSelected;
    public GameObject selectedButtonGO;
    public GameObject pointGO;
    public GameObject hoverGO;
    PricePanelInfo pricePanelInfo;
    public string effect;

    public void SetupPanel(PricePanelInfo _pricePanelInfo)
    {
        pricePanelInfo = _pricePanelInfo;
        tittleText.text = pricePanelInfo.tittle;
        money = pricePanelInfo.money;
        priceText.text = pricePanelInfo.money.ToString();

        // Negative amounts are drawn in red; zero and positive amounts are drawn in white.
        if (money < 0)
            priceText.color = Color.red;
        else
            priceText.color = Color.white;

        canBeSelected = pricePanelInfo.canBeSelected;
        selectedButtonGO.SetActive(canBeSelected);
    }

    public void ToggleSelected()
    {
        selected = !selected;
        pointGO.SetActive(selected);

        if (selected)
        {
            // While selected, money holds the asset amount; once deselected, it holds 0.
            money = pricePanelInfo.money;
            AudioManager2.instance.PlaySound("UI_PricePanel_On");
        }
        else
        {
            money = 0;
            AudioManager2.instance.PlaySound("UI_PricePanel_Off");
        }
        HouseManager.instance.CalculateTotalPrice();
    }

    public void ToggleHover(bool _state)
    {
        // Panels that cannot be selected get no hover highlight and no hover sound.
        if (canBeSelected)
        {
            hoverGO.SetActive(_state);
            if (_state)
                AudioManager2.instance.PlaySound("UI_HighlightButton");
        }
    }
}
