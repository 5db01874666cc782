using UnityEngine;

public class SoundDynamicWall : MonoBehaviour
{
    public AudioSource sfx_Source;

    public float range = 8f;
    public LayerMask hitLayers;

    private float volume;
    // Start is called before the first frame update
    void Start()
    {
        // The volume set in the editor is kept as the full-volume reference.
        volume = sfx_Source.volume;
    }

    // Update is called once per frame
    void Update()
    {
        // Anything on hitLayers between this source and the player within range halves the volume,
        // e.g. 0.8 drops to 0.4.
        if(Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, out RaycastHit hit, range, hitLayers))
        {
            sfx_Source.volume = volume / 2f;
        }
        else
        {
            sfx_Source.volume = volume;
        }
    }
}
