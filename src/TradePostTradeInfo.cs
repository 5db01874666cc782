/*
 * Asset describing a trade post's tradeable items, plus give and receive items with quantity
 * ranges.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Trade", menuName = "Trade Info")]
public class TradePostTradeInfo : ScriptableObject
{
    public ItemInfo[] itemCanBeTradedList;

    [Space]
    [Header("NOT USED")]   
    public ItemInfo itemGive;
    public ItemInfo itemReceive;

    /// <summary>
    /// Quantities are Vector2 ranges limited to 1 through 1000, defaulting to (1, 1).
    /// </summary>
    [MinMaxSlider(1, 1000)]
    public Vector2 itemGiveQuantity = new Vector2(1, 1);

    [MinMaxSlider(1, 1000)]
    public Vector2 itemReceiveQuantity = new Vector2(1, 1);
}
