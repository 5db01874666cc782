/*
 * Switches the world between zones so that only one zone parent stays active. Awake caches the
 * first-person controller, which must exist in the scene. SetupZone shows the starting zone.
 * SetZone disables player control and shows the new zone at once. It hides the old zone's parts
 * and re-enables the new zone's enabled parts. A coroutine then hides the rest and restores
 * control after 1.5 seconds.
 */
using TelviVel.FirstPersonController;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZoneManager : MonoBehaviour
{
    public static ZoneManager instance;

    [System.Serializable]
    public class Zone
    {
        public GameObject zoneParent;
        public PartManager[] zoneParts;
    }
    public Zone[] zones;

    public int currentZone;

    FirstPersonController firstPersonController;
    CharacterController characterController;

    private void Awake()
    {
        instance = this;
        firstPersonController = FindObjectOfType<FirstPersonController>();
        characterController = firstPersonController.GetComponent<CharacterController>();
    }

    // Start is called before the first frame update
    void Start()
    {
        SetupZone();
    }

    public void SetupZone()
    {
        for (int i = 0; i < zones.Length; i++)
        {
            zones[i].zoneParent.SetActive(false);
        }
        // Shows only currentZone, then sets the teleport position for it.
        zones[currentZone].zoneParent.SetActive(true);
        UpdateTpPos();
    }

    public void SetZone(int _zoneIndex)
    {
        firstPersonController.enabled = false;
        characterController.enabled = false;

        for (int i = 0; i < zones.Length; i++)
        {
            if(i != currentZone)
            {
                zones[i].zoneParent.SetActive(false);
            }
        }
        // The coroutine reads currentZone after its wait, when it already holds the new index, so
        // the old zone is hidden then rather than now.
        StartCoroutine("DisableZone");
        zones[_zoneIndex].zoneParent.SetActive(true);

        // If the target index equals the current one, its parts are hidden and then re-enabled by
        // the next loop.
        for (int i = 0; i < zones[currentZone].zoneParts.Length; i++)
        {
            zones[currentZone].zoneParts[i].HidePart();
        }

        for (int i = 0; i < zones[_zoneIndex].zoneParts.Length; i++)
        {
            if(zones[_zoneIndex].zoneParts[i].partEnabled)
            {
                zones[_zoneIndex].zoneParts[i].EnablePart_FromChangePath();
            }
        }
        // currentZone must change after both part loops, since the first loop uses the old index.
        currentZone = _zoneIndex;

        PlayerGarden.instance.PlaceTP(false);
    }

    IEnumerator DisableZone()
    {
        yield return new WaitForSeconds(1.5f);
        for (int i = 0; i < zones.Length; i++)
        {
            if (i != currentZone)
            {
                zones[i].zoneParent.SetActive(false);
            }
        }
        characterController.enabled = true;
        firstPersonController.enabled = true;
        firstPersonController.standingPlatform = null;
        AudioManager2.instance.PlaySound("FinishTP");
    }

    void UpdateTpPos()
    {
        // Only zones 0 and 1 have a teleport position; any other zone leaves tpPos as it was.
        if(currentZone == 0)
        {
            PlayerGarden.instance.tpPos = new Vector3(0, 0, 0);
        }else if(currentZone == 1)
        {
            PlayerGarden.instance.tpPos = new Vector3(9f, 9.5f, -28.5f);
        }
    }
}
