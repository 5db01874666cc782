/*
 * Moves the player back along the path a projectile flew. While the projectile flies, its position
 * is recorded every intervalToAddPos seconds. DoTeleportMove freezes the projectile and starts
 * teleporting. Each frame the player's CharacterController and FirstPersonController are disabled,
 * and the player is eased toward tpPos, which steps through the recorded points four times faster
 * than they were stored. FinishTp re-enables both controllers and clears the moving-by-spell flag.
 */
using TelviVel.FirstPersonController;
using System.Collections.Generic;
using UnityEngine;

public class ProjectileMod_TeleportMove : MonoBehaviour
{
    public Rigidbody rb;
    public List<Vector3> posList = new List<Vector3>();
    public float intervalToAddPos = 0.25f;
    float _intervalToAddPos;
    bool teleporting;
    CharacterController characterController;
    FirstPersonController controller;

    public Vector3 tpPos;
    public int pointIndex;

    public ProjectileMod_Destroy projectileMod_Destroy;

    void Start()
    {
        characterController = PlayerGarden.instance.characterController;
        controller = PlayerGarden.instance.controller;
    }

    void Update()
    {
        if (teleporting == false)
        {
            _intervalToAddPos -= Time.deltaTime;
            if (_intervalToAddPos < 0)
            {
                _intervalToAddPos = intervalToAddPos;
                posList.Add(transform.position);
            }
        }
        else //teleporting
        {
            characterController.enabled = false;
            controller.enabled = false;

            // If the player's standing collider no longer fits, the move stops early and control
            // is handed back.
            if (controller.IsColliderSpaceFree(controller.defaultColliderHeight))
            {
                // A lerp factor of deltaTime times 10 covers about a sixth of the remaining
                // distance per frame at 60 fps.
                characterController.transform.position = Vector3.Lerp(characterController.transform.position, tpPos, Time.deltaTime * 10f);
            }
            else
            {
                FinishTp();
                Destroy(gameObject);
                return;
            }
            
            _intervalToAddPos -= Time.deltaTime;
            if (_intervalToAddPos < 0)
            {
                _intervalToAddPos = intervalToAddPos / 4f;
                if (pointIndex < posList.Count - 1)
                { 
                    pointIndex++;
                    tpPos = posList[pointIndex];
                }
                // Ends once the player is within 0.4 of the last recorded point; this check runs
                // only on the faster interval ticks.
                if (Vector3.Distance(controller.transform.position, posList[posList.Count - 1]) < 0.4f)
                {
                    FinishTp();
                    Destroy(gameObject);
                    return;
                }
            }
        }
    }


    public void DoTeleportMove()
    {
        // Paths ending at or below height 0, or with fewer than 4 recorded points, are dropped
        // without moving the player.
        if (transform.position.y <= 0)
        {
            PlayerGarden.instance.playerState_IsMovingBySpell = false;
            Destroy(gameObject);
            return;
        }

        if (posList.Count == 0)
        {
            PlayerGarden.instance.playerState_IsMovingBySpell = false;
            Destroy(gameObject);
            return;
        }

        if (posList.Count >= 1 && posList.Count <= 3)
        {
            PlayerGarden.instance.playerState_IsMovingBySpell = false;
            Destroy(gameObject);
            return;
        }

        rb.useGravity = false;
        rb.Sleep();
        teleporting = true;
        tpPos = posList[0];
        controller.SetMomentum(Vector3.zero);
        controller.movement = Vector3.zero;
        AudioManager2.instance.PlaySound("DoTP");
    }

    public void FinishTp()
    {
        if (teleporting)
            AudioManager2.instance.PlaySound("FinishTP");

        characterController.enabled = true;
        controller.enabled = true;
        PlayerGarden.instance.playerState_IsMovingBySpell = false;
    }
}
