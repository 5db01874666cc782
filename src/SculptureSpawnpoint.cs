using UnityEngine;

public class SculptureSpawnpoint : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Registers itself with the generator, so DungeonGenerator.instance must exist before
        // Start runs.
        DungeonGenerator.instance.sculptureSpawnpoint.Add(this);
    }
}
