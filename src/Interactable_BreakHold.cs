/*
 * Breakable object the player holds to smash. While it is held, a timer runs down and a bar fills,
 * and every half second hit particles, a sound and a noise for PlayerMental fire. When time runs
 * out it shakes the camera, spawns break effects and one item chosen by weighted random from
 * itemInfoToSpawn, then destroys itself. Releasing the hold resets progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class Interactable_BreakHold : MonoBehaviour
{
    private float currTimeToBreak;
    public float timeToBreak = 5f;

    public int volumeIntensityBreak = 30;
    public int volumeIntensityHit = 5;

    public string destroySound;
    public string hitSound;

    public GameObject breakParticles;

    public GameObject hitParticles;

    public Image breakBar;

    /// <summary>
    /// Weighted drop entry; prob is worked out again from score each time an item is picked.
    /// </summary>
    [System.Serializable]
    public class Item
    {
        public ItemInfo itemInfo;

        [HideInInspector]
        public float prob;

        public float score = 1f;
    }
    public Item[] itemInfoToSpawn;

    public Vector3 offsetToSpawn;

    private bool playerIsBreaking;

    private float doSoundTimer;

    void Start()
    {
        currTimeToBreak = timeToBreak;
    }

    void Update()
    {
        if (playerIsBreaking)
        {
            currTimeToBreak -= Time.deltaTime;

            if (currTimeToBreak <= 0f)
            {
                // SpawnPrefab destroys this object, which takes effect at frame end, so the rest
                // of this frame still runs.
                SpawnPrefab();
            }

            // The bar fills from 0 to 1 as time runs out: 2 s left of 5 shows 0.6.
            breakBar.fillAmount = 1f - (currTimeToBreak / timeToBreak);

            doSoundTimer -= Time.deltaTime;

            // The timer starts at 0, so the first hit effect fires on the first held frame.
            if (doSoundTimer <= 0)
            {
                doSoundTimer = 0.5f;

                Instantiate(hitParticles, this.transform.position, Quaternion.identity);

                AudioManager2.instance.PlaySound(hitSound);

                PlayerMental.instance.AddSoundIntensity(this.transform.position, volumeIntensityHit);
            }
        }
    }

    public void TryBreak(bool _state)
    {
        playerIsBreaking = _state;

        if (_state)
        {
            breakBar.transform.parent.gameObject.SetActive(true);
        } else
        {
            // Releasing discards progress, so the next hold starts from the full time.
            currTimeToBreak = timeToBreak;
            breakBar.fillAmount = 0f;

            breakBar.transform.parent.gameObject.SetActive(false);
        }
    }

    public void SpawnPrefab()
    {
        CameraShake.instance.Add(0.5f, 0.2f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
        CameraShake.instance.Add(0.5f, 0.2f, 0.2f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);

        Instantiate(breakParticles, this.transform.position, Quaternion.identity);

        AudioManager2.instance.PlaySound(destroySound);

        PlayerMental.instance.AddSoundIntensity(this.transform.position, volumeIntensityBreak);

        print(ItemList.instance);
        print(itemInfoToSpawn);

        ItemList.instance.SpawnItemPrefab(PickItemInfo(), this.transform.position + offsetToSpawn, 1);

        Destroy(this.gameObject);
    }

    void Setup()
    {
        float totalScore = 0f;

        for (int i = 0; i < itemInfoToSpawn.Length; i++)
        {
            totalScore += itemInfoToSpawn[i].score;
        }

        for (int i = 0; i < itemInfoToSpawn.Length; i++)
        {
            // Scores of 1 and 3 give probabilities of 0.25 and 0.75.
            itemInfoToSpawn[i].prob = itemInfoToSpawn[i].score / totalScore;
        }
    }

    private ItemInfo PickItemInfo()
    {
        Setup();

        int j = 0;
        float r = Random.Range(0f, 1f);

        // Subtracts probabilities until r falls to 0 or below, then steps back one: r = 0.6 with
        // 0.25 and 0.75 ends at j = 2 and returns entry 1.
        while (r > 0)
        {
            r -= itemInfoToSpawn[j].prob;

            j++;
        }

        j--;

        return itemInfoToSpawn[j].itemInfo;
    }
}
