/*
 * Drives one meteorite finder card: SetInfo binds it to a MeteoriteFinderInfo and shows whether it
 * can be bought. Update eases the card between a tilted resting pose and a raised, enlarged
 * preview near the item tooltip. Hovering a resting card asks UI_MeteoriteFinderManager to list
 * its materials and moves the card to the top sorting order. A press on a buyable card invokes the
 * info's onActivateEvent and closes the menu.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_MeteoriteFinder : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IPointerDownHandler
{
	public enum State
	{
		Normal,
		Preview
	}

	public float animationSpeed = 15f;

	public int index;

	public MeteoriteFinderInfo meteoriteFinderInfo;

	public Sprite bgCanBuy;

	public Sprite bgCantBuy;

	public Image BGImage;

	public Image iconMaterialImage;

	public Transform cardMoveTrans;

	public RectTransform cardRectTransform;

	public Vector3 offset = new Vector3(0f, 0.005f, 0f);

	private bool canBuy;

	public Canvas canvas;

	[HideInInspector]
	public int initialSortZ;

	public State slotState;

	private void Update()
	{
		switch (slotState)
		{
		case State.Normal:
			cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, Vector3.zero, Time.unscaledDeltaTime * animationSpeed);
			cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.Euler(0f, 0f, -10f), Time.unscaledDeltaTime * animationSpeed);
			cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1f, 1f, 1f), Time.unscaledDeltaTime * animationSpeed);
			break;
		case State.Preview:
			// Each frame blends from the icon's world position, not from the card's current
			// position, toward the tooltip's finalPos plus offset.
			cardMoveTrans.position = Vector3.Lerp(iconMaterialImage.rectTransform.position, UI_Tooltip_Item.instance.finalPos + offset, Time.unscaledDeltaTime * 12f);
			cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.identity, Time.unscaledDeltaTime * animationSpeed);
			cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1.2f, 1.2f, 1f), Time.unscaledDeltaTime * animationSpeed);
			break;
		}
	}

	public void SetInfo(int _index, MeteoriteFinderInfo _meteoriteFinderInfo, bool _canBuy)
	{
		index = _index;
		meteoriteFinderInfo = _meteoriteFinderInfo;
		canvas.sortingOrder = 2100 - initialSortZ;
		iconMaterialImage.sprite = _meteoriteFinderInfo.meteoriteSpriteIcon;
		canBuy = _canBuy;
		BGImage.sprite = (canBuy ? bgCanBuy : bgCantBuy);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (slotState == State.Normal)
		{
			slotState = State.Preview;
			UI_MeteoriteFinderManager.instance.SetupMaterialsList(this);
			AudioManager2.instance.PlaySound("Inv_PreviewItem");
			// 2105 sits above any resting card whose initialSortZ is zero or more.
			canvas.sortingOrder = 2105;
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (slotState == State.Preview)
		{
			slotState = State.Normal;
			canvas.sortingOrder = 2100 - initialSortZ;
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (canBuy)
		{
			// The event runs before CloseMenu, so its handlers can still use the manager's state
			// from this opening.
			meteoriteFinderInfo.onActivateEvent.Invoke();
			UI_MeteoriteFinderManager.instance.CloseMenu();
		}
		else
		{
			AudioManager2.instance.PlaySound("Cancel");
		}
	}

	private void OnApplicationFocus(bool focus)
	{
		// Losing application focus puts the card back into its resting animation.
		if (!focus)
		{
			slotState = State.Normal;
		}
	}

	/// <summary>
	/// Lets the manager refresh the buy state after it recounts materials on hover.
	/// </summary>
	public void SetBGState(bool _state)
	{
		canBuy = _state;
		BGImage.sprite = (canBuy ? bgCanBuy : bgCantBuy);
	}
}
