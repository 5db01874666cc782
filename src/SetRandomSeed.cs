/*
 * Seeds Unity's global random generator in Awake, first drawing a fresh seed when randomizeSeed is
 * set.
 */
using UnityEngine;

public class SetRandomSeed : MonoBehaviour
{
    public int seed;
    public bool randomizeSeed;
    void Awake()
    {
        if (randomizeSeed)
        {
            seed = UnityEngine.Random.Range(0, 999999);
        }
        UnityEngine.Random.InitState(seed);
    }
}
