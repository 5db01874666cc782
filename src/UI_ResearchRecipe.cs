/*
 * Represents one recipe node in the research tree, coloured by its block state and enlarged while
 * hovered. SetupInfo sets the icon, recipe index and block state. Releasing the pointer on a
 * hovered node that is not hidden selects the recipe in ResearchManager, refreshes its packs and
 * sets the research button. Unlike the other slots, entering always switches to Preview and plays
 * the sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class UI_ResearchRecipe : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public int slotIndex;
    public bool left, right, up, down;
    public float animationSpeed = 30;

    [Space]

    public Build_Research.RecipeSlot recipes;
    public int recipeIndex;
    public Image itemImage;

    public Sprite normalSlotSprite;
    public Sprite hideSlotSprite;
    public Sprite boughtSlotSprite;
    public Image slotImage;
    public Transform cardMoveTrans;
    public RectTransform cardRectTrans;
    public RectTransform cardRectTransform;
    public Vector2 tooltipSize;

    [Space]
    public List<UI_ResearchRecipe> nextRecipes = new List<UI_ResearchRecipe>();

    /// <summary>
    /// SetupInfo renders -1 with the normal sprite and a white icon, 0 with the hidden sprite and a
    /// black icon, and 1 with the bought sprite and a white icon. Any other value leaves both
    /// images as they were.
    /// </summary>
    public int blockState;
    public GameObject importantResearchGO;

    public State slotState;
    public enum State
    {
        Normal,
        Preview
    }

    void Start()
    {

    }

    public void SetupInfo(Sprite _icon, int _blockState, int _recipeIndex, bool _importantResearch)
    {
        blockState = _blockState;
        itemImage.sprite = _icon;
        recipeIndex = _recipeIndex;

        importantResearchGO.SetActive(_importantResearch);

        if (_blockState == -1)
        {
            itemImage.color = Color.white;
            slotImage.sprite = normalSlotSprite;
        }

        else if (_blockState == 0)
        {
            itemImage.color = Color.black;
            slotImage.sprite = hideSlotSprite;
        }

        else if (_blockState == 1)
        {
            itemImage.color = Color.white;
            slotImage.sprite = boughtSlotSprite;
        }
    }

    void Update()
    {
        switch (slotState)
        {
            case State.Normal:
                // Rests at 0.9 on every axis and grows to 1.2 in x and y while hovered.
                cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(0.9f, 0.9f, 0.9f), Time.unscaledDeltaTime * animationSpeed);
                break;

            case State.Preview:
                cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1.2f, 1.2f, 1), Time.unscaledDeltaTime * animationSpeed);
                break;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (slotState == State.Preview)
        {
            // Nodes with blockState 0 ignore releases.
            if (blockState != 0)
            {
                // Always picks sub-recipe 0. UpdateResearchButton receives true only for
                // blockState -1, so a node in state 1 can be viewed but passes false.
                ResearchManager.instance.SelectItemToResearch(recipeIndex, 0);
                ResearchManager.instance.UpdateResearchPacks(recipeIndex);
                ResearchManager.instance.UpdateResearchButton(blockState == -1 ? true : false);
                
                AudioManager2.instance.PlaySound("CraftMenu_SelectRecipe");
            }
        }
    }

    /// <summary>
    /// Left empty, but Unity delivers OnPointerUp only to objects that also handle pointer down, so
    /// this handler must stay.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // There is no Normal check here, so the sound replays on every entry.
        slotState = State.Preview;

        AudioManager2.instance.PlaySound("Inv_PreviewItem");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (slotState == State.Preview)
        {
            slotState = State.Normal;
        }
    }
}
