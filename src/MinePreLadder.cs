/*
 * Marks a spot in a mine room that may reveal the ladder down. SetupInfo must give it the owning
 * MineRoom before TryGenerateLadder runs; AddAvalanche raises the avalanche by 0.005 to 0.007.
 */
using UnityEngine;

public class MinePreLadder : MonoBehaviour
{
    public bool hasLadder;
    MineRoom mineRoom;

    public void SetupInfo(MineRoom _mineRoom)
    {
        this.mineRoom = _mineRoom;
    }
    public void TryGenerateLadder()
    {
        mineRoom.DecreaseRocksRemaining();
        // The room's count is lowered whether or not a ladder spawns. hasLadder short-circuits, so
        // a forced ladder skips the room's chance check.
        if (hasLadder || mineRoom.CheckProbToSpawnLadder())
        {
            mineRoom.SpawnLadderAtPos(transform.position);
        }
    }

    public void AddAvalanche()
    {
        MineManager.instance.AddAvalancheProgress(Random.Range(0.005f, 0.007f));
    }
}
