// Carries the chosen save slot from the main menu into the game scene.
public static class LoadDataToGame
{
    public static bool loadData;
    public static int saveSlotIndex;
}
