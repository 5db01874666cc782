/*
 * Balloon that gains points from shards, moves through sprite phases as each phase fills, and
 * drifts back to its resting position. One second after Start it records where it is, and only
 * then does Update begin steering it back there.
 */
using UnityEngine;

public class Balloon : MonoBehaviour
{
    [System.Serializable]
    public class BalloonPhase
    {
        public Sprite sprite;
        public int phaseMaxPoints = 1;

    }

    public BalloonPhase[] balloonPhases;


    public int points;

    public int currPhase;

    Rigidbody rb;

    public SpriteRenderer sp;

    public GameObject completedParticles;
    public AudioSource sfx_Completed;

    bool canMove;

    public Vector3 orignalPos;

    void Start()
    {
        // Until GetPos runs a second later, canMove stays false and Update does nothing.
        Invoke("GetPos", 1);
        rb = GetComponent<Rigidbody>();

        UpdateSprite();

    }
    void GetPos()
    {

        orignalPos = transform.position;
        canMove = true;
    }
    // Update is called once per frame
    void Update()
    {

        if (!canMove) return;

        if (Vector3.Distance(transform.position, orignalPos) >= 0.5f)
        {

            // Once it is at least 0.5 units from orignalPos it is pushed back each frame; inside
            // that radius it is left alone.
            rb.AddForce((orignalPos - transform.position).normalized * 1000 * Time.deltaTime);
        }
    }

    public void AddCapacityPoint(Vector3 posShard)
    {
        points++;

        // Each point knocks the balloon away from the shard's position.
        rb.AddForce((transform.position - posShard).normalized * 50 * Time.deltaTime,ForceMode.Impulse);

        // Filling a phase resets points and advances; the final phase is kept once reached.
        if (points >= balloonPhases[currPhase].phaseMaxPoints)
        {

            // With phaseMaxPoints 3, the third point lands here; in the last phase points keep
            // resetting, so the sound and particles repeat each time it fills.
            points = 0;
            if (currPhase < balloonPhases.Length - 1) currPhase++;
            sfx_Completed.Play();
            Instantiate(completedParticles, transform.position, Quaternion.identity);

            UpdateSprite();

        }




    }

    public void UseBalloon()
    {

    }

    public void DoSpotSound()
    {

        

    }

    void UpdateSprite()
    {

        // currPhase is used directly as an index, so balloonPhases must have at least one entry.
        sp.sprite = balloonPhases[currPhase].sprite;

    }
}
