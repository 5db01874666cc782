/*
 * State machine for one fish: it fades in (Spawn), alternates between waiting and swimming to
 * random water points (Idle, Walk), homes in on a bait it has found (WalkTowardsBait), stays on
 * the bait once hooked (Caught), then fades out and is destroyed (Dying). Start rolls a tier, with
 * one fish in ten big, and rolls per-fish stats from the Inspector ranges. While idling or
 * walking, CheckNearBait picks a bait, and CheckDestroyTimer ends the fish when its lifetime runs
 * out. FishingRodBait calls SwimAway to scare fish near it.
 */
using NaughtyAttributes;
using SmallHedge.SoundManager;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class FishAI : MonoBehaviour
{

    public enum State
    {
        Spawn,Idle,Walk,WalkTowardsBait,Caught,Dying
    }
    public State state;


    public float _speed;
    [MinMaxSlider(60f, 140f)]
    public Vector2 speed = new Vector2(80, 120);
    public float rotSpeed = 3;
    public int knockbackForce =20;
    public LayerMask waterMask;
    public LayerMask baitMask;
    public float rangeToMove = 5f;
    float _rangeToSeeBait;
    [MinMaxSlider(1f, 10f)]
    public Vector2 rangeToSeeBait = new Vector2(2f, 5f);

    
    /// <summary>
    /// How long the fish must keep a bait before approaching it. It is rolled again from timeToFind
    /// when the fish gives up.
    /// </summary>
    float timeToFindMax;
    float _timeToFind;
    [MinMaxSlider(1f, 10f)]
    public Vector2 timeToFind = new Vector2(3f,10f);

    public float _scareProb;
    [MinMaxSlider(0f, 1f)]
    public Vector2 scareProb = new Vector2(0f, 1f);


    public float _timeToLeaveWhenCaught;
    [MinMaxSlider(0.5f, 2f)]
    public Vector2 timeToLeaveWhenCaught = new Vector2(0.75f, 1.5f);


    public GameObject particles_tryCatchBait;
    public Transform spriteGroup;

    public Vector3 posToGo;

    public float _timeToIdle;
    [MinMaxSlider(1f, 30f)]
    public Vector2 minMaxWaitToIdle;

    public Vector3 rotOffset;

    public SpriteRenderer sp;
    public Sprite fish_Normal,fish_Big,fish_Special;
    Color colorTarget;

    public bool caught;
    Rigidbody rb;
    public FishingRodBait baitTarget;
    public int fishTier;


    float timeToGoAgain;

    float timeToDestroy;
    /// <summary>
    /// Extra bite chance added after each miss. It is never reset, so it carries over to later
    /// baits.
    /// </summary>
    float probToCatch;
    Color transColor;
    private void Start()
    {
        rb = GetComponent<Rigidbody>();


        transColor = new Color(0, 0, 0, 0);

        // Random.value below 0.9 gives tier 0, so about one fish in ten is the big tier 1.
        if (Random.value < 0.9f)
        {
            fishTier = 0;
            sp.sprite = fish_Normal;
        }
        else
        {
            fishTier = 1;
            sp.sprite = fish_Big;
            sp.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        _timeToIdle = Random.Range(minMaxWaitToIdle.x, minMaxWaitToIdle.y);
        // For tier 1 each value becomes 1.5 or 0.5 times its roll. For example, a speed roll of
        // 100 becomes 50 and an idle wait of 10 becomes 15. Tier 0 leaves the rolls unchanged.
        _timeToIdle += (_timeToIdle * 0.5f*fishTier);
        _rangeToSeeBait = Random.Range(rangeToSeeBait.x, rangeToSeeBait.y);
        _rangeToSeeBait += (_rangeToSeeBait * 0.5f * fishTier);
        _speed = Random.Range(speed.x, speed.y);
        _speed -= (_speed * 0.5f * fishTier);
        // timeToFindMax is the only rolled stat here that tier does not scale.
        timeToFindMax = Random.Range(timeToFind.x, timeToFind.y);
        _scareProb = Random.Range(scareProb.x, scareProb.y);
        _scareProb -= (_scareProb * 0.5f * fishTier);
        _timeToLeaveWhenCaught = Random.Range(timeToLeaveWhenCaught.x, timeToLeaveWhenCaught.y);
        _timeToLeaveWhenCaught -= (_timeToLeaveWhenCaught * 0.5f * fishTier);
        
        // The integer Random.Range excludes its upper bound, so the lifetime is a whole number
        // from 60 to 89 seconds.
        timeToDestroy = Random.Range(60,90);
        // The sprite starts fully transparent, and UpdateState_Spawn fades it toward opaque black.
        sp.color = transColor;
        colorTarget = Color.black;   
    }



    private void Update()
    {
        switch (state)
        {
            default:
                break;
            case State.Spawn:
                UpdateState_Spawn();
                break;
            case State.Idle:
                UpdateState_Idle();
                break;
            case State.Walk:
                UpdateState_Walk();
                break;
            case State.WalkTowardsBait:
                UpdateState_WalkTowardsBait();
                break;
            case State.Caught:
                UpdateState_Caught();
                break;
            case State.Dying:
                UpdateState_Dying();
                break;
        }
    }



    void UpdateState_Idle()
    {
        _timeToIdle -= Time.deltaTime;

        if(_timeToIdle<=0)
        {
            // When the wait ends, a new wait is rolled for the next idle and a new destination is
            // chosen.
            _timeToIdle = Random.Range(minMaxWaitToIdle.x, minMaxWaitToIdle.y);
            _timeToIdle += (_timeToIdle * 0.5f * fishTier);
            posToGo = GetRandomPos();
            state = State.Walk;
        }


        // While idle, the sprite keeps turning toward the last destination, but the rigidbody is
        // not pushed.
        Vector3 dir = (posToGo - transform.position).normalized;
        Quaternion q = Quaternion.LookRotation(dir);
        spriteGroup.rotation = Quaternion.Lerp(spriteGroup.rotation, q, Time.deltaTime * rotSpeed);



        CheckNearBait();
        CheckDestroyTimer();
    }
    void UpdateState_Walk()
    {
        
        // Pinning y at -0.25 keeps the fish at the same depth GetRandomPos gives its targets.
        transform.position = new Vector3(transform.position.x,-0.25f,transform.position.z);

        // 0.25 is a squared distance, so the fish arrives when it is within 0.5 units.
        if ((transform.position - posToGo).sqrMagnitude <= 0.25f)
        {
            state = State.Idle;
        }


        Vector3 dir = (posToGo - transform.position).normalized;

        Quaternion q = Quaternion.LookRotation(dir);
        spriteGroup.rotation = Quaternion.Lerp(spriteGroup.rotation, q, Time.deltaTime * rotSpeed);

        // With _speed 100 at 60 fps, this adds about 1.7 per frame.
        rb.AddForce(dir * _speed * Time.deltaTime);


        CheckNearBait();
        CheckDestroyTimer();
    }


    void CheckDestroyTimer()
    {
        timeToDestroy -= Time.deltaTime;

        if (timeToDestroy <= 0)
        {
            // A transparent colour target is what makes UpdateState_Dying fade the fish out.
            state = State.Dying;
            colorTarget = transColor;
        }
    }
    void CheckNearBait()
    {

        if (baitTarget == null)
        {
            // With no bait, the fish picks one collider on baitMask within _rangeToSeeBait at
            // random. It keeps the collider only if it is a FishingRodBait already in the water,
            // and keeping it resets the lifetime to a new 60 to 89 seconds.
            Collider[] cols = Physics.OverlapSphere(transform.position, _rangeToSeeBait, baitMask);


            if (cols.Length >= 1)
            {
                FishingRodBait newBait = cols[Random.Range(0, cols.Length)].GetComponent<FishingRodBait>();

                if (newBait != null)
                {
                    if (newBait.isInWater)
                    {
                        timeToDestroy = Random.Range(60, 90);
                        baitTarget = newBait;
                    }

                }

            }

        }
        else
        {
            // Once a bait is kept, idle or walk time is counted until it reaches timeToFindMax.
            // _timeToFind is cleared only when the fish gives up on the bait.
            _timeToFind += Time.deltaTime;

            if (_timeToFind >= timeToFindMax)
            {
                state = State.WalkTowardsBait;
            }
        }

    }


    void UpdateState_WalkTowardsBait()
    {
       
        if(caught)
            return;

        transform.position = new Vector3(transform.position.x, -0.25f, transform.position.z);
        // A lost bait, or one whose canCatchFish flag is off, sends the fish back to Idle with a
        // fresh wait. baitTarget is not cleared, so a bait that still exists is chosen again once
        // the wait passes.
        if (baitTarget == null || !baitTarget.canCatchFish)
        {
            state = State.Idle;
            _timeToFind = 0;
            timeToFindMax = Random.Range(timeToFind.x, timeToFind.y);
            return;
        }

        
        Vector3 dir = (baitTarget.transform.position - transform.position).normalized;

        timeToGoAgain -= Time.deltaTime;

        // timeToGoAgain gates both the bite attempt and the forward push. After a miss, the fish
        // gets no push for 2 to 3 seconds.
        if (timeToGoAgain <= 0)
        {
  
            // A bite is tried within 0.45 units, a squared distance of 0.2025.
            if ((transform.position - baitTarget.transform.position).sqrMagnitude <= 0.45f * 0.45f)
            {
                // Each miss adds 0.1 to the chance: 10 percent on the first try, then 20 and 30,
                // reaching 1.0 on the tenth try.
                if (Random.value < 0.1f+probToCatch)
                {
                    caught = true;
                    rb.Sleep();
                    state = State.Caught;
                }
                else
                {

                    probToCatch += 0.1f;

                    timeToGoAgain = Random.Range(2f, 3f);


                   
                    // The knockback pushes the fish away from the bait, and the bait plays its
                    // bounce to show the missed bite.
                    rb.AddForce(-dir * (float)knockbackForce * Time.deltaTime, ForceMode.Impulse);
                    
                    Instantiate(particles_tryCatchBait, transform.position, particles_tryCatchBait.transform.rotation);
                    baitTarget.anim.Play("FisherRod_Bait_Bounce");
                    return;
                }
           
            }

            rb.AddForce(dir * _speed * Time.deltaTime);




        }

        Quaternion q = Quaternion.LookRotation(dir);
        spriteGroup.rotation = Quaternion.Lerp(spriteGroup.rotation, q, Time.deltaTime * rotSpeed);

    }
    void UpdateState_Caught()
    {

        // While caught, the fish keeps pulling toward the bait for _timeToLeaveWhenCaught seconds.
        // It then fades out and has the bait scare other fish nearby.
        Vector3 dir = (baitTarget.transform.position - transform.position).normalized;


        rb.AddForce(dir * _speed * Time.deltaTime);


        _timeToLeaveWhenCaught -= Time.deltaTime;
        if (_timeToLeaveWhenCaught <= 0)
        {
            state = State.Dying;
            colorTarget = transColor;
            baitTarget.ScareNearFish();
        }
    }
    void UpdateState_Spawn()
    {
        // Lerping by deltaTime eases alpha toward 1. At 0.9 the colour snaps to the target and the
        // fish starts idling.
        sp.color = Color.Lerp(sp.color, colorTarget, Time.deltaTime * 1f);

        if (sp.color.a >= 0.9f)
        {
            sp.color = colorTarget;
            state = State.Idle;
        }
    }



    void UpdateState_Dying()
    {
        sp.color = Color.Lerp(sp.color, colorTarget, Time.deltaTime * 1f);

        // The fish is destroyed once its alpha has faded to 0.05 or less.
        if (sp.color.a <= 0.05f)
        {
            Destroy(gameObject);
        }
    }


    Vector3 GetRandomPos()
    {

        Vector3 posFound = transform.position;
        // Makes up to 100 tries, each casting down from 100 units above a random point within
        // rangeToMove on x and z. The first hit on layer 4, Unity's Water layer, is taken at depth
        // -0.25. If no try hits, the current position is returned.
        for (int i = 0; i < 100; i++)
        {
            RaycastHit hit;
            Vector3 newPos = new Vector3(Random.Range(-rangeToMove, rangeToMove), 100, Random.Range(-rangeToMove, rangeToMove));
            if (Physics.Raycast(transform.position + newPos, Vector3.down,out hit, 120, waterMask))
            {
                if (hit.collider.gameObject.layer == 4)
                {
                    posFound = hit.point;
                    posFound.y = -0.25f;
                    break;
                }
            }
        }
        return posFound;

    }



    public void SwimAway(Vector3 _pos)
    {
        // The fish is stopped, then given a horizontal impulse of 1 to 2 directly away from _pos.
        rb.Sleep();
        Vector3 dir = transform.position - _pos;
        dir.y = 0;
        rb.AddForce(dir.normalized * Random.Range(1f, 2f), ForceMode.Impulse);

        if (Random.value < _scareProb)
        {
            state = State.Dying;
            colorTarget = transColor;
        }
        else
        {
            // A fish that does not flee becomes more likely to flee next time: a normal fish's
            // chance rises by 0.3, a big one's by 0.45.
            _scareProb += 0.3f+(0.15f*fishTier);
        }

    }

}
