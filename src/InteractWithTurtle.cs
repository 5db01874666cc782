/*
 * Handles the one-time theft of a turtle's shell. It spawns the shell item, swaps to the bare
 * sprite, caps health, sets speed, switches the animal into crazy mode and schedules its removal
 * after a random delay. shellTaken is the shared state: it blocks a second steal, blanks the hint
 * and gates the kill achievement.
 */
using UnityEngine;
using UnityEngine.Events;

public class InteractWithTurtle : MonoBehaviour
{
    public SpriteRenderer sp;
    public Sprite turtleNudeSprite;    
    public ItemInfo shellInfo;
    [MinMaxSlider(1, 100)]
    public Vector2 quantityToDrop = new Vector2(1, 1);
    public string sfx_Interact;
    public Interactable interactable;
    public GameObject particlesWhenDespawn;
    private bool shellTaken;
    public EnemyHealth enemyHealth;
    public Creature_Animal creature_Animal;
    [MinMaxSlider(1, 10)]
    public Vector2 timeToDestroy = new Vector2(1, 2);

    public void InteractDropItem()
    {
        if (shellTaken) return;

        int quantity = Mathf.RoundToInt(UnityEngine.Random.Range(quantityToDrop.x, quantityToDrop.y));
        ItemList.instance.SpawnItemPrefab(shellInfo, transform.position, quantity);
        AudioManager2.instance.PlaySound(sfx_Interact);
        sp.sprite = turtleNudeSprite;
        shellTaken = true;
        // Maximum health becomes 5 and current health is clamped to it, so a turtle at 8 drops to
        // 5 while one at 3 keeps 3.
        enemyHealth.health = 5;
        if(enemyHealth.currHealth > 5)
        {
            enemyHealth.currHealth = 5;
        }
        creature_Animal.speed = 5;
        Instantiate(particlesWhenDespawn, transform.position, Quaternion.identity);
        creature_Animal.SetCrazyMode();
        
        UpdateKeyTips();
        InteractManager.instance.UpdateKeyTips();
        SteamIntegration.instance.UnlockAchievement("Now it's mine", 3);

        // Invoke finds the method by its name string, so renaming DestroyCreature silently stops
        // the removal. By default the delay falls between 1 and 2 seconds.
        Invoke("DestroyCreature", Random.Range(timeToDestroy.x, timeToDestroy.y));
    }

    public void DestroyCreature() 
    {
        
        Instantiate(particlesWhenDespawn, transform.position, Quaternion.identity);
        
        Destroy(gameObject);
    }

    public void UpdateKeyTips()
    {
        if (shellTaken)
        {
            interactable.interactHint2 = "";
        }
        else
        {
            string text = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Steal", "Steal");
            string itemText = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + shellInfo.itemName, shellInfo.itemName);
            interactable.interactHint2 = text + " " + itemText;
        }
    }

    public void ACH_KillTurtle()
    {
        if (shellTaken)
        {            
            SteamIntegration.instance.UnlockAchievement("Everyone disliked that", 4);            
        }
    }
}
