/*
 * Sets the fill amount of one heart image to the value passed in.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Heart : MonoBehaviour
{
    public Image heartImage;
    public void SetHeartFillAmount(float _float)
    {
        heartImage.fillAmount = _float;
    }
}
