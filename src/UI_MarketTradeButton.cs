/*
 * Shows one market trade as a card: SetupInfo fills in the item, its quantity and its credit
 * price, and Update eases the card between a normal size and an enlarged preview size. Hovering
 * switches the card to preview and shows the item tooltip. Releasing the pointer while in preview
 * asks UI_MarketManager to carry out the trade, using this card's listIndex.
 */
using QuataVo;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_MarketTradeButton : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
	public enum State
	{
		Normal,
		Preview
	}

	public float animationSpeed = 30f;

	public ItemInfo itemInfo;

	private int itemQuantity;

	public TextMeshProUGUI itemQuantityText;

	public Image itemImage;

	private int itemPrice;

	public TextMeshProUGUI itemPriceText;

	public Transform cardMoveTrans;

	public RectTransform cardRectTrans;

	public RectTransform cardRectTransform;

	public Vector2 tooltipSize;

	[HideInInspector]
	public int listIndex;

	public State slotState;

	private void Start()
	{
	}

	public void SetupInfo(int _listIndex, ItemInfo _itemInfo, int _quantityOfItems)
	{
		listIndex = _listIndex;
		itemInfo = _itemInfo;
		itemQuantity = _quantityOfItems;
		itemImage.sprite = itemInfo.itemIcon;
		// The quantity turns red when the inventory holds fewer than the trade asks, the same test
		// TryDoTrade applies.
		itemQuantityText.text = ShortScale.ParseInt(itemQuantity, 3, 10000, true);
		if (InventoryManager.instance.itemsInInv[itemInfo.itemID] >= itemQuantity)
		{
			itemQuantityText.color = Color.white;
		}
		else
		{
			itemQuantityText.color = Color.red;
		}
		// This matches what TryDoTrade pays: quantity times the upgrade-scaled unit value.
		int num = (int)((float)itemInfo.CalculateTotalCreditsValue() * (1f + 0.1f * UpgradesData.instance.GetUpgrade_Float(48)));
		itemPrice = itemQuantity * num;
		itemPriceText.text = ShortScale.ParseInt(itemPrice, 3, 10000, true);
	}

	private void Update()
	{
		switch (slotState)
		{
		case State.Normal:
			// Unscaled time keeps the animation running when the time scale changes; each frame
			// covers a fixed fraction of the remaining distance.
			cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1f, 1f, 1f), Time.unscaledDeltaTime * animationSpeed);
			cardRectTrans.sizeDelta = Vector2.Lerp(cardRectTrans.sizeDelta, new Vector2(cardRectTrans.sizeDelta.x, 54f), Time.unscaledDeltaTime * 5f);
			cardRectTransform.sizeDelta = Vector2.Lerp(cardRectTransform.sizeDelta, new Vector3(80f, 50f), Time.unscaledDeltaTime * 5f);
			// Turning the parent VerticalLayoutGroup off and on every frame makes it lay the cards
			// out again, so neighbours shift as this card's height changes.
			base.transform.parent.GetComponent<VerticalLayoutGroup>().enabled = false;
			base.transform.parent.GetComponent<VerticalLayoutGroup>().enabled = true;
			break;
		case State.Preview:
			cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1.2f, 1.2f, 1f), Time.unscaledDeltaTime * animationSpeed);
			cardRectTrans.sizeDelta = Vector2.Lerp(cardRectTrans.sizeDelta, new Vector2(cardRectTrans.sizeDelta.x, 75f), Time.unscaledDeltaTime * 5f);
			cardRectTransform.sizeDelta = Vector2.Lerp(cardRectTransform.sizeDelta, tooltipSize, Time.unscaledDeltaTime * 5f);
			base.transform.parent.GetComponent<VerticalLayoutGroup>().enabled = false;
			base.transform.parent.GetComponent<VerticalLayoutGroup>().enabled = true;
			break;
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// Only a card in Preview, which means hovered, sells on release.
		if (slotState == State.Preview)
		{
			UI_MarketManager.instance.TryDoTrade(base.gameObject, listIndex, itemInfo, itemQuantity);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		slotState = State.Preview;
		AudioManager2.instance.PlaySound("Inv_PreviewItem");
		UI_Tooltip_Item.instance.ToggleState(_state: true);
		// The tooltip gets the count of this item the player holds.
		UI_Tooltip_Item.instance.SetInfo(itemInfo, InventoryManager.instance.itemsInInv[itemInfo.itemID], _canShowEquip: false);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (slotState == State.Preview)
		{
			slotState = State.Normal;
			UI_Tooltip_Item.instance.ToggleState(_state: false);
		}
	}
}
