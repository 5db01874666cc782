/*
 * A material choice in the build material picker. SetInfo keeps the variant index and material
 * info, builds an icon sprite from the material's first texture, picks a selected or deselected
 * background and shows a recolor marker when the material allows it. Hovering an idle card fills
 * and opens the materials tooltip, plays a sound and raises the canvas; leaving closes the tooltip
 * and restores the order. Pressing passes the material and variant indexes to
 * BuildsMaterialManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using UnityEngine.Events;
using DesignerTools;
using RenderHeads.Media.AVProVideo.Demos;

public class UI_BuildsMaterial : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public BuildsMaterialInfo buildsMaterialInfo;

    [Space]
    public Image iconMaterialImage;

    public Sprite bg_selected;
    public Sprite bg_deselected;

    public GameObject canRecolorGO;

    public Image bgImage;

    public Transform cardMoveTrans;
    public RectTransform cardRectTransform;

    public Vector3 offset = new Vector3(0 ,0.005f , 0);

    public enum State { Normal, Preview}
    public float animationSpeed = 15f;

    private int variantIndex;
    private HorizontalLayoutGroup horizontalLayoutGroup;

    public Canvas canvas;

    [HideInInspector]
    public int initialSortZ;

    public State slotState;

    private void Awake()
    {
        horizontalLayoutGroup = transform.parent.GetComponent<HorizontalLayoutGroup>();
    }

    /// <summary>
    /// Same animation as the other build cards: Normal eases back to the local origin, a -10 degree
    /// tilt and scale 1; Preview heads for the tooltip position, straightens and grows to 1.2.
    /// </summary>
    private void Update() 
    {
        switch (slotState)
        {
            case State.Normal:
                cardMoveTrans.localPosition = Vector3.Lerp(cardMoveTrans.localPosition, Vector3.zero, Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.Euler(0, 0, -10), Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1, 1, 1), Time.unscaledDeltaTime * animationSpeed);
                break;

            case State.Preview:
                cardMoveTrans.position = Vector3.Lerp(iconMaterialImage.rectTransform.position, UI_Tooltip_Item.instance.finalPos + offset, Time.unscaledDeltaTime * 12);
                cardMoveTrans.localRotation = Quaternion.Lerp(cardMoveTrans.localRotation, Quaternion.identity, Time.unscaledDeltaTime * animationSpeed);
                cardMoveTrans.localScale = Vector3.Lerp(cardMoveTrans.localScale, new Vector3(1.2f, 1.2f, 1), Time.unscaledDeltaTime * animationSpeed);
                break;
        }
    }

    public void SetInfo(int _variantIndex, BuildsMaterialInfo _buildsMaterialInfo, bool _selected)
    {

        variantIndex = _variantIndex;
        buildsMaterialInfo = _buildsMaterialInfo;
        // materialsTextureList must hold at least one texture; an empty list throws here.
        Texture2D texture2d = _buildsMaterialInfo.materialsTextureList[0];
        // A new sprite covering the whole texture is created on every SetInfo call, with its pivot
        // at the bottom-left corner.
        Sprite newSprite = Sprite.Create(
                               texture2d,
                               new Rect(0, 0, texture2d.width, texture2d.height),
                               Vector2.zero);

        iconMaterialImage.sprite = newSprite;

        // initialSortZ 0 gives 2100, so hovering at 2105 lifts this card above every resting card
        // with a non-negative initialSortZ.
        canvas.sortingOrder = 2100 - initialSortZ;

        bgImage.sprite = _selected ? bg_selected : bg_deselected;

        // The marker mirrors canRecolor and is switched both on and off, so a reused card always
        // reflects its current material.
        canRecolorGO.SetActive(_buildsMaterialInfo.canRecolor);
    }




    public void OnPointerEnter(PointerEventData eventData)
    {
        if(slotState == State.Normal)
        {
            slotState = State.Preview;

            UI_Tooltip_BuildsMaterials.instance.ToggleState(true);
            UI_Tooltip_BuildsMaterials.instance.SetInfo(buildsMaterialInfo);

            AudioManager2.instance.PlaySound("Inv_PreviewItem");
            canvas.sortingOrder = 2105;
        }

    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if(slotState == State.Preview)
        {
            slotState = State.Normal;

            UI_Tooltip_BuildsMaterials.instance.ToggleState(false);
            
            canvas.sortingOrder = 2100 - initialSortZ;
        }

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // variantIndex is private and only set by SetInfo, so it stays 0 until SetInfo runs.
        BuildsMaterialManager.instance.SetMaterialToUse(buildsMaterialInfo.materialIndex, variantIndex);
    }

    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            slotState = State.Normal;
        }
    }
}
