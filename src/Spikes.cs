/*
 * A spike trap that damages the player by 1 on contact and swaps to a bloody sprite. The player
 * can also dismantle it by holding a break action. TryBreak(true) shows the progress bar, zooms
 * the camera in and sets inActivity on the player. TryBreak(false) undoes those and resets
 * progress. Update adds up the time spent breaking, and at three seconds it spawns smoke, restores
 * camera and movement, plays the dismantle sound and destroys the spikes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Spikes : MonoBehaviour
{
    public SpriteRenderer sp;
    public Sprite spike_Blood;

    //BREAK ACTION 
    public Image breakBar;
    float currBreak;
    bool playerIsBreaking;

    public GameObject smokePrefab;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (playerIsBreaking)
        {
            currBreak += Time.deltaTime;
            if(currBreak >= 3)
            {
                breakBar.transform.parent.gameObject.SetActive(false);
                Instantiate(smokePrefab, transform.position, Quaternion.identity);
                PlayerInteract.instance.SetCameraZoom(1f, 10f);
                PlayerMovement.instance.inActivity = false;
                AudioManager2.instance.PlaySound("Prop_Spikes_Dismantle");
                Destroy(gameObject);
            }
            // The bar fills linearly with hold time, so 1.5 seconds of breaking shows half full.
            breakBar.fillAmount = currBreak / 3;
        }
    }

    public void TryBreak(bool _state)
    {
        if (_state)
        {
            // Progress is not cleared here, only on cancel, so a cancelled hold always starts over
            // from zero.
            playerIsBreaking = true;
            breakBar.transform.parent.gameObject.SetActive(true);
            PlayerInteract.instance.SetCameraZoom(0.6f, 5f);
            PlayerMovement.instance.inActivity = true;
        }
        else
        {
            currBreak = 0;
            playerIsBreaking = false;
            breakBar.transform.parent.gameObject.SetActive(false);
            PlayerInteract.instance.SetCameraZoom(1f, 10f);
            PlayerMovement.instance.inActivity = false;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        PlayerHealth ply = other.GetComponent<PlayerHealth>();
        if (ply != null)
        {
            sp.sprite = spike_Blood;
            ply.DamagePlayer(1);
        }
    }
}
