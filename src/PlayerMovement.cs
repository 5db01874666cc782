/*
 * First-person controller on a CharacterController. Unless the inventory is open or inActivity is
 * set, the mouse turns the body's yaw and the camera's pitch, the input axes move the player at
 * walk or run speed, and gravity builds vertical speed. Footsteps play a sound and feed noise to
 * PlayerMental. A stamina pool drains while running and refills when the player stands still or
 * when perk 5 is active. A target transform can steer the facing. DungeonEvolver perks set the
 * stamina refill rate and the maximum.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(CharacterController))]
public class PlayerMovement : MonoBehaviour
{
    public static PlayerMovement instance;

    public float playerWalkingSpeed = 5f;
    public float playerRunningSpeed = 15f;
    public float jumpStrength = 20f;
    public float verticalRotationLimit = 80f;

    [Header("Footsteps")]
    public float baseStepSpeed = 1f;
    public float sprintStepSpeed = 0.5f;
    /// <summary>
    /// Seconds between footsteps: 1 walking and 0.5 running by default.
    /// </summary>
    private float GetCurrentMult
    {
        get
        {
            return isRunning ? sprintStepSpeed : baseStepSpeed;
        }
    }
    /// <summary>
    /// Doubles footstep noise while running, giving 32 instead of 16.
    /// </summary>
    private float GetCurrentAudioMult
    {
        get
        {
            return isRunning ? 2.0f : 1;
        }
    }

    public Transform targetLookAt;

    // STAMINA && SHAKE
    public float maxStamina = 100;
    float currStamina;
    public AudioClip pickupSound;
    public FlashScreen flash;

    bool tired = false;
    public Color staminaColor, staminaRechargeColor;
    public GameObject staminaBarGO;
    public Image staminaBar;

    float forwardMovement;
    float sidewaysMovement;
    float verticalVelocity;
    float verticalRotation;

    [HideInInspector]
    public  CharacterController cc;
    AudioSource source;

    /// <summary>
    /// Saved by SetTargetView before a look target takes over, and restored when the target is
    /// cleared.
    /// </summary>
    public Quaternion originalRot;

    bool isRunning;

    private float footStepTimer = 0;

    /// <summary>
    /// When true, mouse look, movement, gravity and footsteps are skipped, but look-at steering and
    /// stamina still update.
    /// </summary>
    [HideInInspector]
    public bool inActivity;

    private void Awake()
    {
        instance = this;
        cc = GetComponent<CharacterController>();
        source = GetComponent<AudioSource>();
    }

    void Start()
    {
        currStamina = maxStamina;
    }

    void Update()
    {
        // Won't move if in inventory
        if (UI_GameState.instance.gameState == UI_GameState.GameState.Inventory)
            return;

        if (inActivity == false)
        {
            // Camera direction
            float mouseX = Input.GetAxis("Mouse X");
            transform.Rotate(0, mouseX, 0);

            verticalRotation -= Input.GetAxis("Mouse Y");
            // Pitch is kept within plus or minus verticalRotationLimit, 80 degrees by default, and
            // applied to the main camera, not the body.
            verticalRotation = Mathf.Clamp(verticalRotation, -verticalRotationLimit, verticalRotationLimit);
            Camera.main.transform.localRotation = Quaternion.Euler(verticalRotation, 0, 0);


            // Direction
            forwardMovement = Input.GetAxis("Vertical") * playerWalkingSpeed;
            sidewaysMovement = Input.GetAxis("Horizontal") * playerWalkingSpeed;




            // Running needs Shift, stamina above 0 and tired set to false; isRunning is only set
            // true when there is some movement.
            if (Input.GetKey(KeyCode.LeftShift) && currStamina > 0 && tired == false)
            {
                forwardMovement = Input.GetAxis("Vertical") * playerRunningSpeed;
                sidewaysMovement = Input.GetAxis("Horizontal") * playerRunningSpeed;
                if (forwardMovement != 0 || sidewaysMovement != 0)
                    isRunning = true;
            }
            else
                isRunning = false;


            // For crosshair
            if (Input.GetAxis("Vertical") != 0 || Input.GetAxis("Horizontal") != 0)
            {
                // The spread uses Shift alone, without the stamina check; 25 and 10 match
                // RUN_SPREAD and WALK_SPREAD.
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    DynamicCrosshair.spread = 25;
                }
                else
                {
                    DynamicCrosshair.spread = 10;
                }
            }



            // verticalVelocity builds up every frame while airborne and is added to the move as
            // vertical motion.
            if (cc.isGrounded && verticalVelocity < 0)
                verticalVelocity = 0;
            // With gravity at -9.81, one second airborne builds a downward speed of about 9.81,
            // and the reset above clears it on landing.
            verticalVelocity += Physics.gravity.y * Time.deltaTime;

            Vector3 finalMovement = new Vector3(sidewaysMovement, verticalVelocity, forwardMovement);

            // The local move vector, including its vertical part, is rotated into the player's
            // facing and scaled by the frame time.
            cc.Move(transform.rotation * finalMovement * Time.deltaTime);





            // FOOTSTEPS
            if (forwardMovement != 0 || sidewaysMovement != 0)
            {
                // The timer only counts down while moving; when it reaches 0 it plays a step, adds
                // 16 noise (32 running) and restarts at the step interval.
                footStepTimer -= Time.deltaTime;

                if(footStepTimer <= 0)
                {
                    AudioManager2.instance.PlaySound("Player_Foot_Stone");
                    PlayerMental.instance.AddSoundIntensity(transform.position, 16 * GetCurrentAudioMult);
                    footStepTimer = GetCurrentMult;
                }
            }
        }

        if (targetLookAt != null)
        {
            Quaternion finalRot = Quaternion.LookRotation(targetLookAt.transform.position - transform.position);
            // Slerp at 5*deltaTime turns a fixed fraction of the remaining angle each frame, so
            // turning slows near the target.
            transform.rotation = Quaternion.Slerp(transform.rotation, finalRot, 5 * Time.deltaTime);
        }


        // IF PLAYER IS RUNNING
        if (isRunning == true)
        {
            // Draining 10 per second empties the default 100 stamina in 10 seconds.
            currStamina -= Time.deltaTime * 10;
            if (currStamina < 0)
                currStamina = 0;

            staminaBarGO.SetActive(true);
        }
        else if ((forwardMovement == 0 && sidewaysMovement == 0) || DungeonEvolver.instance.GetPerk_Bool(5) == true)
        {

            // The perk 4 bonus is scaled by deltaTime along with the base rate.
            currStamina += Time.deltaTime * (30 + (2.5f * DungeonEvolver.instance.GetPerk_Int(4)));
            // With perk 4 at level 2, refill is 35 per second; tired is cleared and the bar hidden
            // only once stamina passes the maximum, and then it is clamped back.
            if (currStamina > maxStamina)
            {
                tired = false;
                staminaBar.color = staminaColor;
                currStamina = maxStamina;

                staminaBarGO.SetActive(false);
            }


        }


        staminaBar.fillAmount = currStamina / maxStamina;

    }




    public void TpPlayer(Vector3 pos)
    {
        // The controller is disabled around the direct position write so its own stored position
        // does not override the teleport.
        cc.enabled = false;
        transform.position = pos;
        cc.enabled = true;
    }

    private void OnTriggerEnter(Collider other)
    {
    }

    #region VIRTUAL CAM

    /// <summary>
    /// Passing null restores the facing saved when the last target was set; passing a target saves
    /// the current facing first.
    /// </summary>
    public void SetTargetView(Transform _target)
    {
        if (_target == null)
        {
            transform.rotation = originalRot;
        }
        else
        {
            originalRot = transform.rotation;
        }
        targetLookAt = _target;
    }
    #endregion

    #region RUN SPEED CONTROL

    public void ResetNewStamina()
    {
        // Sets the cap to 60 plus 15 per level of perk 3, so level 2 gives 90; current stamina is
        // left unchanged.
        maxStamina = 60 + (15 * DungeonEvolver.instance.GetPerk_Int(3));
    }

    #endregion
}
