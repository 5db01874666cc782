/*
 * Floating timer over a growing plant. It shows the remaining time as mm:ss with a fill bar, then
 * shows "Ready!" and allows click interaction. CollectCrystals swaps the plant to its final mesh
 * and destroys the canvas.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GrowPlantCanvas : MonoBehaviour
{
    public TextMeshProUGUI quantityText;
    public Image timerBarImage;
    [HideInInspector] public GrowPlant growPlant;

    public GameObject collectParticles;

    Interactable interactable;

    private void Start()
    {
        interactable = GetComponent<Interactable>();
        // Clicking stays off until SeetupFinalInfo turns it on when growth ends.
        interactable.canClickInteract = false;
        interactable.interactHint = "";
    }

    public void UpdateInfo(float currTimeToGrow, float timeToGrow)
    {
        // For example, 125.7 s gives 2 minutes and 5 seconds, shown as "02:05".
        float seconds = (int)(currTimeToGrow % 60);
        float minutes = (int)(currTimeToGrow / 60);

        quantityText.text = string.Format("{0:00}:{1:00}", minutes, seconds);
        timerBarImage.fillAmount = (timeToGrow - currTimeToGrow) / timeToGrow;
    }

    public void SeetupFinalInfo()
    {
        interactable.canClickInteract = true;
        interactable.interactHint = "Collect";
        quantityText.text = "Ready!";
        timerBarImage.fillAmount = 1;
        timerBarImage.color = Color.green;
    }

    public void CollectCrystals()
    {
        Instantiate(collectParticles, transform.position, Quaternion.identity);
        growPlant.ChangeToFinalModel();
        AudioManager2.instance.PlaySound("CollectGrowPlant");
        interactable.ResetCrosshairHint();
        Destroy(gameObject);
    }
}
