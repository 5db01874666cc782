/*
 * Hides a monolith once its isle parent has reached the last expansion level and every next-biome
 * part is bought. The live check also spawns unlock particles and shakes the camera, while the
 * load check only sets visibility.
 */
using UnityEngine;

public class Prop_BiomeEspansionManager : MonoBehaviour
{
    public Prop_BiomeExpansion biomeExpansion;
    public Prop_BuyNextBiome biomeNextBuy;
    public GameObject unlockBiomeParticlesPrefab;

    void Start()
    {

    }

    public void CheckMonolithState_FromLoad()
    {
        gameObject.SetActive(!CheckIfDestroyMonolith());
    }

    public bool CheckMonolithState()
    {
        bool value = CheckIfDestroyMonolith();

        if (value)
        {
            gameObject.SetActive(false);
            Instantiate(unlockBiomeParticlesPrefab, transform.position, Quaternion.identity);
            CameraShake.instance.Add(0.3f, 0.2f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
        }
        return value;
    }

    bool CheckIfDestroyMonolith()
    {
        // Example: with 4 isle generators, expansionLevel must be at least 3.
        if (biomeExpansion.isleParentGenerator.expansionLevel >= biomeExpansion.isleParentGenerator.isleGenerators.Count - 1 &&
            biomeNextBuy.AreAllPartsBought())
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
