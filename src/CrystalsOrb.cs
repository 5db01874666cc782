/*
 * Orb that destroys itself as soon as an object carrying a PlayerGarden component enters its
 * trigger.
 */
using UnityEngine;

public class CrystalsOrb : MonoBehaviour
{


    private void Start()
    {
     
    }

    private void OnTriggerEnter(Collider other)
    {
        PlayerGarden PGscript = other.GetComponent<PlayerGarden>();

        if (PGscript != null)
        {
           


            Destroy(this.gameObject);


        }
    }
}
