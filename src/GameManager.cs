using UnityEngine;

// Night flow of the house-and-dungeon scene: a night starts in the dungeon and the work day ends
// back at the house.
public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    void Awake()
    {
        instance = this;
    }

    public void InitNextNight()
    {
        DungeonGenerator.instance.currOpenedDoors = 0;
        DungeonGenerator.instance.ShowLevelName();
    }

    public void FinishWorkDay()
    {
        PlayerMovement.instance.inActivity = false;
        UI_GameState.instance.SetGameState(UI_GameState.GameState.Management);
    }
}
