/*
 * One UI row for a mission: an icon with "current/target" text, which swaps to a completion marker
 * once the target is reached.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MissionGroup : MonoBehaviour
{
    public TextMeshProUGUI quantityText;
    public Image missionIconImage;
    public GameObject missionCanBeCompletedGO;

    public void UpdateMissionInfo(int currNum, int num)
    {
        // Shows "current/target" while at least one item is still missing; for example, 2 of 5
        // shows "2/5". At 5 or more, the text is cleared and the marker is shown.
        if ((num - currNum) >= 1)
        {
            missionCanBeCompletedGO.SetActive(false);
            quantityText.text = currNum.ToString() + "/" + num.ToString();
        }
        else
        {
            missionCanBeCompletedGO.SetActive(true);
            quantityText.text = "";
        }
    }

    public void SetMissionInfo(int currNum, int num, Sprite icon)
    {
        quantityText.text = currNum.ToString() + "/" + num.ToString();
        missionIconImage.sprite = icon;
    }

    /// <summary>
    /// Shows a plain count with no target.
    /// </summary>
    public void SetItemPackInfo(int currNum, Sprite icon)
    {
        quantityText.text = currNum.ToString();
        missionIconImage.sprite = icon;
    }
}
