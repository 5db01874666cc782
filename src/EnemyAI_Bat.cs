/*
 * Moves a flying enemy along A* paths by adding Rigidbody force toward each waypoint, and damages
 * the player when in reach. A random ground tile from DungeonGenerator's rooms is the wander
 * target. UpdatePath requests a fresh path to targetPos every 0.5 seconds, OnPathComplete swaps it
 * in, and FixedUpdate follows it. GoToSoundPos redirects the target to a heard sound, and Update
 * handles attacks on a cooldown separate from movement.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using UnityEngine.Events;

public class EnemyAI_Bat : MonoBehaviour
{
    public Transform target;
    public Vector3 targetPos;
    public float speed = 100f;
    /// <summary>
    /// Distance at which FixedUpdate advances to the next waypoint.
    /// </summary>
    public float nextWaypointDistance = 3f;
    Path path;
    int currentWaypoint = 0;
    bool reachedEndOfPath = false;

    Seeker seeker;
    Rigidbody rb;

    [Header("DAMAGE PLAYER")]
    public int damage = 1;
    public float rangeAttack = 1;
    public float cooldownAttack = 0.5f;

    float _cooldownAttack;
    public LayerMask hitLayers;
    public LayerMask playerLayer;
    Enemy_HearSound hearSound;
    Enemy_Modifiers enemyModifiers;
    void Start()
    {
        hearSound = GetComponent<Enemy_HearSound>();
        enemyModifiers = GetComponent<Enemy_Modifiers>();
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody>();

        targetPos = PickupOneRandomPos();
        // Checked every 10 seconds, but a new random target is picked only once the bat is within
        // 2 units of the current one.
        InvokeRepeating("RandomPos", 0, 10);

        InvokeRepeating("UpdatePath", 0f, 0.5f);
    }

    void RandomPos(){
        
        if(Vector3.Distance(transform.position, targetPos) >= 2){ return; }
        targetPos = PickupOneRandomPos();
    }

    void UpdatePath(){
        // A zero targetPos counts as no target, so no path is requested; a new request also waits
        // until the seeker has finished the previous one.
        if(targetPos == Vector3.zero){ return; }
        if (seeker.IsDone())
        {
            seeker.StartPath(rb.position, targetPos, OnPathComplete);
        }
    }

    void OnPathComplete(Path p)
    {
        // Failed paths are ignored, and the bat keeps following its previous path.
        if (!p.error)
        {
            path = p;
            currentWaypoint = 0;
        }
    }

    void Update()
    {
        _cooldownAttack -= Time.deltaTime;
        // The cooldown counts down every frame and blocks attacks while it is zero or above; it
        // starts at 0, so the first frame can already attack.
        if(_cooldownAttack >= 0){ return; }

        RaycastHit hit;
        // Casts a ray toward the player, limited to rangeAttack and playerLayer; only a hit on
        // layer 9 deals damage and restarts the cooldown.
        if (Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, out hit, rangeAttack, playerLayer))
        {
            if (hit.collider.gameObject.layer == 9)
            {
                _cooldownAttack = cooldownAttack;

                PlayerMental.instance.CantCloseEyes_Force(2);
                hit.collider.GetComponent<PlayerHealth>().DamagePlayer(damage);
            }
        }
    }

    void FixedUpdate()
    {
        if (path == null)
            return;

        if (currentWaypoint >= path.vectorPath.Count)
        {
            reachedEndOfPath = true;
            return;
        }
        else
        {
            reachedEndOfPath = false;
        }

        Vector3 direction = ((Vector3)path.vectorPath[currentWaypoint] - rb.position).normalized;
        // Force is scaled by speed, the salt_Speed modifier and the frame time; inside
        // FixedUpdate, Time.deltaTime returns the fixed step.
        Vector3 force = direction * speed * enemyModifiers.salt_Speed * Time.deltaTime;

        rb.AddForce(force);

        float distance = Vector3.Distance(rb.position, path.vectorPath[currentWaypoint]);

        if (distance < nextWaypointDistance)
        {
            currentWaypoint++;
        }
    }

    /// <summary>
    /// Shuffles DungeonGenerator.roomsSpawned in place and returns a random ground tile from the
    /// first room, so each room is equally likely.
    /// </summary>
    Vector3 PickupOneRandomPos(){
        List<RoomGenerator> temporalRoomList = DungeonGenerator.instance.roomsSpawned;
        for (int i = 0; i < temporalRoomList.Count; i++)
        {
            RoomGenerator temp = temporalRoomList[i];
            int randomIndex = Random.Range(i, temporalRoomList.Count);
            temporalRoomList[i] = temporalRoomList[randomIndex];
            temporalRoomList[randomIndex] = temp;
        }

        Vector3 pos = temporalRoomList[0].groundTilesList[Random.Range(0, temporalRoomList[0].groundTilesList.Count)].transform.position;
        return pos;
    }

    /// <summary>
    /// Takes effect only when there is no target; the next UpdatePath call, within 0.5 seconds,
    /// heads for the sound, and RandomPos will not replace it until the bat is within 2 units.
    /// </summary>
    public void GoToSoundPos()
    {
        if(target == null)
        {
            Debug.DrawRay(targetPos, Vector2.up * 10, Color.red, 15);
            targetPos = hearSound.soundPos;
        }
    }
}
