/*
 * Controls an exit ladder that fits itself to the floor below and lets the player leave the mine.
 * Start casts a ray down against the Solid layer and sizes the sprite, trigger box and light beam
 * to that gap, storing the hit point. ExitMine only goes ahead when the player is out of menus and
 * not moving.
 */
using UnityEngine;
using VLB;

public class MineLadderExit : MonoBehaviour
{
    public GameObject[] modelMeshesFinal;
    public SpriteRenderer ladderSprite;
    public BoxCollider boxCollider;
    public VolumetricLightBeam volumetricLightBeam;

    [HideInInspector] public Vector3 playerToSpawnPos;

    /// <summary>
    /// If nothing on Solid is hit within 100 units, every size keeps its scene value and
    /// playerToSpawnPos stays at zero.
    /// </summary>
    private void Start()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, 100f, LayerMask.GetMask("Solid")))
        {
            // For a 5-unit drop: sprite height is 6, the box is 5 tall and centred at -2.1, and
            // the beam falloff is 3.5. Drops under about 2.86 clamp the falloff to 2, and drops
            // over about 12.86 clamp it to 9.
            ladderSprite.size = new Vector2(1f, hit.distance * 1.2f);
            boxCollider.center = new Vector3(0f, -hit.distance / 2f + 0.4f, 0f);
            boxCollider.size = new Vector3(0.65f, hit.distance, 0.65f);
            volumetricLightBeam.fallOffEnd = Mathf.Clamp(hit.distance * 0.7f, 2f, 9f);
            playerToSpawnPos = hit.point;
        }
    }

    public void ExitMine()
    {
        // MineManager's transitions set inMenu to -1 when they finish. Any other value, or an
        // ongoing move, plays the Cancel sound instead.
        if (PlayerGarden.instance.inMenu == -1 && !PlayerGarden.instance.IsPlayerTeleportingOrMoving())
        {
            CaveManager.instance.ExitTheMine();
        }
        else
        {
            AudioManager2.instance.PlaySound("Cancel");
        }
    }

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
                modelMeshesFinal[i].GetComponent<Renderer>().material.SetFloat("_OutlineScale", 0f);
            }
        }
    }
}
