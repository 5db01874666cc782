/*
 * Runs the market trade menu: ToggleMenu stores the opened Build_Market and builds one
 * UI_MarketTradeButton per entry of its currentTradesList, and Update shows that market's reset
 * countdown while one is set. A card released while hovered calls TryDoTrade, which takes the
 * items from the inventory, pays credits, removes the trade from the market's list and destroys
 * the card. A frame later it renumbers the remaining cards so their listIndex matches the list
 * again. The reset price is 15% of the remaining trades' credit value scaled by the market's
 * resetPriceVariation, and ResetTrades charges it. CloseMenu undoes the cursor, camera and input
 * changes that opening made and clears the market reference.
 */
using I2.Loc;
using TelviVel.FirstPersonController;
using QuataVo;
using TMPro;
using UnityEngine;

public class UI_MarketManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the trade cards reach the manager through it.
	/// </summary>
	public static UI_MarketManager instance;

	[Header("In Editor")]
	public GameObject menuGO;

	public UI_MarketTradeButton tradeButtonPrefab;

	public Transform tradesParent;

	public GameObject allTradesGO;

	public GameObject noMoreTradesGO;

	public GameObject allTimerGO;

	public TextMeshProUGUI timeLeftText;

	public TextMeshProUGUI priceResetText;

	[HideInInspector]
	public Build_Market build_Market;

	private void Awake()
	{
		instance = this;
	}

	private void Update()
	{
		if (build_Market != null)
		{
			// _timeToResetTrades is in seconds: 125.7 gives 5 here and 2 on the next line, shown
			// as 02:05.
			int num = (int)(build_Market._timeToResetTrades % 60f);
			int num2 = (int)(build_Market._timeToResetTrades / 60f);
			timeLeftText.text = num2.ToString("D2") + ":" + num.ToString("D2");
		}
	}

	/// <summary>
	/// Passing false only hides menuGO and leaves cursor, camera and inMenu as they were; CloseMenu
	/// restores those.
	/// </summary>
	public void ToggleMenu(bool _state, Build_Market _build_Market = null)
	{
		menuGO.SetActive(_state);
		if (_state)
		{
			InventoryManager.instance.HideBars();
			build_Market = _build_Market;
			UpdateMenu();
			InteractManager.instance.ToggleInteractGroup(_state: false);
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
			FirstPersonController.instance.enableCameraRotation = false;
			PlayerGarden.instance.inMenu = 6;
			PlayerGardenInventory.instance.ResetItemInHand();
		}
	}

	public void UpdateMenu()
	{
		// Starts at child 2, so the first two children of tradesParent are kept and only earlier
		// trade cards are removed.
		for (int i = 2; i < tradesParent.childCount; i++)
		{
			Object.Destroy(tradesParent.GetChild(i).gameObject);
		}
		for (int j = 0; j < build_Market.currentTradesList.Length; j++)
		{
			UI_MarketTradeButton uI_MarketTradeButton = Object.Instantiate(tradeButtonPrefab, tradesParent);
			Build_Market.Trade trade = build_Market.currentTradesList[j];
			// j is the trade's position in currentTradesList, which TryDoTrade later passes back
			// to RemoveTradeFromList.
			uI_MarketTradeButton.SetupInfo(j, trade.itemSell, trade.itemSellQuantity);
		}
		int priceReset = GetPriceReset();
		// A zero price, which includes an empty trade list, shows the localized Free! label in
		// yellow instead of a number.
		if (priceReset <= 0)
		{
			string translation_TermIfNull = LocalizationManager.GetTranslation_TermIfNull("Actions/Free!", "Free!");
			priceResetText.text = "<color=yellow>" + translation_TermIfNull + "</color>";
		}
		else
		{
			priceResetText.text = ShortScale.ParseInt(priceReset, 3, 10000, true).ToString();
		}
		ToggleNoMoreTrades(build_Market.currentTradesList.Length == 0);
	}

	public void TryDoTrade(GameObject _tradePostGO, int _listIndex, ItemInfo _itemInfo, int _quantity)
	{
		// Selling needs at least _quantity of the item in the inventory; otherwise only the cancel
		// sound plays.
		if (InventoryManager.instance.itemsInInv[_itemInfo.itemID] >= _quantity)
		{
			AudioManager2.instance.PlaySound("Build_TradePost_BuyTrade");
			InventoryManager.instance.RemoveItemFromInv_NoUpdate(_itemInfo, _quantity);
			// Uses the same unit formula as the card's shown price and GetPriceReset: upgrade 48
			// adds 10% per point, so value 100 at level 2 pays 120 per item.
			int num = (int)((float)_itemInfo.CalculateTotalCreditsValue() * (1f + 0.1f * UpgradesData.instance.GetUpgrade_Float(48)));
			PlayerGarden.instance.AddCredits(num * _quantity);
			build_Market.RemoveTradeFromList(_listIndex);
			Object.Destroy(_tradePostGO);
			// Destroy takes effect at the end of the frame, so the coroutine waits a frame before
			// renumbering; the reset price below already reflects the shorter list.
			StartCoroutine("UpdateTradeButtons");
			int priceReset = GetPriceReset();
			if (priceReset <= 0)
			{
				string translation_TermIfNull = LocalizationManager.GetTranslation_TermIfNull("Actions/Free!", "Free!");
				priceResetText.text = "<color=yellow>" + translation_TermIfNull + "</color>";
			}
			else
			{
				priceResetText.text = ShortScale.ParseInt(priceReset, 3, 10000, true).ToString();
			}
			ToggleNoMoreTrades(build_Market.currentTradesList.Length == 0);
			UI_Tooltip_Item.instance.ToggleState(_state: false);
		}
		else
		{
			AudioManager2.instance.PlaySound("Cancel");
		}
	}

	private System.Collections.IEnumerator UpdateTradeButtons()
	{
		yield return null;
		// Children from index 2 onward are the trade cards, so child 2 gets listIndex 0.
		for (int i = 2; i < tradesParent.childCount; i++)
		{
			tradesParent.GetChild(i).GetComponent<UI_MarketTradeButton>().listIndex = i - 2;
		}
	}

	public void ResetTrades()
	{
		int priceReset = GetPriceReset();
		if (PlayerGarden.instance.credits >= priceReset)
		{
			AudioManager2.instance.PlaySound("Build_TradePost_BuyReset");
			PlayerGarden.instance.RemoveCredits(priceReset);
			build_Market.ResetTrades();
			// The achievement needs a paid price of at least 10000 credits, after the credits
			// check above has passed.
			if (priceReset >= 10000)
			{
				SteamIntegration.instance.UnlockAchievement("Market Resurrector", 77);
			}
		}
		else
		{
			AudioManager2.instance.PlaySound("Cancel");
		}
	}

	/// <summary>
	/// Sums upgrade-scaled unit value times quantity over the current trades, then takes 15% scaled
	/// by resetPriceVariation: two trades worth 600 each give 1200 × 0.15 = 180 at variation 1. An
	/// empty list gives 0.
	/// </summary>
	private int GetPriceReset()
	{
		int num = 0;
		for (int i = 0; i < build_Market.currentTradesList.Length; i++)
		{
			int num2 = (int)((float)build_Market.currentTradesList[i].itemSell.CalculateTotalCreditsValue() * (1f + 0.1f * UpgradesData.instance.GetUpgrade_Float(48)));
			num += num2 * build_Market.currentTradesList[i].itemSellQuantity;
		}
		return Mathf.RoundToInt((float)num * 0.15f * build_Market.resetPriceVariation);
	}

	public void ToggleNoMoreTrades(bool _state)
	{
		noMoreTradesGO.SetActive(_state);
		allTradesGO.SetActive(!_state);
	}

	public void CloseMenu()
	{
		ToggleMenu(_state: false);
		InventoryManager.instance.ShowCurrentBar();
		InteractManager.instance.ToggleInteractGroup(_state: true);
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
		FirstPersonController.instance.enableCameraRotation = true;
		PlayerGarden.instance.inMenu = -1;
		build_Market = null;
		UI_Tooltip_Item.instance.ToggleState(_state: false);
	}
}
