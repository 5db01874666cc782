/*
 * Builds one button per entry in startingItmeArray under the holder and selects the first.
 * Choosing a button shows that item's name and description and moves a marker onto it. Update
 * slides the marker to 25.5 units above its parent's centre.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

public class UI_StartingItemManager : MonoBehaviour
{
    public static UI_StartingItemManager instance;

    public Transform initialStartingItemHolder;

    public UI_InitialItemButton initialItemButton;

    public List<ItemInfo> startingItmeArray = new List<ItemInfo>();

    public TextMeshProUGUI itemNameText;
    public TextMeshProUGUI itemDescText;

    public RectTransform selectedPoint;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        GenerateStartingItems();
    }

    void GenerateStartingItems()
    {
        for (int i = 0; i < startingItmeArray.Count; i++)
        {
            UI_InitialItemButton _newItemButton = Instantiate(initialItemButton, initialStartingItemHolder);
            _newItemButton.SetItemInfo(i, startingItmeArray[i]);
        }
        // Needs at least one starting item; index 0 is shown as the initial selection.
        SetItemName(0, startingItmeArray[0]);

        // Set directly after reparenting so the first marker appears in place without sliding.
        selectedPoint.localPosition = Vector3.zero + new Vector3(0f, 25.5f, 0f);
    }

    public void SetItemName(int _index, ItemInfo _itemInfo)
    {
        itemNameText.text = _itemInfo.itemName;
        itemDescText.text = _itemInfo.itemDesc;

        // Relies on the holder's child order matching the list indices given to the buttons.
        selectedPoint.SetParent(initialStartingItemHolder.GetChild(_index));
    }

    // Update is called once per frame
    void Update()
    {
        selectedPoint.localPosition = Vector3.Lerp(selectedPoint.localPosition, Vector3.zero + new Vector3(0f, 25.5f, 0f), Time.deltaTime * 20f);
    }
}
