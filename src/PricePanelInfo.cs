/*
 * Asset holding a panel's title, signed amount and whether it is selectable.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New PricePanel Info", menuName = "PricePanel Info")]
public class PricePanelInfo : ScriptableObject
{
    public string tittle;
    public int money;
    public bool canBeSelected;
}
