/*
 * Shows a zero-based floor index on the sign as a one-based number.
 */
using TMPro;
using UnityEngine;

public class MineSignFloor : MonoBehaviour
{
    public TextMeshProUGUI floorLevelText;

    public void Setup_Floor(int _floor)
    {
        floorLevelText.text = (_floor + 1).ToString();
    }
}
