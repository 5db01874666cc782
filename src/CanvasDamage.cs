/*
 * Shows an integer on a damage label, formatted through ShortScale.ParseInt.
 */
using UnityEngine;
using TMPro;
using PolyLabs;

public class CanvasDamage : MonoBehaviour
{
    public TextMeshProUGUI damageText;
    public float gradiantMaxValue = 500;
    public Gradient colorGradient;
    void Start()
    {
    }
    public void UpdateDamageText(int _credits)
    {
        damageText.text = ShortScale.ParseInt(_credits);
    }
}
