/*
 * Runs the meteorite finder menu: ToggleMenu remembers the Build_MeteoriteFinder that opened it
 * and builds one card per infoList entry, each marked buyable when the inventory holds every
 * material. The hovered card, or the first card one frame after opening, fills the material list
 * and moves the name label above itself. The public Meteorite_ methods take a MeteoriteFinderInfo,
 * start the finder's beacon animation and remove its materials. They then start a coroutine that
 * tries spawns in three timed waves on the island current at activation, and refunds every
 * material if no attempt succeeded.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_MeteoriteFinderManager : MonoBehaviour
{
	public static UI_MeteoriteFinderManager instance;

	[Header("In Editor")]
	public GameObject menuGO;

	public Transform invCatNameTrans;

	public TextMeshProUGUI invCatNameText;

	public MeteoriteFinderInfo[] infoList;

	public Transform buttonParent;

	public UI_MeteoriteFinder buttonPrefab;

	public UI_ItemMaterial itemMaterialPrefab;

	public Transform itemMaterialParent;

	/// <summary>
	/// Index of the card whose materials are listed; it equals the card's child position because
	/// cards are created in infoList order.
	/// </summary>
	private int currIndex;

	private Transform currMeteorButtonTrans;

	/// <summary>
	/// Set when the menu opens and left in place by CloseMenu; the Meteorite_ methods call
	/// StartBeaconAnimation on it.
	/// </summary>
	private Build_MeteoriteFinder build_MeteoriteFinder;

	private void Awake()
	{
		instance = this;
	}

	private void Update()
	{
		if (currMeteorButtonTrans != null)
		{
			// The label follows the selected card at 280 units above it, using scaled time, unlike
			// the cards.
			Vector2 vector = new Vector3(currMeteorButtonTrans.localPosition.x, currMeteorButtonTrans.localPosition.y + 280f, 0f);
			invCatNameTrans.transform.localPosition = Vector3.Lerp(invCatNameTrans.transform.localPosition, vector, Time.deltaTime * 15f);
		}
	}

	public void ToggleMenu(bool _state, Build_MeteoriteFinder _build_MeteoriteFinder = null)
	{
		menuGO.SetActive(_state);
		if (_state)
		{
			InventoryManager.instance.HideBars();
			InteractManager.instance.ToggleInteractGroup(_state: false);
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
			TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = false;
			PlayerGarden.instance.inMenu = 19;
			PlayerGardenInventory.instance.ResetItemInHand();
			InventoryManager.instance.HideBars();
			build_MeteoriteFinder = _build_MeteoriteFinder;
			UpdatePanel();
			// Shows the first card's materials without waiting for a hover.
			StartCoroutine("SetUpMaterialsWithDelay");
		}
	}

	private void UpdatePanel()
	{
		// Old buttons are destroyed at end of frame, so they still count as children until then.
		for (int i = 0; i < buttonParent.childCount; i++)
		{
			Object.Destroy(buttonParent.GetChild(i).gameObject);
		}
		for (int j = 0; j < infoList.Length; j++)
		{
			UI_MeteoriteFinder uI_MeteoriteFinder = Object.Instantiate(buttonPrefab, buttonParent);
			uI_MeteoriteFinder.SetInfo(j, infoList[j], CanBuy(infoList[j]));
		}
		// Needs at least one entry in infoList. The name is looked up under InventoryMenu/ and
		// falls back to the raw meteoriteName when no translation exists.
		string translation_TermIfNull = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/" + infoList[0].meteoriteName, infoList[0].meteoriteName);
		invCatNameText.text = translation_TermIfNull;
		currMeteorButtonTrans = buttonParent.GetChild(0);
	}

	/// <summary>
	/// Counts the materials the inventory covers and returns true only when all are covered: 2 of 3
	/// gives false, and an empty list gives true.
	/// </summary>
	private bool CanBuy(MeteoriteFinderInfo meteoriteFinderInfo)
	{
		int num = 0;
		for (int i = 0; i < meteoriteFinderInfo.itemMaterialList.Length; i++)
		{
			MeteoriteFinderInfo.ItemMaterial itemMaterial = meteoriteFinderInfo.itemMaterialList[i];
			if (InventoryManager.instance.itemsInInv[itemMaterial.itemInfo.itemID] >= itemMaterial.quantityNeeded)
			{
				num++;
			}
		}
		if (num >= meteoriteFinderInfo.itemMaterialList.Length)
		{
			return true;
		}
		return false;
	}

	private IEnumerator SetUpMaterialsWithDelay()
	{
		// Waits one frame so the destroyed old buttons are gone and child 0 is the first new card.
		yield return null;
		SetupMaterialsList(buttonParent.GetChild(0).GetComponent<UI_MeteoriteFinder>());
	}

	/// <summary>
	/// Called by a card on hover and once after opening; it rebuilds the material rows with current
	/// inventory counts and refreshes that card's background, so the buy state follows inventory
	/// changes.
	/// </summary>
	public void SetupMaterialsList(UI_MeteoriteFinder meteoriteFinderButton)
	{
		currIndex = meteoriteFinderButton.index;
		string translation_TermIfNull = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("InventoryMenu/" + meteoriteFinderButton.meteoriteFinderInfo.meteoriteName, meteoriteFinderButton.meteoriteFinderInfo.meteoriteName);
		invCatNameText.text = translation_TermIfNull;
		currMeteorButtonTrans = buttonParent.GetChild(currIndex);
		MeteoriteFinderInfo meteoriteFinderInfo = meteoriteFinderButton.meteoriteFinderInfo;
		int num = 0;
		for (int i = 0; i < itemMaterialParent.childCount; i++)
		{
			Object.Destroy(itemMaterialParent.GetChild(i).gameObject);
		}
		for (int j = 0; j < meteoriteFinderInfo.itemMaterialList.Length; j++)
		{
			UI_ItemMaterial uI_ItemMaterial = Object.Instantiate(itemMaterialPrefab, itemMaterialParent);
			MeteoriteFinderInfo.ItemMaterial itemMaterial = meteoriteFinderInfo.itemMaterialList[j];
			uI_ItemMaterial.SetupInfo(itemMaterial.itemInfo.itemName, itemMaterial.itemInfo.itemIcon, InventoryManager.instance.itemsInInv[itemMaterial.itemInfo.itemID], itemMaterial.quantityNeeded);
			if (InventoryManager.instance.itemsInInv[itemMaterial.itemInfo.itemID] >= itemMaterial.quantityNeeded)
			{
				num++;
			}
		}
		// Same rule as CanBuy: the background shows buyable only when every material is covered.
		if (num < meteoriteFinderInfo.itemMaterialList.Length)
		{
			meteoriteFinderButton.SetBGState(_state: false);
		}
		else
		{
			meteoriteFinderButton.SetBGState(_state: true);
		}
	}

	/// <summary>
	/// Hides the menu, then restores the bars, interaction, locked hidden cursor and camera
	/// rotation, and clears inMenu; LookInteractAgain runs last.
	/// </summary>
	public void CloseMenu()
	{
		ToggleMenu(_state: false);
		InventoryManager.instance.ShowCurrentBar();
		InteractManager.instance.ToggleInteractGroup(_state: true);
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
		TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = true;
		PlayerGarden.instance.inMenu = -1;
		UI_Tooltip_Item.instance.ToggleState(_state: false);
		InteractManager.instance.LookInteractAgain();
	}

	public void Meteorite_Minerals(MeteoriteFinderInfo meteoriteFinderInfo)
	{
		// The island index is read now, so spawns target the island that was current when the
		// finder was activated.
		int currIsleIndex = IslandsManager.instance.currIsleIndex;
		build_MeteoriteFinder.StartBeaconAnimation();
		for (int i = 0; i < meteoriteFinderInfo.itemMaterialList.Length; i++)
		{
			// Materials are taken as soon as the finder starts; the coroutine gives them back only
			// if every spawn attempt fails.
			InventoryManager.instance.RemoveItemFromInv(meteoriteFinderInfo.itemMaterialList[i].itemInfo, meteoriteFinderInfo.itemMaterialList[i].quantityNeeded, true);
		}
		StartCoroutine(DoMeteorite_Minerals(currIsleIndex, meteoriteFinderInfo));
	}

	/// <summary>
	/// Timeline: a 5 s wait; Random.Range(2, 4) gives 2 or 3 attempts, each followed by 4–7 s; an
	/// 8–10 s pause; 3 to 5 attempts 1–3 s apart; a 4–5 s pause; then Random.Range(1, 2), which is
	/// always 1 attempt, followed by 4–6 s. That makes 6 to 9 attempts over about 32 to 62 seconds
	/// before the refund check.
	/// </summary>
	private IEnumerator DoMeteorite_Minerals(int currBiome, MeteoriteFinderInfo meteoriteFinderInfo)
	{
		int spawnedMeteorite = 0;
		yield return new WaitForSeconds(5f);
		int quantityOfMeteorites = Random.Range(2, 4);
		for (int i = 0; i < quantityOfMeteorites; i++)
		{
			// DoSpawnMineral reports whether a spawn happened; only successes are counted.
			if (AmbienceEventsManager.instance.DoSpawnMineral(currBiome))
			{
				int num = spawnedMeteorite;
				spawnedMeteorite = num + 1;
			}
			yield return new WaitForSeconds(Random.Range(4f, 7f));
		}
		yield return new WaitForSeconds(Random.Range(8f, 10f));
		int quantityOfMeteorites2 = Random.Range(3, 6);
		for (int j = 0; j < quantityOfMeteorites2; j++)
		{
			if (AmbienceEventsManager.instance.DoSpawnMineral(currBiome))
			{
				int num = spawnedMeteorite;
				spawnedMeteorite = num + 1;
			}
			yield return new WaitForSeconds(Random.Range(1f, 3f));
		}
		yield return new WaitForSeconds(Random.Range(4f, 5f));
		int quantityOfMeteorites3 = Random.Range(1, 2);
		for (int k = 0; k < quantityOfMeteorites3; k++)
		{
			if (AmbienceEventsManager.instance.DoSpawnMineral(currBiome))
			{
				int num = spawnedMeteorite;
				spawnedMeteorite = num + 1;
			}
			yield return new WaitForSeconds(Random.Range(4f, 6f));
		}
		// Each material's quantityNeeded is refunded only when all attempts failed; a single
		// success keeps every material spent.
		if (spawnedMeteorite == 0)
		{
			for (int l = 0; l < meteoriteFinderInfo.itemMaterialList.Length; l++)
			{
				InventoryManager.instance.AddItemToInv(meteoriteFinderInfo.itemMaterialList[l].itemInfo, meteoriteFinderInfo.itemMaterialList[l].quantityNeeded, _excludeFromRecent: false);
			}
		}
	}

	/// <summary>
	/// Same steps as Meteorite_Minerals, with star spawns.
	/// </summary>
	public void Meteorite_Stars(MeteoriteFinderInfo meteoriteFinderInfo)
	{
		int currIsleIndex = IslandsManager.instance.currIsleIndex;
		build_MeteoriteFinder.StartBeaconAnimation();
		for (int i = 0; i < meteoriteFinderInfo.itemMaterialList.Length; i++)
		{
			InventoryManager.instance.RemoveItemFromInv(meteoriteFinderInfo.itemMaterialList[i].itemInfo, meteoriteFinderInfo.itemMaterialList[i].quantityNeeded, true);
		}
		StartCoroutine(DoMeteorite_Stars(currIsleIndex, meteoriteFinderInfo));
	}

	/// <summary>
	/// Same waves, timings and refund rule as DoMeteorite_Minerals, counting DoSpawnStar successes.
	/// </summary>
	private IEnumerator DoMeteorite_Stars(int currBiome, MeteoriteFinderInfo meteoriteFinderInfo)
	{
		int spawnedMeteorite = 0;
		yield return new WaitForSeconds(5f);
		int quantityOfMeteorites = Random.Range(2, 4);
		for (int i = 0; i < quantityOfMeteorites; i++)
		{
			if (AmbienceEventsManager.instance.DoSpawnStar(currBiome))
			{
				int num = spawnedMeteorite;
				spawnedMeteorite = num + 1;
			}
			yield return new WaitForSeconds(Random.Range(4f, 7f));
		}
		yield return new WaitForSeconds(Random.Range(8f, 10f));
		int quantityOfMeteorites2 = Random.Range(3, 6);
		for (int j = 0; j < quantityOfMeteorites2; j++)
		{
			if (AmbienceEventsManager.instance.DoSpawnStar(currBiome))
			{
				int num = spawnedMeteorite;
				spawnedMeteorite = num + 1;
			}
			yield return new WaitForSeconds(Random.Range(1f, 3f));
		}
		yield return new WaitForSeconds(Random.Range(4f, 5f));
		int quantityOfMeteorites3 = Random.Range(1, 2);
		for (int k = 0; k < quantityOfMeteorites3; k++)
		{
			if (AmbienceEventsManager.instance.DoSpawnStar(currBiome))
			{
				int num = spawnedMeteorite;
				spawnedMeteorite = num + 1;
			}
			yield return new WaitForSeconds(Random.Range(4f, 6f));
		}
		if (spawnedMeteorite == 0)
		{
			for (int l = 0; l < meteoriteFinderInfo.itemMaterialList.Length; l++)
			{
				InventoryManager.instance.AddItemToInv(meteoriteFinderInfo.itemMaterialList[l].itemInfo, meteoriteFinderInfo.itemMaterialList[l].quantityNeeded, _excludeFromRecent: false);
			}
		}
	}

	/// <summary>
	/// Same steps as Meteorite_Minerals, with DoSpawnMeteorite_Drool spawns.
	/// </summary>
	public void Meteorite_Drool(MeteoriteFinderInfo meteoriteFinderInfo)
	{
		int currIsleIndex = IslandsManager.instance.currIsleIndex;
		build_MeteoriteFinder.StartBeaconAnimation();
		for (int i = 0; i < meteoriteFinderInfo.itemMaterialList.Length; i++)
		{
			InventoryManager.instance.RemoveItemFromInv(meteoriteFinderInfo.itemMaterialList[i].itemInfo, meteoriteFinderInfo.itemMaterialList[i].quantityNeeded, true);
		}
		StartCoroutine(DoMeteorite_Drool(currIsleIndex, meteoriteFinderInfo));
	}

	/// <summary>
	/// Same waves, timings and refund rule as DoMeteorite_Minerals, counting DoSpawnMeteorite_Drool
	/// successes.
	/// </summary>
	private IEnumerator DoMeteorite_Drool(int currBiome, MeteoriteFinderInfo meteoriteFinderInfo)
	{
		int spawnedMeteorite = 0;
		yield return new WaitForSeconds(5f);
		int quantityOfMeteorites = Random.Range(2, 4);
		for (int i = 0; i < quantityOfMeteorites; i++)
		{
			if (AmbienceEventsManager.instance.DoSpawnMeteorite_Drool(currBiome))
			{
				int num = spawnedMeteorite;
				spawnedMeteorite = num + 1;
			}
			yield return new WaitForSeconds(Random.Range(4f, 7f));
		}
		yield return new WaitForSeconds(Random.Range(8f, 10f));
		int quantityOfMeteorites2 = Random.Range(3, 6);
		for (int j = 0; j < quantityOfMeteorites2; j++)
		{
			if (AmbienceEventsManager.instance.DoSpawnMeteorite_Drool(currBiome))
			{
				int num = spawnedMeteorite;
				spawnedMeteorite = num + 1;
			}
			yield return new WaitForSeconds(Random.Range(1f, 3f));
		}
		yield return new WaitForSeconds(Random.Range(4f, 5f));
		int quantityOfMeteorites3 = Random.Range(1, 2);
		for (int k = 0; k < quantityOfMeteorites3; k++)
		{
			if (AmbienceEventsManager.instance.DoSpawnMeteorite_Drool(currBiome))
			{
				int num = spawnedMeteorite;
				spawnedMeteorite = num + 1;
			}
			yield return new WaitForSeconds(Random.Range(4f, 6f));
		}
		if (spawnedMeteorite == 0)
		{
			for (int l = 0; l < meteoriteFinderInfo.itemMaterialList.Length; l++)
			{
				InventoryManager.instance.AddItemToInv(meteoriteFinderInfo.itemMaterialList[l].itemInfo, meteoriteFinderInfo.itemMaterialList[l].quantityNeeded, _excludeFromRecent: false);
			}
		}
	}
}
