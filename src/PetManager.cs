/*
 * Shows the first pet only while note 153 is in the bottle inventory and the final has not been
 * reached; it runs on Start and can be called again to refresh.
 */
using UnityEngine;

public class PetManager : MonoBehaviour
{
    public static PetManager instance;

    public PetAI_Fly firstPet;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        UpdateFirstPetState();
    }

    public void UpdateFirstPetState()
    {
        if(BottlesManager.instance.notesAlreadyInInv.Contains(153) && SaveDataGarden.instance.weReachedTheFinal == false)
        {
            firstPet.gameObject.SetActive(true);
        }
        else
        {
            firstPet.gameObject.SetActive(false);
        }
    }
}
