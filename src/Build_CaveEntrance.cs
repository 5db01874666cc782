using UnityEngine;
using UnityEngine.AI;

// Token: 0x0200023D RID: 573
public class Build_CaveEntrance : MonoBehaviour
{
    // Token: 0x0600172F RID: 5935 RVA: 0x0009E9B8 File Offset: 0x0009CBB8
    public void EnterCave()
    {
        // Travel needs no open menu (inMenu of -1) and a player not already teleporting or moving;
        // otherwise a cancel sound plays.
        if (PlayerGarden.instance.inMenu == -1 && !PlayerGarden.instance.IsPlayerTeleportingOrMoving())
        {
            CaveManager.instance.TravelToMine();
            return;
        }
        AudioManager2.instance.PlaySound("Cancel");
    }
}
