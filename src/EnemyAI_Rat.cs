/*
 * Moves a rat enemy between random floor tiles of the generated dungeon along A* paths, and plays
 * an idle sound when the player is close and in line of sight. Start gives the body a random
 * upward kick, picks a first destination and starts two repeating timers: one checks every 10
 * seconds and swaps in a new destination once the rat is within 2 of the current one, and one
 * requests a new path every half second. FixedUpdate then pushes the rigidbody along the latest
 * path's waypoints.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using UnityEngine.EventSystems;

public class EnemyAI_Rat : MonoBehaviour
{
    public float speed = 100f;
    public float nextWaypointDistance = 3f;
    public Transform target;
    public Vector3 targetPos;
    Path path; int currentWaypoint;
    bool reachedEndOfPath;

    Seeker seeker;
    Rigidbody rb;

    public LayerMask playerLayer;

    public AudioSource sfx_Idle;
    Enemy_Modifiers enemyModifiers;

    void Start()
    {
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody>();
        rb.AddForce(new Vector3(Random.Range(-1, 1f), 1, Random.Range(-1f, 1f)) * 15.5f, ForceMode.Impulse);

        targetPos = PickupOneRandomPos();

        InvokeRepeating("RandomPos", 0f, 10f);
        InvokeRepeating("UpdatePath", 0f, .5f);
    }

    void RandomPos()
    {
        if (Vector3.Distance(transform.position, targetPos) >= 2f)
            return;

        targetPos = PickupOneRandomPos();
    }
    void UpdatePath()
    {
        if (targetPos == Vector3.zero) return;
        // Only one request runs at a time; while one is pending, this tick is skipped and the next
        // half-second tick tries again.
        if (seeker.IsDone()) seeker.StartPath(rb.position, targetPos, OnPathComplete);
    }
    void OnPathComplete(Path p)
    {
        // A failed path leaves the previous path and waypoint index in use.
        if (!p.error) { path = p; currentWaypoint = 0; }
    }

    float _timerToDoIdleSound;
    void Update()
    {
        _timerToDoIdleSound -= Time.deltaTime;

        //SOUND SFX IDLE
        if (Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, out RaycastHit hit, 5f, playerLayer)) //Raycast para ver se esta 'FrenteAFrente' o Player e o Enemy
            if(hit.collider.gameObject.layer == 9)
                if(_timerToDoIdleSound <= 0f)
                {
                    sfx_Idle.Play();
                    // The integer overload of Random.Range excludes the top, so the next idle
                    // sound waits 20 to 59 whole seconds.
                    _timerToDoIdleSound = Random.Range(20, 60);
                }
    }

    void FixedUpdate()
    {
        if (path == null) return; //CASO NÃO TENHA PATH
        // While a target transform is assigned, the rat stops steering along the path.
        if (target != null) return;
        
        if (currentWaypoint >= path.vectorPath.Count)
        {
            reachedEndOfPath = true;
            return;
        }
        else reachedEndOfPath = false;

        Vector3 _dir = (path.vectorPath[currentWaypoint] - rb.position).normalized;
        // Time.deltaTime reads the fixed step here, so with speed 100 and a 0.02 step each tick
        // adds a force of 2 toward the waypoint.
        Vector3 _speed = _dir * speed * Time.deltaTime;
        rb.AddForce(_speed);

        float distance = Vector3.Distance(rb.position, path.vectorPath[currentWaypoint]);
        if (distance < nextWaypointDistance) currentWaypoint++; //UPDATE WAYPOINT/POINTTARGET
    }

    Vector3 PickupOneRandomPos()
    {
        List<RoomGenerator> _spawnedRooms = DungeonGenerator.instance.roomsSpawned;

        // Shuffles the dungeon generator's own room list in place, since the local holds the same
        // list reference, then takes a random ground tile of the room that lands first; at least
        // one room is needed, and that room must have a ground tile.
        for (int i = 0; i < _spawnedRooms.Count; i++)
        {
            RoomGenerator obj1 = _spawnedRooms[i];
            int rnd = Random.Range(i, _spawnedRooms.Count);
            _spawnedRooms[i] = _spawnedRooms[rnd];
            _spawnedRooms[rnd] = obj1;
        }

        return _spawnedRooms[0].groundTilesList[Random.Range(0, _spawnedRooms[0].groundTilesList.Count)].transform.position;
    }
}
