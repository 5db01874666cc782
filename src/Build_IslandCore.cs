/*
 * Drives an island core build that can switch its island to passive. SetBiome records which island
 * the core belongs to, registers it with that island's IPG_PassiveIsland component, and lights it
 * up if the island is already passive. TryActivateIsland asks IslandsManager to make the biome
 * passive, then switches the island on, or wobbles and plays a cancel sound when refused.
 * ToggleState swaps textures, emission and rotation between the on and off looks.
 */
using UnityEngine;

public class Build_IslandCore : MonoBehaviour
{
    /// <summary>
    /// -1 means not yet assigned, and SetBiome then takes the current island index. LoadData
    /// overwrites the field with the saved value, so a loaded core keeps its own island.
    /// </summary>
    public int biomeIndex = -1;

    public DoSimpleTween doSimpleTween;

    public GardenItem gardenItem;

    public ParticleSystem glowParticle;
    public Interactable interactable;
    public rotateCube rotatePart;

    public Renderer mesh;
    public Renderer meshRotatePart;
    public Texture textureOn;
    public Texture textureOff;

    public Texture textureRotatePartOn;
    public Texture textureRotatePartOff;

    private void Start() { }

    public void SetBiome()
    {
        if (biomeIndex == -1)
            biomeIndex = IslandsManager.instance.currIsleIndex;
        // Registration is skipped when the island has no IPG_PassiveIsland. DestroyIslandCore
        // removes the core through the same component.
        var component = gardenItem.IPG.GetComponent<IPG_PassiveIsland>();
        if (component != null)
            component.build_IslandCores.Add(this);
        if (IslandsManager.instance.IsPassiveIsland(biomeIndex))
            ToggleState(true);
    }

    public void TryActivateIsland()
    {
        if (!gardenItem.objectPlaced)
            return;
        // Success depends only on IslandsManager's answer for this biome. The achievement unlock
        // is requested on each success.
        if (IslandsManager.instance.SetPassiveIsland(biomeIndex))
        {
            gardenItem.IPG.GetComponent<IPG_PassiveIsland>().SetPassiveIsland_On();
            SteamIntegration.instance.UnlockAchievement("Island awakener", 46);
        }
        else
        {
            doSimpleTween.Tween();
            AudioManager2.instance.PlaySound("Cancel");
        }
    }

    /// <summary>
    /// The two states differ in base texture, emission keyword and particle playback on both
    /// meshes. The rotating part's enabled flag follows the state, and the tween plays only when
    /// turning on.
    /// </summary>
    public void ToggleState(bool _state)
    {
        if (_state)
        {
            if (!glowParticle.isPlaying)
                glowParticle.Play();
            doSimpleTween.Tween();
            // In Unity, reading .material gives the renderer its own material instance, so these
            // changes affect only this core.
            mesh.material.SetTexture("_BaseMap", textureOn);
            mesh.material.EnableKeyword("_EMISSION");
            meshRotatePart.material.SetTexture("_BaseMap", textureRotatePartOn);
            meshRotatePart.material.EnableKeyword("_EMISSION");
        }
        else
        {
            if (glowParticle.isPlaying)
                glowParticle.Stop();
            mesh.material.SetTexture("_BaseMap", textureOff);
            mesh.material.DisableKeyword("_EMISSION");
            meshRotatePart.material.SetTexture("_BaseMap", textureRotatePartOff);
            meshRotatePart.material.DisableKeyword("_EMISSION");
        }

        rotatePart.enabled = _state;
    }

    public void SaveData()
    {
        gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID + "build_IslandCore_biomeIndex",
            biomeIndex);
    }

    public void LoadData()
    {
        biomeIndex = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID +
            "build_IslandCore_biomeIndex");
    }

    public void UpdateKeyTips()
    {
        var translationIfNull = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Set Passive Island", "Set Passive Island");
        interactable.interactHint = translationIfNull;
    }

    public void DestroyIslandCore()
    {
        var component = gardenItem.IPG.GetComponent<IPG_PassiveIsland>();
        if (component != null)
            component.RemoveIslandCoreFromIsland(this);
    }
}
