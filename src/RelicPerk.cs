/*
 * A perk option the player picks by holding interact for half a second. Interact starts charging,
 * with zoom, a movement lock and a sound, and InteractUp stops it. Once the charge reaches 0.5 s,
 * oneTime latches and Update stops altogether.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

public class RelicPerk : MonoBehaviour
{
    public Image progressBar;
    public TextMeshProUGUI tittleText;
    public TextMeshProUGUI descText;
    public GameObject groupCanvas;
    public AudioSource sfx_Charge;

    [Space(15)]
    public int blessingIndex;

    public float currCharge;

    bool charge;
    bool oneTime;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void SetupPerkInfo(int _index)
    {
        blessingIndex = _index;
    }

    // Update is called once per frame
    void Update()
    {
        if (oneTime)
        {return;}

        if (charge)
        {
            currCharge += Time.deltaTime;

            if(currCharge >= 0.5f)
            {
                oneTime = true;
            }
        }
        else
        {
            // Letting go before the half second resets the charge on the next frame; holding for
            // 0.25 s had shown half the bar.
            currCharge = 0f;
        }

        progressBar.fillAmount = currCharge / 0.5f;
    }

    public void Interact()
    {
        charge = true;

        PlayerInteract.instance.SetCameraZoom(0.8f, 5f);
        PlayerMovement.instance.inActivity = true;

        sfx_Charge.Play();
    }

    public void InteractUp()
    {
        charge = false;

        PlayerInteract.instance.SetCameraZoom(1f, 10f);
        PlayerMovement.instance.inActivity = false;

        // Once the charge has completed, the sound is left playing.
        if (!oneTime)
        { sfx_Charge.Stop(); }
    }
}
