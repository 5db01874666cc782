/*
 * Stores purchased skills as counts in skillsList, indexed by skill, and applies them to the
 * player and zones. Index 0 goes up by one per purchase and shows the teleport icon. Index 1 is
 * set to 1 or 0 to pick wall slide or wall run.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerCustomization : MonoBehaviour
{
    public static PlayerCustomization instance;

    public int[] skillsList;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {

    }

    /// <summary>
    /// A count of 1 or more means the skill is owned; zero or a negative value means it is not.
    /// </summary>
    public bool HasSkill_Bool(int _index)
    {
        if(skillsList[_index] < 1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void AddSkill(int _index)
    {
        skillsList[_index] ++;
    }

    public void SetSkill(int _index, int _number)
    {
        skillsList[_index] = _number;
    }

    /// <summary>
    /// Re-applies stored skills; when index 1 is zero the controller gets wall run, so wall run is
    /// the default.
    /// </summary>
    public void UpdateActiveSkills()
    {
        //checkpoint orb
        if(HasSkill_Bool(0)) 
        {
            PlayerGarden.instance.tpIconGO.SetActive(true);
        }

        //wallslide/run
        if(HasSkill_Bool(1)) //slide
        {
            PlayerGarden.instance.controller.Setup_WallSlide();
        }
        else //run
        {
            PlayerGarden.instance.controller.Setup_WallRun();
        }

    }

    public void Purchase_CheckpointOrb()
    {
        AddSkill(0);
        PlayerGarden.instance.tpIconGO.SetActive(true); //Tp icon will only activate once Checkpoint Orb is purchased
    }

    public void Purchase_WallSlide()
    {
        SetSkill(1, 1);
        PlayerGarden.instance.controller.Setup_WallSlide();
    }
    public void Purchase_WallRun()
    {
        SetSkill(1, 0);
        PlayerGarden.instance.controller.Setup_WallRun();
    }
    public void Purchase_Zone_1()
    {
        ZoneManager.instance.SetZone(0);
    }
    public void Purchase_Zone_2()
    {
        ZoneManager.instance.SetZone(1);
    }
}
