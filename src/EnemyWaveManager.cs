/*
 * Spawns creatures over time as a singleton set in Awake. While GameManagerGarden's timer runs and
 * currEnemies is below maxEnemies, Update starts a batch from the enemyCount curve each cooldown
 * and adds one elite at irregular intervals. Every spawn picks a prefab by weights from curves
 * over showTime, places it below the arena, parents it, registers it in a list and updates
 * enemyWithMostMaxHP. MinusEnemy undoes the count and list entry, and RemoveAllEnemies clears the
 * arena.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyWaveManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts in the scene can use it from their Start onward.
    /// </summary>
    public static EnemyWaveManager instance;

    [HideInInspector]
    public Transform[] enemiesInArenaArray;
    public Transform enemiesParent;

    [Header("Timer")]
    public int currEnemies;
    public float timeCount;
    private float timeToUpdateEnemyList;

    [Header("Wave Config")]
    public Transform[] spawnpoints;
    public List<Transform> enemiesInArena = new List<Transform>();
    public int maxEnemies = 300;
    public Vector2 spawnArea = new Vector2(10, 8);
    /// <summary>
    /// Evaluated at the raw showTime to give the size of each regular batch.
    /// </summary>
    public AnimationCurve enemyCount;
    /// <summary>
    /// Batch size for DoEnemyWave, also read at the raw showTime and cut down to an integer.
    /// </summary>
    public AnimationCurve enemyWaveCount;
    public float cooldownToSpawn;
    /// <summary>
    /// Starts at 0, so the first batch spawns on the first frame the timer runs.
    /// </summary>
    private float _cooldownToSpawn;
    /// <summary>
    /// Set to 45 in Start, so the first elite comes after 45 seconds of running timer.
    /// </summary>
    private float _cooldownToSpawnElites;

    [Space]
    public List<EnemyHealth> enemiesInWorld = new List<EnemyHealth>();
    public List<EnemyHealth> enemiesInWorldElite = new List<EnemyHealth>();
    [HideInInspector]
    public EnemyHealth enemyWithMostMaxHP;

    [System.Serializable]
    public class Enemy
    {
        /// <summary>
        /// Spawn weight read at showTime divided by 600, so time 300 reads the curve at 0.5.
        /// </summary>
        public AnimationCurve score;
        public GameObject enemyPrefab;
        [HideInInspector]
        public float prob;

        public void Test()
        {

        }
    }

    public Enemy[] enemiesListArray;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        _cooldownToSpawnElites = 45;
    }

    private void Update()
    {
        // Both cooldowns count down only while the game timer runs.
        if(GameManagerGarden.instance.startTimer == true)
        {
            _cooldownToSpawn -= Time.deltaTime;
            _cooldownToSpawnElites -= Time.deltaTime;

            if (currEnemies < maxEnemies)
            {
                //SPAWN ENEMIES COOLDOWN
                if (_cooldownToSpawn <= 0)
                {
                    _cooldownToSpawn = cooldownToSpawn;
                    StartCoroutine(SpawnEnemies(enemyCount.Evaluate(GameManagerGarden.instance.showTime)));
                }

                //SPAWN ELITES COOLDOWN
                if (_cooldownToSpawnElites <= 0)
                {
                    // Integer Random.Range excludes the maximum, so the next elite comes 120 to
                    // 179 seconds later.
                    _cooldownToSpawnElites = Random.Range(120, 180);  //each 2 or 3 minutes

                    currEnemies++;

                    // Each spawn appears at a random x between -4.5 and 4.5 at height -15.
                    Vector3 pos = new Vector3(Random.Range(-4.5f, 4.5f), -15, 0);

                    GameObject gPrefab = PickEnemyGroup().enemyPrefab;
                    GameObject instancedEnemy = Instantiate(gPrefab, pos, gPrefab.transform.rotation);
                    instancedEnemy.transform.SetParent(enemiesParent);

                    EnemyHealth enemyAI = instancedEnemy.GetComponent<EnemyHealth>();
                    enemiesInWorldElite.Add(enemyAI);

                    CheckEnemyWithMaxHP(enemyAI);
                }
            }
        }
    }

    /// <summary>
    /// Spawns one creature every 0.1 seconds until i reaches number; a fractional count rounds up,
    /// so 3.2 spawns 4.
    /// </summary>
    IEnumerator SpawnEnemies(float number)
    {
        int i = 0;
        while(i < number)
        {
            currEnemies++;

            Vector3 pos = new Vector3(Random.Range(-4.5f, 4.5f), -15, 0);

            GameObject gPrefab = PickEnemyGroup().enemyPrefab;
            GameObject instancedEnemy = Instantiate(gPrefab, pos, gPrefab.transform.rotation);
            instancedEnemy.transform.SetParent(enemiesParent);

            EnemyHealth enemyAI = instancedEnemy.GetComponent<EnemyHealth>();
            enemiesInWorld.Add(enemyAI);

            CheckEnemyWithMaxHP(enemyAI);


            yield return new WaitForSeconds(0.1f);
            i++;
        }
    }

    void CheckEnemyWithMaxHP(EnemyHealth enemyBaseAI)
    {
        //check enemy with max HP
        if (enemyWithMostMaxHP == null || enemyBaseAI.health > enemyWithMostMaxHP.health)
        {
            enemyWithMostMaxHP = enemyBaseAI;
        }
    }
    /// <summary>
    /// The caller says whether the creature was elite, which picks the list it is removed from;
    /// currEnemies drops either way.
    /// </summary>
    public void MinusEnemy(bool _isElite, EnemyHealth _enemyAI)
    {
        currEnemies--;

        if (_isElite == true)
            enemiesInWorldElite.Remove(_enemyAI);
        else
            enemiesInWorld.Remove(_enemyAI);
    }

    Vector3 GetRandomPosition()
    {
        Vector3 randPos = Vector3.zero;

        return randPos + PlayerGarden.instance.transform.position;
    }

    /// <summary>
    /// Turns the curve scores at the current time into probabilities that sum to 1.
    /// </summary>
    void Setup()
    {
        float score = 0;
        for (int i = 0; i < enemiesListArray.Length; i++)
        {
            score += enemiesListArray[i].score.Evaluate(GameManagerGarden.instance.showTime / 600);
        }

        for (int i = 0; i < enemiesListArray.Length; i++)
        {
            enemiesListArray[i].prob = enemiesListArray[i].score.Evaluate(GameManagerGarden.instance.showTime/600) / score;
        }
    }
    /// <summary>
    /// Walks the probabilities the same way as the drop picks: weights 1 and 3 with a roll of 0.4
    /// land on the second entry.
    /// </summary>
    public Enemy PickEnemyGroup()
    {
        Setup();

        int index = 0;
        float rndValue = Random.Range(0f, 1f);
        while (rndValue > 0)
        {
            rndValue -= enemiesListArray[index].prob;
            index++;
        }
        index--;

        return enemiesListArray[index];
    }

    public void DoEnemyWave()
    {
        // The cast truncates, so 3.9 spawns 3, all in the same frame.
        int numberofEnemies = (int)enemyWaveCount.Evaluate(GameManagerGarden.instance.showTime);

        for (int i = 0; i < numberofEnemies; i++)
        {
            currEnemies++;

            Vector3 pos = new Vector3(Random.Range(-4.5f, 4.5f), -15, 0);

            GameObject gPrefab = PickEnemyGroup().enemyPrefab;
            GameObject instancedEnemy = Instantiate(gPrefab, pos, gPrefab.transform.rotation);
            instancedEnemy.transform.SetParent(enemiesParent);

            EnemyHealth enemyAI = instancedEnemy.GetComponent<EnemyHealth>();
            enemiesInWorld.Add(enemyAI);

            CheckEnemyWithMaxHP(enemyAI);
        }
    }

    /// <summary>
    /// Destroys every tracked creature and stops any batch the coroutine is still spawning.
    /// </summary>
    public void RemoveAllEnemies()
    {
        for(int i = 0; i < enemiesInWorld.Count; i++)
        {
            Destroy(enemiesInWorld[i].gameObject);
        }

        for (int i = 0; i < enemiesInWorldElite.Count; i++)
        {
            Destroy(enemiesInWorldElite[i].gameObject);
        }
        StopAllCoroutines();
    }
}
