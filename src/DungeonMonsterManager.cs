/*
 * Tracks monster and NPC spawnpoints and the enemies alive in the dungeon, and spawns random enemy
 * prefabs at random monster spawnpoints. DungeonGenerator calls SpawnNpcs and
 * GenerateInitialMonsters after building a level, and ClearMonsters while tearing one down.
 * Spawned enemies are parented under its dungeonGroup, so they are destroyed along with it. During
 * play, Update retunes maxEnemies from the player's sound intensity and tries to add one enemy
 * every 30 seconds while the count is below that cap.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DungeonMonsterManager : MonoBehaviour
{
    public static DungeonMonsterManager instance;   

    /// <summary>
    /// Cap compared with enemiesInDungeon.Count; it is overwritten each InGame frame from
    /// curveMaxEnemies.
    /// </summary>
    public int maxEnemies = 1;

    [Header("MONSTER REFERENCES")]
    public GameObject npc_Clown;
    [HideInInspector] public EnemyAI_Clown enemyAI_Clown;

    [HideInInspector] public List<NpcSpawnpoint> npcSpawnpoints = new List<NpcSpawnpoint>();
    public AnimationCurve curveMaxEnemies;
    [Space]
    [HideInInspector] public List<MonsterSpawnpoint> monsterSpawnpoints = new List<MonsterSpawnpoint>();
    /// <summary>
    /// Enemies have to leave through DeleteEnemyFromList, or they keep counting against maxEnemies.
    /// </summary>
    [HideInInspector] public List<GameObject> enemiesInDungeon = new List<GameObject>();
    public GameObject[] enemyPrefabs;
    public float timer_checkForAnotherEnemy = 30;
    public float timer_forElite = 60 * 6;
    int _maxEnemies;

    private void Awake()
    {
        instance = this;
    }
    private void Start()
    {

    }

    /// <summary>
    /// Spawns a single enemy, and returns without spawning when no monster spawnpoints are
    /// registered.
    /// </summary>
    public void GenerateInitialMonsters()
    {
        if(monsterSpawnpoints.Count == 0){ return; }

        GameObject go = Instantiate(enemyPrefabs[Random.Range(0, enemyPrefabs.Length)], monsterSpawnpoints[Random.Range(0, monsterSpawnpoints.Count)].transform.position, Quaternion.identity);
        go.transform.SetParent(DungeonGenerator.instance.dungeonGroup.transform);
        enemiesInDungeon.Add(go);
    }
    public void GenerateMonster()
    {
        if (monsterSpawnpoints.Count == 0) { return; }

        GameObject go = Instantiate(enemyPrefabs[Random.Range(0, enemyPrefabs.Length)], monsterSpawnpoints[Random.Range(0, monsterSpawnpoints.Count)].transform.position, Quaternion.identity);
        go.transform.SetParent(DungeonGenerator.instance.dungeonGroup.transform);
        enemiesInDungeon.Add(go);
    }

    /// <summary>
    /// Only empties the lists; the enemy objects themselves are destroyed with DungeonGenerator's
    /// dungeonGroup.
    /// </summary>
    public void ClearMonsters()
    {
        npcSpawnpoints.Clear();
        monsterSpawnpoints.Clear();
        enemiesInDungeon.Clear();
    }

    private void Update()
    {
        if(UI_GameState.instance.gameState != UI_GameState.GameState.InGame){ return; }

        timer_checkForAnotherEnemy -= Time.deltaTime;
        if(timer_checkForAnotherEnemy < 0)
        {
            // After each expiry the timer resets to a fixed 30 seconds rather than the inspector
            // value.
            timer_checkForAnotherEnemy = 30;
            if (enemiesInDungeon.Count < maxEnemies) GenerateMonster();
        }

        timer_forElite -= Time.deltaTime;
        if(timer_forElite < 0)
        {
            timer_forElite = 9999999;
        }

        // The curve value is rounded, so 2.6 becomes 3. The sound plays only when the cap rises; a
        // drop lowers it silently and removes no enemies.
        _maxEnemies = Mathf.RoundToInt(curveMaxEnemies.Evaluate(PlayerMental.instance.totalSoundIntensity));

        if(_maxEnemies > maxEnemies){
            maxEnemies = _maxEnemies;
            AudioManager2.instance.PlaySound("Player_IncreaseMaxEnemies");
        }else if (_maxEnemies < maxEnemies)
        {
            maxEnemies = _maxEnemies;
        }

    }

    public void DeleteEnemyFromList(GameObject go)
    {
        enemiesInDungeon.Remove(go);
    }

    public void ToggleWightDustVision(bool _state)
    {
    }

    /// <summary>
    /// Shuffles npcSpawnpoints in place with a Fisher–Yates swap, because tempList is the same list
    /// object.
    /// </summary>
    public void SpawnNpcs()
    {
        List<NpcSpawnpoint> tempList = npcSpawnpoints;
        for (int i = 0; i < tempList.Count; i++)
        {
            NpcSpawnpoint temp = tempList[i];
            int randomIndex = Random.Range(i, tempList.Count);
            tempList[i] = tempList[randomIndex];
            tempList[randomIndex] = temp;
        }
    }
}
