/*
 * A shrine the player holds to pray at. TryBreak(true) starts filling a bar, zooms the camera and
 * locks the player into an activity; TryBreak(false) resets the progress and restores the camera
 * and movement. Once it has been held for maxTimeToPray seconds, Update completes the prayer a
 * single time. Completion shuts off interaction, spawns smoke, shakes the camera, plays a sound
 * and shows the perk choices.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Relic : MonoBehaviour
{
    public Image breakBar;
    public GameObject smokePrefab;
    public float maxTimeToPray = 2f;

    [Header("Perks References")]
    public GameObject perksToSelect;
    public GameObject shieldGO;
    public RelicPerk[] relicPerks;
    public AudioSource sfx_Prayed;

    float currBreak;
    bool playerIsBreaking;
    /// <summary>
    /// Set when the prayer completes. Update then skips all work, so the completion effects happen
    /// only once.
    /// </summary>
    bool oneTimeCharge;

    Interactable interactable;

    // Start is called before the first frame update
    void Start()
    {
        interactable = GetComponent<Interactable>();
    }

    // Update is called once per frame
    void Update()
    {
        if(playerIsBreaking && !oneTimeCharge)
        {
            currBreak += Time.deltaTime;

            // Completion restores the zoom and movement that TryBreak(true) set, and disables
            // further interaction.
            if(currBreak >= maxTimeToPray)
            {
                oneTimeCharge = true;

                interactable.canClickInteract = false;
                interactable.canInteract = false;
                interactable.ToggleOutline(false);

                breakBar.transform.parent.gameObject.SetActive(false);

                Instantiate(smokePrefab, transform.position, smokePrefab.transform.rotation);

                PlayerInteract.instance.SetCameraZoom(1f, 10f);
                PlayerMovement.instance.inActivity = false;

                CameraShake.instance.Add(0.5f, 0.8f, 0.5f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
                CameraShake.instance.Add(0.5f, 0.8f, 0.5f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);

                sfx_Prayed.Play();

                perksToSelect.SetActive(true);

                List<int> availableFortPerksBlessing = new List<int>();

                int count = 0;
                while(count < 50)
                {
                    count++;

                    if(count >= 50)
                    {break;}
                }

                for(int i = 0; i < availableFortPerksBlessing.Count; i++)
                {
                    relicPerks[i].SetupPerkInfo(availableFortPerksBlessing[i]);
                }

            }

            // The bar fill is the elapsed share: 1 s of a 2 s prayer shows half full. It stops
            // updating once the prayer completes.
            breakBar.fillAmount = currBreak / maxTimeToPray;
        }
    }

    public void TryBreak(bool _state)
    {
        if(_state)
        {
            playerIsBreaking = true;
            breakBar.transform.parent.gameObject.SetActive(true);

            PlayerInteract.instance.SetCameraZoom(0.8f, 5f);
            PlayerMovement.instance.inActivity = true;
        }
        else
        {
            // Releasing early discards the progress, so the next hold starts from zero.
            currBreak = 0f;
            playerIsBreaking = false;
            breakBar.transform.parent.gameObject.SetActive(false);

            PlayerInteract.instance.SetCameraZoom(1f, 10f);
            PlayerMovement.instance.inActivity = false;
        }
    }
}
