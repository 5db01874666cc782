/*
 * Registry of timed player states. playerStatesOnList holds 1 at active indices and 0 otherwise,
 * parallel to playerStateInfos. AddState spawns a PlayerState entry only when the index is
 * inactive, so repeat adds are ignored and do not extend the time. The PlayerState calls
 * RemoveState when it expires. Other scripts read the flags through the getters.
 */
using UnityEngine;

public class PlayerStates : MonoBehaviour
{
    public static PlayerStates instance;


    public Transform playerStatesGroup;
    public PlayerState playerStatePrefab;
    public PlayerStateInfo[] playerStateInfos;
    public int[] playerStatesOnList;



    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
    }

    public void AddState(int _index, float _seconds)
    {
        // Checks if already is in list
        if(playerStatesOnList[_index] == 0)
        {
            // The entry is parented under playerStatesGroup, so it appears in that UI group.
            PlayerState playerState = Instantiate(playerStatePrefab, playerStatesGroup);
            playerState.SetupState(_index, playerStateInfos[_index], _seconds);

            playerStatesOnList[_index] = 1;
        }
    }

    public void RemoveState(int _stateIndex)
    {
        playerStatesOnList[_stateIndex] = 0;
    }



    #region GETS BOOLS

    public bool GetState_Bool(int _stateIndex)
    {
        if (playerStatesOnList[_stateIndex] != 1)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Returns 1 when inactive, so callers can multiply or divide by it safely; PlayerMental
    /// divides noise by GetState_Int(0, 4), quartering it only while state 0 is active.
    /// </summary>
    public int GetState_Int(int _stateIndex, int _returnInt)
    {
        if (playerStatesOnList[_stateIndex] != 1)
            return 1;
        else
            return _returnInt;
    }

    #endregion


}
