/*
 * Teleports the player to the island's previous biome, and does nothing while either linked
 * monolith is counting in a payment. LoadData takes the generator from propConfig and destroys
 * this object when there is no previous biome.
 */
using UnityEngine;
using QuataVo;
using TMPro;
using UnityEngine.UI;

public class Prop_BiomeTeleporterPrevious : MonoBehaviour
{
    [Header("PROPS MANAGEMENT")]
    public PropConfig propConfig;

    [Header("EXTERNAL SETUP")]
    public Prop_BiomeExpansion biomeExpansion;
    public Prop_BiomeTeleporter biomeTeleporter;

    public GameObject[] modelMeshesFinal;

    [Header("AUTO-POPULATED VARIABLES")]
    [Space]
    public IsleParentGenerator isleParentGenerator;

    private void Start()
    {
        
    }

    #region TELEPORTATION MANAGEMENT
    public void TryTeleport()
    {
        // Reads both monoliths' isAddingPoints flags, so a payment animation is never left
        // part-way by a teleport.
        if (biomeExpansion.isAddingPoints || biomeTeleporter.isAddingPoints) { return; }

        isleParentGenerator.IPG_previousBiome.TeleportToThisBiome();
    }
    #endregion 

    #region SAVE&LOAD
    /// <summary>
    /// Must run before TryTeleport, which uses the generator it sets.
    /// </summary>
    public void LoadData()
    {
        isleParentGenerator = propConfig.IPG;
        CheckIfWeNeedThis();
    }

    public void CheckIfWeNeedThis()
    {
        if (isleParentGenerator.IPG_previousBiome == null) //if there's no previous biome, destroy this gameobject
        {
            Destroy(this.gameObject);
        }
    }
    #endregion

    #region UTILS
    /// <summary>
    /// Sets _OutlineScale to 1.05 when on and 0 when off on each model mesh.
    /// </summary>
    public void ToggleOutline(bool _state)
    {
        if (_state)
        {
            for (int i = 0; i < modelMeshesFinal.Length; i++)
            {
                modelMeshesFinal[i].GetComponent<Renderer>().material.SetFloat("_OutlineScale", 1.05f);
            }
        }
        else
        {
            for (int i = 0; i < modelMeshesFinal.Length; i++)
            {
                modelMeshesFinal[i].GetComponent<Renderer>().material.SetFloat("_OutlineScale", 0);
            }
        }
    }
    #endregion
}
