/*
 * Fishing bait that splashes into water, waits a random time and then starts the fishing minigame.
 * Start rolls the wait; Update holds the bait at y -0.53 in water. Once the wait has passed while
 * canCatchFish and isInWater are both set, Update clears canCatchFish and hands over to
 * PlayerFishingManager. FishAI reads isInWater, canCatchFish and anim, and ScareNearFish scatters
 * nearby fish.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FishingRodBait : MonoBehaviour
{
    public Transform ropeHeadTrans;
    public Rigidbody rb;
    public GameObject waterParticles;
    public ParticleSystem fishCatchBait;
    public ParticleSystem waterSplash;

    public Animator anim;

    public Image fillBar;

    public SpriteRenderer sp;

    public bool isInWater;

    public bool canCatchFish;

    public AudioSource SFX_WaterSplash;
    private void Start()
    {
        maxTimeToCatchFish = Random.Range(5f, 10f);
        // Each level of upgrade 19 cuts 20 percent. Example: a roll of 8 at level 2 becomes 8 -
        // 1.6*2 = 4.8. At level 5 or more the wait is zero or below.
        maxTimeToCatchFish -= (maxTimeToCatchFish * 0.2f) * UpgradesData.instance.GetUpgrade_Int(19);
    }


    [HideInInspector] public FishAI fishAI;
    float timeToCatchFish;
    [HideInInspector] public float maxTimeToCatchFish;

    private void Update()
    {
        if (transform.position.y < -0.53f && isInWater)
        {
            transform.position = new Vector3(transform.position.x, -0.53f, transform.position.z);

            if(!waterSplash.isPlaying)
            {
                waterSplash.Play();
            }

        }



        // The timer runs from Start whether or not the bait is in water, so time in the air counts
        // toward the wait.
        timeToCatchFish += Time.deltaTime;

        if(timeToCatchFish >= maxTimeToCatchFish && canCatchFish && isInWater)
        {
            canCatchFish = false;
            anim.Play("FisherRod_Bait_Idle");
            PlayerFishingManager.instance.StartFishingMinigame();
        }
    }

    public void ToggleChatchingFish_On()
    {
        // Checking whether the particles are playing keeps repeated calls from restarting the loop
        // animation and the sound.
        if (!fishCatchBait.isPlaying)
        {
            anim.Play("FisherRod_Bait_BounceLoop");
            fishCatchBait.Play();
            SFX_WaterSplash.Play();
        }
    }


    public void ToggleChatchingFish_Off()
    {
        if (fishCatchBait.isPlaying)
        {
            anim.Play("FisherRod_Bait_Idle");
            fishCatchBait.Stop();
            SFX_WaterSplash.Stop();
        }
    }


    public void ScareNearFish()
    {
        Collider[] cols = Physics.OverlapSphere(transform.position, 1.500f, LayerMask.GetMask("Fish"));

        foreach (var col in cols)
        {
            FishAI fishAI = col.GetComponent<FishAI>();
            // fishAI here is the hooked fish, which is left alone. Every other fish within 1.5
            // units on the Fish layer is sent SwimAway.
            if (fishAI != this.fishAI)
            {
                fishAI.SwimAway(transform.position);
            }
        }
    }


    private void OnTriggerEnter(Collider other)
    {
        // Layer 4 is water: the body freezes and isInWater is set, which FishAI requires before it
        // takes the bait as a target. Layer 6 only freezes the body.
        if (other.gameObject.layer == 4)
        {
            rb.isKinematic = true;
            Instantiate(waterParticles, transform.position, waterParticles.transform.rotation);
            AudioManager2.instance.PlaySound_Local("Tool_FishingRod_Bait_Water", gameObject.transform.position, 1, 5);
            anim.Play("FisherRod_Bait_Bounce");
            isInWater = true;
            if (!waterSplash.isPlaying)
            {
                waterSplash.Play();
            }
        }

        if (other.gameObject.layer == 6)
        {
            rb.isKinematic = true;
        }
    }


}
