/*
 * A first-person character motor built on Unity's CharacterController, extended with dashing,
 * gliding, charged jumps, water detection and jump pads. Update reads input and then calls
 * Simulate. Each step, Simulate refreshes the ground state, picks the next ControllerState, runs
 * the feature handlers (climb, grappling, wall run, leaning, ground speed, jump, gravity,
 * momentum) and moves the controller once. The handlers share the movement and momentum vectors
 * and the collider height. movement carries input-driven and vertical velocity, momentum carries
 * decaying horizontal velocity, and ApplyMovement combines them per state. LateUpdate then draws
 * the grappling line and applies edge-fall and moving-platform offsets after that move.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

namespace TelviVel.FirstPersonController
{
    public class FirstPersonController : MonoBehaviour
    {
        #region Public Variables

        #region Movement Control Variables
        [Header("References")]
        [Space(5)]
        public CharacterInput characterInput;
        public CameraInput cameraInput;

        /// <summary>
        /// Receives camera rotation, root tilt, head offset, FOV changes and climb pitch offsets.
        /// It also supplies the camera whose viewport centre aims the grappling ray.
        /// </summary>
        public CameraController cameraController;
        public CharacterController characterController;

        /// <summary>
        /// Its right and forward axes, flattened onto the character's up axis, turn the input axes
        /// into a world direction. They also steer sideways control while sliding or grappling.
        /// </summary>
        public Transform cameraTransform;

        /// <summary>
        /// True only when the short downward ray and CharacterController.isGrounded agree.
        /// CheckForGround sets it once per Simulate, before the state is chosen.
        /// </summary>
        private bool isGrounded;
        private bool isSliding;

        /// <summary>
        /// Raw movement axes, copied from characterInput only while the menu state allows play. In
        /// any other menu state they keep their last values.
        /// </summary>
        [HideInInspector] public float horizontal;
        [HideInInspector] public float vertical;

        /// <summary>
        /// The held, released and pressed-this-frame jump flags are refreshed together with the
        /// movement axes, so they also freeze outside play.
        /// </summary>
        private bool isJumpButtonBeingPressed;
        private bool isJumpButtonReleased;
        private bool isJumpButtonDown;

        private bool isRunButtonDoublePressedDown;
        private bool isRunning;

        private bool previousIsSliding;

        /// <summary>
        /// The ground flag from the previous Simulate. HandleJump compares it with isGrounded to
        /// find landing and take-off frames.
        /// </summary>
        private bool previousIsGrounded;

        /// <summary>
        /// While true, an InAir character that touches ground skips the stand, crouch and prone
        /// transitions in DetermineControllerState.
        /// </summary>
        private bool wishToSlide;

        /// <summary>
        /// TryToJump sets this flag, and JumpLogic clears it on any frame where no jump is started.
        /// While it is set, AddGravity and ApplyMovement stop pinning the character to the ground.
        /// </summary>
        private bool isTryingToJump;

        private bool isProneButtonBeingPressed;
        private bool isProneButtonPressedDown;

        [Space(5)]
        [Header("Misc")]
        [Space(5)]
        [Tooltip("Layer mask for detecting obstacle above the character")]
        public LayerMask ceilingDetectionLayerMask;
        #endregion

        #region Movement Settings
        [Space(5)]
        [Header("Settings")]
        [Space(5)]
        public HorizontalSpeedSettings horizontalSpeedSettings;
        [Serializable]
        public class HorizontalSpeedSettings
        {
            /// <summary>
            /// Default walking speed
            /// </summary>
            [Tooltip("Default walking speed")]
            public float defaultSpeed = 5f;
            /// <summary>
            /// Chosen whenever vertical input is negative in Standing or TacticalSprint, before any
            /// run or sprint speed is considered.
            /// </summary>
            public float backwardsSpeed = 4.5f;

            /// <summary>
            /// HandleMomentum decelerates at 1 / max(0.01, movementDeceleration) units per second.
            /// So 0.033 gives about 30 per second, and any value at or below 0.01, including 0,
            /// gives 100.
            /// </summary>
            [Header("Advanced")]
            /// <summary>
            /// Speed deceleration amount when the character stops. A value 0 means no deceleration
            /// </summary>
            [Tooltip("Speed deceleration amount when the character stops. A value 0 means no deceleration")]
            public float movementDeceleration = 0.033f;

            /// <summary>
            /// Caps both the momentum vector and the horizontal part of the final move. Vertical
            /// speed has its own cap in jumpSettings.
            /// </summary>
            public float horizontalMaxSpeed = 30f;

            /// <summary>
            /// Update overwrites this value on entering or leaving water. It multiplies Standing,
            /// InAir and WallRun speeds, but not crouch or prone speed.
            /// </summary>
            public float speedMod_Water = 1f;
        }

        [Space(15)]
        public JumpSettings jumpSettings;
        [Serializable]
        public class JumpSettings
        {
            /// <summary>
            /// Set the jump as adaptive. The more the player will press the jump button the higher the character will go
            /// </summary>
            [Tooltip("Set the jump as adaptive. The more the player will press the jump button the higher the character will go")]
            public bool adaptiveJump = false;

            [Header("Advanced")]
            /// <summary>
            /// Maximum jump button press duration for the adaptive jump
            /// </summary>
            [Tooltip("Maximum jump button press duration for the adaptive jump")]
            public float adaptiveJumpDuration = 0f;

            /// <summary>
            /// Only decides whether OnJumpsCountIncrease is raised. The number of jumps JumpLogic
            /// actually allows is 1 plus an upgrade level plus a status effect value.
            /// </summary>
            public int jumpsCount = 1;

            /// <summary>
            /// Force applied when the jump action succeeds
            /// </summary>
            public float jumpForce = 10f;

            /// <summary>
            /// This is the time the character has for beginning a jump when not grounded
            /// </summary>
            [Tooltip("This is the time the character has for beginning a jump when not grounded")]
            public float coyoteTime = 0.15f;

            /// <summary>
            /// Scales InAir input speed. With defaultSpeed 5 and airControl 0.5, the character
            /// steers at 2.5 units per second before the water and speed multipliers.
            /// </summary>
            [Range(0f, 1f)]
            public float airControl = 0.5f;

            /// <summary>
            /// When this value is higher than 0 the character will lose momentum while in the air
            /// </summary>
            [Tooltip("When this value is higher than 0 the character will lose momentum while in the air")]
            public float airMomentumFriction = 2f;

            /// <summary>
            /// Caps movement.y after jumping and again on the final move. It limits upward speed
            /// only; falling speed is not bounded by it.
            /// </summary>
            public float verticalMaxSpeed = 50f;

            /// <summary>
            /// The height the collider snaps to on a jump, a wand jump or the start of a climb.
            /// CheckClimb also derives its probe radius from half of this value.
            /// </summary>
            public float inAirColliderHeight = 1f;
        }
        #endregion

        /// <summary>
        /// Toggled only by the water ray in Update. While true, moving drains stamina and spawns
        /// ripple particles every 0.2 seconds, and each jump press costs 2 stamina.
        /// </summary>
        public bool inWater;
        public GameObject particles_WaterSplashMinor, particles_WaterWalking;
        /// <summary>
        /// Countdown in seconds between walking-in-water particle spawns. It is reset to 0.2 after
        /// each spawn.
        /// </summary>
        float timeToMakeWaterWalking;

        #region Run Variables
        public RunSettings runSettings;
        [Serializable]
        public class RunSettings
        {
            /// <summary>
            /// Used only in Standing, and only while both isRunning and enableRun are true.
            /// </summary>
            public float runSpeed = 8f;

            /// <summary>
            /// While strafing (absolute horizontal input above 0.05), run or sprint speed is kept
            /// only if this is set and vertical input is forward. Otherwise defaultSpeed applies.
            /// </summary>
            public bool canRunWhileStrafing = true;

        }
        #endregion

        #region Tactical Sprint Variables
        public TacticalSprintSettings tacticalSprintSettings;
        [Serializable]
        public class TacticalSprintSettings
        {
            public float speed = 18f;

            /// <summary>
            /// IsTacticalSprintDurationOver compares this value with the timer that
            /// HandleTacticalSprint advances while in TacticalSprint.
            /// </summary>
            public float duration = 1.5f;
        }
        #endregion

        #region Prone Variables
        public ProneSettings proneSettings;
        [Serializable]
        public class ProneSettings
        {
            /// <summary>
            /// Also caps the horizontal part of the final move while Proned, so carried momentum
            /// cannot push a prone character faster than this.
            /// </summary>
            public float speed = 1.5f;

            /// <summary>
            /// The target height and lerp rate used when landing or ending a climb leaves room
            /// neither to stand nor to crouch, and only if enableProne is set.
            /// </summary>
            public float colliderHeight = 0.9f;

            public float colliderMorphSpeed = 10f;
        }
        #endregion

        #region Crouch Variables
        public CrouchSettings crouchSettings;
        [Serializable]
        public class CrouchSettings
        {
            public float speed = 1.5f;

            /// <summary>
            /// Tried after the standing height fails the free-space check on landing or at the end
            /// of a climb, and only when enableCrouch is set.
            /// </summary>
            public float colliderHeight = 1.2f;

            public float colliderMorphSpeed = 10f;
        }
        #endregion

        #region Climb Variables
        public ClimbSettings climbSettings;
        [Serializable]
        public class ClimbSettings
        {
            /// <summary>
            /// animationSpeedCurve is evaluated at the normalised climb timer from 0 to 1, and its
            /// result is clamped to at most 1 in the position lerp.
            /// </summary>
            [Header("Advanced")]
            /// <summary>
            /// The value of this curve will be multiplied to the lerp time of the climb animation. A linear curve will result in the character moving from begin point to end point at the same speed
            /// </summary>
            [Tooltip("The value of this curve will be multiplied to the lerp time of the climb animation. A linear curve will result in the character moving from begin point to end point at the same speed")]
            public AnimationCurve animationSpeedCurve;
            
            /// <summary>
            /// Every climb probe uses this mask, including the checks for space above the ledge.
            /// Geometry outside it neither starts a climb nor blocks one.
            /// </summary>
            public LayerMask climbableObjectLayerMask;

            /// <summary>
            /// This curve represents the speed of the camera pitch during the climb animation. The value of this curve will be multiplied to cameraInclinationSpeed
            /// </summary>
            [Tooltip("This curve represents the speed of the camera pitch during the climb animation. The value of this curve will be multiplied to cameraInclinationSpeed")]
            public AnimationCurve cameraInclinationIntensityCurve;

            /// <summary>
            /// Maximum climb time duration in seconds
            /// </summary>
            [Tooltip("Maximum climb time duration in seconds")]
            public float maxDuration = 2f;

            /// <summary>
            /// The climb time duration is dynamic. The maximum time duration will occur when the character is this distance away from the climb end position
            /// </summary>
            [Tooltip("The climb time duration is dynamic. The maximum time duration will occur when the character is this distance away from the climb end position")]
            public float durationMaxDistance = 3f;

            /// <summary>
            /// How high you can climb objects
            /// </summary>
            [Tooltip("How high you can climb objects")]
            public float maxHeight = 2.5f;

            /// <summary>
            /// Maximum distance from a climbable object in order to trigger the climb animation
            /// </summary>
            [Tooltip("Maximum distance from a climbable object in order to trigger the climb animation")]
            public float maxDistanceFromClimbableObject = 0.8f;

            /// <summary>
            /// HandleClimb adds pitch each frame as intensity × curve × (start distance² /
            /// durationMaxDistance²) × dt. With 800, a curve value of 1, a 3-unit climb and dt
            /// 0.02, that is 16 per frame.
            /// </summary>
            public float cameraInclinationIntensity = 800f;
        }
        #endregion

        #region Slide Variables
        public SlideSettings slideSettings;
        [Serializable]
        public class SlideSettings
        {
            /// <summary>
            /// Initial force applied when sliding begins
            /// </summary>
            [Tooltip("Initial force applied when sliding begins")]
            public float initialForce = 20f;

            /// <summary>
            /// The rate, in units per second, at which Sliding momentum is pulled toward zero on
            /// the non-downhill branch of HandleMomentum.
            /// </summary>
            public float groundFriction = 15f;

            public float colliderHeight = 0.9f;

            /// <summary>
            /// slideGravity is added as groundTangent × dt² × slideGravity. At dt 0.02, 400 adds
            /// 0.16 per frame along the slope.
            /// </summary>
            [Header("Advanced")]
            /// <summary>
            /// Gravity-like force applied when sliding
            /// </summary>
            [Tooltip("Gravity-like force applied when sliding")]
            public float slideGravity = 400f;

            /// <summary>
            /// Minimum force the character has to have for sliding (Squared)
            /// </summary>
            [Tooltip("Minimum force the character has to have for sliding (Squared)")]
            public float minimumStopVelocity = 5f;

            /// <summary>
            /// Scales the sideways push while sliding: camera right × horizontal × defaultSpeed ×
            /// horizontalControl × dt.
            /// </summary>
            [Range(0f, 1f)]
            public float horizontalControl = 0.5f;

            /// <summary>
            /// Friction applied when the camera looks in a different direction the character is moving
            /// </summary>
            [Tooltip("Friction applied when the camera looks in a different direction the character is moving")]
            public float cameraRotationFrictionFactor = 0.1f;

            public float colliderMorphSpeed = 10f;
        }
        #endregion

        #region Grappling Hook Variables
        public GrapplingHookSettings grapplingHookSettings;
        [Serializable]
        public class GrapplingHookSettings
        {
            /// <summary>
            /// The centre-of-screen ray attaches, and tints the crosshair, only when it hits this
            /// mask within launchMaxDistance.
            /// </summary>
            public LayerMask hookableObjectLayerMask;

            /// <summary>
            /// Instantiated once, as a child of the line object, the first time a line is launched.
            /// </summary>
            public GameObject hookPrefab;

            /// <summary>
            /// Supplies both the line start and the origin of the launch lerp, so it must be
            /// assigned before the hook is used.
            /// </summary>
            public Transform lineRendererStartPositionTransform;

            public Material lineRendererMaterial;

            /// <summary>
            /// The cooldown starts when the character launches the hook, whether it hits a target or not
            /// </summary>
            [Tooltip("The cooldown starts when the character launches the hook, whether it hits a target or not")]
            public float cooldown = 3f;

            /// <summary>
            /// Speed of the character while grappled
            /// </summary>
            [Tooltip("Speed of the character while grappled")]
            public float speedWhileHooked = 50f;

            /// <summary>
            /// The range of the aim ray. On a miss, the line still travels to a point this far
            /// along the ray and ends with OnEndFailedGrapplingLine.
            /// </summary>
            public float launchMaxDistance = 22f;

            /// <summary>
            /// Launch progress grows by dt × speed × (launchMaxDistance² / start distance²). With
            /// speed 4, range 22 and a target 11 away, the ratio is 4, so progress grows 16 per
            /// second and arrives in about 1/16 s.
            /// </summary>
            public float grapplingLaunchSpeed = 4f;

            /// <summary>
            /// Applied only while a hookable target is in range and the hook is off cooldown.
            /// </summary>
            public Color crosshairColor = Color.white;

            /// <summary>
            /// Sideways push per second while grappling, multiplied by the horizontal axis along
            /// the flattened camera right.
            /// </summary>
            [Header("Advanced")]
            public float horizontalControlStrength = 10f;

            /// <summary>
            /// While grappled, the character will detach if it exceeds this speed
            /// </summary>
            [Tooltip("While grappled, the character will detach if it exceeds this speed")]
            public float detachSpeedLimitCondition = 27f;

            /// <summary>
            /// To extend this angle condition use 'detachTimerCondition'
            /// </summary>
            [Tooltip("To extend this angle condition use 'detachTimerCondition'")]
            [Range(0f, 90f)]
            public float detachAngleCondition = 90f;

            /// <summary>
            /// This timer starts when the angle from the attach position > 'detachAngleCondition'. This can be useful in order to make the character rotate around objects while grappled
            /// </summary>
            [Tooltip("This timer starts when the angle from the attach position > 'detachAngleCondition'. This can be useful in order to make the character rotate around objects while grappled")]
            public float detachTimerCondition = 0.3f;

            /// <summary>
            /// While grappled, the character will detach if it reaches the destination point within this distance
            /// </summary>
            [Tooltip("While grappled, the character will detach if it reaches the destination point within this distance")]
            public float detachMinDistanceCondition = 3.25f;

            /// <summary>
            /// Vertical force applied to the character when the grappling get attached to a target
            /// </summary>
            [Tooltip("Vertical force applied to the character when the grappling get attached to a target")]
            public float initialVerticalForce = 1f;

            /// <summary>
            /// The drawn line and the hook stop this far short of the grapple point, measured back
            /// along the line.
            /// </summary>
            public float hookOffsetFromTarget = 0.5f;

            public float lineRendererWidth = 0.05f;

            /// <summary>
            /// Controls the quality of the grappling line
            /// </summary>
            [Tooltip("Controls the quality of the grappling line")]
            public int lineRendererSegmentCount = 100;

            /// <summary>
            /// Spring strength that pulls the line's wave amplitude back to zero every frame.
            /// </summary>
            public float lineRendererWaveStiffness = 800f;

            /// <summary>
            /// Initial spring velocity given when a line is drawn for the first time after a
            /// launch. Larger values give a bigger first ripple.
            /// </summary>
            public float lineRendererWaveStrength = 10f;

            /// <summary>
            /// The wave offset uses sin(delta × count × π), so this is the number of half waves
            /// along the line. Whole numbers keep both ends at zero offset.
            /// </summary>
            public float lineRendererWaveCount = 3;
        }
        #endregion

        #region Wall Run Variables
        public WallRunSettings wallRunSettings;
        [Serializable]
        public class WallRunSettings
        {
            /// <summary>
            /// walkableObjectLayerMask is the mask for both the sphere casts that attach to a wall
            /// and those that keep the character on it.
            /// </summary>
            [Header("Advanced")]
            public LayerMask walkableObjectLayerMask;

            /// <summary>
            /// In the shown code this is the clamp on the momentum magnitude that a wall jump sets.
            /// </summary>
            public float speedWhileRunning = 12f;

            /// <summary>
            /// A wall jump sets momentum to (away from the wall × horizontalWallJumpForce + up ×
            /// this + current velocity), clamped to speedWhileRunning.
            /// </summary>
            public float verticalWallJumpForce = 2f;

            public float horizontalWallJumpForce = 12.5f;

            /// <summary>
            /// The character will automatically detach from the wall after this amount of time
            /// </summary>
            [Tooltip("The character will automatically detach from the wall after this amount of time")]
            public float autoDetachTimerCondition = 1f;

            /// <summary>
            /// After being auto detached the character will receive this force inverse to the wall direction
            /// </summary>
            [Tooltip("After being auto detached the character will receive this force inverse to the wall direction")]
            public float autoDetachForce = 2f;

            /// <summary>
            /// Once detached from the wall, the character cannot attach again for this amount of time (in seconds)
            /// </summary>
            [Tooltip("Once detached from the wall, the character cannot attach again for this amount of time (in seconds)")]
            public float cooldown = 1.5f;

            /// <summary>
            /// Gravity while attached to the wall
            /// </summary>
            [Tooltip("Gravity while attached to the wall")]
            public float wallRunGravity = 0.5f;

            /// <summary>
            /// Gravity while attached to the wall and moving
            /// </summary>
            [Tooltip("Gravity while attached to the wall and moving")]
            public float wallRunGravityWhileMoving = 0.35f;

            /// <summary>
            /// Min vertical boost force received when attaching to the wall. This vertical force depends on the amount of vertical movement the character had while hitting the wall
            /// </summary>
            [Tooltip("Min vertical boost force received when attaching to the wall. This vertical force depends on the amount of vertical movement the character had while hitting the wall")]
            public float attachVerticalBoostMin = 2.5f;

            /// <summary>
            /// Max vertical boost force received when attaching to the wall. This vertical force depends on the amount of vertical movement the character had while hitting the wall
            /// </summary>
            [Tooltip("Max vertical boost force received when attaching to the wall. This vertical force depends on the amount of vertical movement the character had while hitting the wall")]
            public float attachVerticalBoostMax = 5f;

            /// <summary>
            /// Minimum distance from wall in order to trigger wall run
            /// </summary>
            [Tooltip("Minimum distance from wall in order to trigger wall run")]
            public float attachMinDistanceCondition = 0.35f;

            /// <summary>
            /// The character will detect walls on its side relative to this angle
            /// </summary>
            [Tooltip("The character will detect walls on its side relative to this angle")]
            public float attachSideAngleCondition = 20f;

            /// <summary>
            /// Whether the camera tilt lerp value target changes depending on the angle relative to the character forward direction to the wall. If this variable is NOT checked The camera tilt value target is fixed. Rotation value of 0 if the character is looking at the wall within 20 degrees, cameraTiltAngle if the character is looking away from the wall
            /// </summary>
            [Tooltip("Whether the camera tilt lerp value target changes depending on the angle relative to the character forward direction to the wall. If this variable is NOT checked The camera tilt value target is fixed. Rotation value of 0 if the character is looking at the wall within 20 degrees, cameraTiltAngle if the character is looking away from the wall")]
            public bool dynamicCameraTilt = true;

            /// <summary>
            /// With dynamic tilt, the character reaches this angle when its forward is 90 degrees
            /// from the wall direction. With fixed tilt, it is applied with the sign of that angle.
            /// </summary>
            public float cameraTiltAngle = 15f;

            public float cameraTiltLerpSpeed = 5f;

            public float cameraTiltResetLerpSpeed = 10f;
        }
        #endregion

        #region Leaning Variables
        public LeaningSettings leaningSettings;
        [Serializable]
        public class LeaningSettings
        {
            /// <summary>
            /// A sphere of radius 0.35 at the head, plus the lean offset, must be clear of this
            /// mask. Otherwise the lean resets to zero.
            /// </summary>
            public LayerMask headObstacleLayerMask;

            /// <summary>
            /// Head local position offset when leaning
            /// </summary>
            [Tooltip("Head local position offset when leaning")]
            public Vector3 headOffset = new Vector3(0.4f, 0f, 0f);

            /// <summary>
            /// Applied as positive for a left lean and negative for a right lean.
            /// </summary>
            public float cameraTiltAngle = 20f;

            public float cameraTiltSpeed = 5f;

            [Header("Advanced")]
            public float headOffsetLerpSpeed = 10f;

            public float headOffsetResetLerpSpeed = 10f;

            public float cameraTiltResetSpeed = 10f;
        }
        #endregion

        #region Zoom Variables
        public ZoomSettings zoomSettings;
        [Serializable]
        public class ZoomSettings
        {
            /// <summary>
            /// Treated as a horizontal angle and converted to a vertical one with the camera aspect
            /// before it reaches SetFOVLerped.
            /// </summary>
            public float FOVWhileZooming = 36f;

            public float FOVLerpSpeed = 20f;

            public float FOVResetLerpSpeed = 20f;
        }
        #endregion
        #endregion

        #region Private Variables
        /// <summary>
        /// The same object as tr. The climb, wall-run and lean probes use its axes.
        /// </summary>
        private Transform bodyTransform;

        /// <summary>
        /// Recomputed at the start of each Simulate from its own previous value. Only this class
        /// can set it.
        /// </summary>
        public ControllerState currentControllerState { private set; get; }

        /// <summary>
        /// Velocity in units per second. x and z are rewritten from input each frame, while y
        /// accumulates jumps and gravity across frames.
        /// </summary>
        public Vector3 movement;
        /// <summary>
        /// Its horizontal part becomes momentum while walking with input. Releasing input therefore
        /// leaves the last walk speed to decelerate.
        /// </summary>
        private Vector3 previousMovement;
        /// <summary>
        /// Carried velocity that decays with friction. It only reaches the final move through
        /// releasedMomentum.
        /// </summary>
        private Vector3 momentum;
        /// <summary>
        /// The part of momentum that ApplyMovement adds to movement. It is zeroed while walking
        /// with input, so momentum does not double the walk speed.
        /// </summary>
        private Vector3 releasedMomentum;

        private bool jumpLocked = false;

        private float currentJumpTimer = 0f;

        /// <summary>
        /// True while the height coroutine runs. It suppresses land and take-off callbacks and the
        /// mid-air morph back to standing.
        /// </summary>
        private bool isMorphingCollider = false;

        /// <summary>
        /// Handle to the one running height lerp. StopColliderHeightAutoLerp stops and clears it
        /// before any new resize starts.
        /// </summary>
        private Coroutine colliderHeightCoroutine;

        /// <summary>
        /// Captured from the controller in Awake. Standing height targets and the dash clearance
        /// check use it.
        /// </summary>
        [HideInInspector] public float defaultColliderHeight;

        /// <summary>
        /// Normal from the long downward ray in Simulate. It keeps its earlier value whenever that
        /// ray hits nothing.
        /// </summary>
        private Vector3 currentGroundNormal;

        /// <summary>
        /// CharacterController.velocity read after the move, so state decisions in the next step
        /// see the previous step's result.
        /// </summary>
        private Vector3 velocity;

        /// <summary>
        /// Time of the last grounded frame. IsJumpEdgeTimer measures the coyote window from it.
        /// </summary>
        private float lastTimeGrounded = 0;

        /// <summary>
        /// Normal of the latest controller contact of any kind, walls included, stored by
        /// OnControllerColliderHit.
        /// </summary>
        private Vector3 currentGroundNormalController;

        /// <summary>
        /// Radius captured in Awake. Every resize uses min(height / 2, this), so short colliders
        /// stay capsule-shaped.
        /// </summary>
        private float colliderMaxRadius;

        /// <summary>
        /// True from HandleClimb's first Climb frame until climbTimer reaches 1.
        /// </summary>
        private bool isClimbingAnimation = false;

        private float climbDuration;

        private float climbTimer;

        private Vector3 climbStartPoint;

        private float climbStartDistanceSqr;

        private Vector3 climbEndPoint;
        /// <summary>
        /// The ledge point in climbTarget's local space. It is re-read every frame so a climb
        /// follows a moving target.
        /// </summary>
        private Vector3 climbEndPointRelativeToTarget;

        private Transform climbTarget;

        /// <summary>
        /// The visible line tip: the interpolated point during launch, and the attach point while
        /// grappled.
        /// </summary>
        private Vector3 grapplingCurrentPoint;

        private float grapplingStartDistanceSqr;

        private Vector3 grapplingDirection;
        /// <summary>
        /// Direction to the attach point at the moment of attaching. Its angle to
        /// grapplingDirection drives the angle detach timer.
        /// </summary>
        private Vector3 grapplingDirectionStart;

        private float grapplingCurrentDistance;

        /// <summary>
        /// True from the moment the line reaches a target transform until a detach condition fires.
        /// </summary>
        private bool isGrappled;

        private LineRenderer grapplingLine;

        private GameObject grapplingLineHook;

        /// <summary>
        /// Seconds spent grappled. It scales the pull, so the pull strengthens the longer the hook
        /// holds.
        /// </summary>
        private float grapplingCurrentTimer;

        /// <summary>
        /// Lerp parameter for the line tip during launch, running from 0 toward 1.
        /// </summary>
        private float grapplingLaunchTimer;

        private float grapplingCurrentDetachTimer;

        private Spring grapplingLineSpring;

        private Transform grapplingTarget;

        /// <summary>
        /// Non-null only while the line is travelling. HandleGrappling sets it back to null on
        /// arrival or detach, and DrawGrapplingLine reads it to decide visibility.
        /// </summary>
        private Vector3? grapplingDestinationPoint;

        /// <summary>
        /// The attach point in grapplingTarget's local space, so a moving target drags the grapple
        /// point with it.
        /// </summary>
        private Vector3 grapplingDestinationPointTargetLocalPosition;

        /// <summary>
        /// Allocated once, at the segment count of the first draw. Its last entry positions the
        /// hook.
        /// </summary>
        private Vector3[] grapplingLineSegmentsPositions;

        private Transform tr;

        /// <summary>
        /// The inspector value at Awake. HandleGravityModifier restores it outside gliding and wall
        /// runs, and the wall-run formulas divide by it.
        /// </summary>
        private float defaultGravityModifier;

        /// <summary>
        /// Copy of the Simulate argument. Land, jump and wall-run events fire only while it is
        /// true, but climb and grappling events ignore it.
        /// </summary>
        private bool callbacksEnabled;

        /// <summary>
        /// Jump presses counted since the character was last grounded.
        /// </summary>
        private int currentJumpsCount = 0;

        private float currentTacticalSprintTimer;

        /// <summary>
        /// Time of the last launch. Awake sets it to minus the cooldown so the hook is ready at
        /// start.
        /// </summary>
        private float lastTimeGrappling;

        /// <summary>
        /// Angle in degrees between currentGroundNormal and world up.
        /// </summary>
        private float currentGroundSlope;
        private Vector3 edgeFallDirection;

        /// <summary>
        /// The short-ray half of the ground check. HandleEdgeFalling treats "controller grounded
        /// but this false" as standing on an edge.
        /// </summary>
        private bool raycastIsGrounded;

        private float cameraHorizontal;

        private float cameraVertical;

        /// <summary>
        /// Direction from the character toward the wall it is running on. It is zero when not wall
        /// running.
        /// </summary>
        private Vector3 currentWallRunDirection;

        /// <summary>
        /// The wall's surface normal. Wall-run movement is projected onto its plane, and a change
        /// of more than 20 degrees ends the run.
        /// </summary>
        private Vector3 currentWallRunNormal;

        /// <summary>
        /// Start time of the current or last wall run. Both the reattach cooldown and the
        /// auto-detach timer measure from it.
        /// </summary>
        private float lastTimeBeginWallRun;

        /// <summary>
        /// The collider under the feet, set by OnControllerColliderHit. It is cleared whenever the
        /// latest contact is not a downward hit on a surface flatter than about 66 degrees.
        /// </summary>
        [HideInInspector]
        public Transform standingPlatform;
        /// <summary>
        /// World and platform-local snapshots of the character's pose. Comparing them in the next
        /// HandlePlatforms gives the platform's motion since the snapshot.
        /// </summary>
        private Vector3 currentPositionInStandingPlaform;
        private Vector3 currentLocalPositionInStandingPlaform;
        private Quaternion currentRotationInStandingPlatform;
        private Quaternion currentLocalRotationInStandingPlatform;
        /// <summary>
        /// The platform displacement applied last. After leaving the platform, it keeps moving the
        /// character while it fades.
        /// </summary>
        private Vector3 relativeMovementOnStandingPlatform;

        /// <summary>
        /// Head height at the top of the last rise. Land reports the drop from here.
        /// </summary>
        private float landPositionY;

        private Vector3 previousVelocity;

        public float defaultColliderMorphSpeed = 10f;

        /// <summary>
        /// Acceleration per second added along the slide-off direction while the character is
        /// balanced on an edge.
        /// </summary>
        private float edgeFallFactor = 23f;

        /// <summary>
        /// Chooses smooth height lerps over instant resizes when falling and when finishing a
        /// climb.
        /// </summary>
        private bool colliderLandingMorph = true;

        private float grapplingLineRendererDamper = 14f;

        private float grapplingLineRendererWaveHeight = 1f;

        /// <summary>
        /// Lerp rate used to grow back to standing height once the character starts falling.
        /// </summary>
        private float inAirToStandingMorphSpeed = 5f;  

        private float lastTimeJump;

        /// <summary>
        /// Minimum number of seconds between two OnJump events.
        /// </summary>
        private float jumpEventCooldown = 0.5f;

        private Vector3 climbGizmosP1;
        private Vector3 climbGizmosP2;

        /// <summary>
        /// Static handle assigned in Awake. With several controllers, the last one to wake wins.
        /// </summary>
        public static FirstPersonController instance;
        #endregion

        #region Custom Variables
        /// <summary>
        /// Played when a glide starts and stopped when the glide ends or the state changes.
        /// </summary>
        public AudioSource sfx_Gliding;
        private bool isGliding;
        [HideInInspector]
        public bool isDashing;
        /// <summary>
        /// Charged-jump values. timeBeforeImpulse counts seconds standing still on the ground,
        /// timeForImpulse counts seconds jump is held after that, and impulseState is the charge
        /// level from 0 to 3.
        /// </summary>
        public float timeForImpulse, impulseState, timeBeforeImpulse;
        /// <summary>
        /// Marks that the "can charge" sound has already played for the current standing-still
        /// period.
        /// </summary>
        public bool canStartImpulse;
        public float timeToResetTimeForImpulse;
        #endregion

        #region Events
        /// <summary>
        /// Every event starts with an empty handler, so raising one needs no null check. OnLand
        /// receives the fall height from the apex to the landing.
        /// </summary>
        public event System.Action<float> OnLand = (float a) => { };
        public event System.Action OnJump = () => { };
        public event System.Action<int> OnJumpsCountIncrease = (int a) => { };
        public event System.Action OnSlide = () => { };
        public event System.Action OnEndSlide = () => { };
        public event System.Action OnBeginSlide = () => { };
        public event System.Action OnBeginGrapplingLine = () => { };
        public event System.Action OnEndGrapplingLine = () => { };
        public event System.Action OnEndFailedGrapplingLine = () => { };
        public event System.Action OnGrapplingLine = () => { };
        public event System.Action OnBeginGrappling = () => { };
        public event System.Action OnEndGrappling = () => { };
        public event System.Action OnGrappling = () => { };
        public event System.Action OnBeginWallRun = () => { };
        public event System.Action OnWallRun = () => { };
        public event System.Action OnEndWallRun = () => { };
        public event System.Action OnClimbBegin = () => { };
        public event System.Action OnClimbEnd = () => { };
        public event System.Action OnColliderResized = () => { };
        #endregion

        public bool enableCollisionPush = true;

        /// <summary>
        /// Scale of the horizontal force pushed into non-kinematic rigidbodies at each contact.
        /// </summary>
        public float collisionPushPower = 40f;

        #region Toggle Variables
        /// <summary>
        /// gravityModifier is rewritten by HandleGravityModifier every step, so a value typed in
        /// during play is replaced. The inspector value at Awake lives on in
        /// defaultGravityModifier.
        /// </summary>
        [Tooltip("The default gravity in the physics settings will be multiplied by this value")]
        public float gravityModifier = 2f;

        [Space(15)]
        public bool enableRun = true;

        [Space(15)]
        public bool enableTacticalSprint = true;

        [Space(15)]
        public bool enableProne = true;

        [Space(15)]
        public bool enableCrouch = true;

        [Space(15)]
        public bool enableClimb = true;

        [Space(15)]
        public bool enableSlide = true;

        [Space(15)]
        public bool enableGrapplingHook = true;

        [Space(15)]
        public bool enableWallRun = true;

        [Space(15)]
        public bool enableLeaning = true;

        [Space(15)]
        public bool zoomEnabled = true;

        public bool enableCameraRotation = true;

        /// <summary>
        /// When false, Update returns immediately, stopping input, simulation, camera look and the
        /// water and pad probes. LateUpdate still runs.
        /// </summary>
        public bool enablePhysics = true;

        public bool enableMovement = true;
        #endregion

        #region Wall Slide Variables
        /// <summary>
        /// The set of active wall-slide sources. While it is non-empty, the wall-run attach boost
        /// is fixed at wallSlideSpeed.
        /// </summary>
        public List<WallSlide> wallSlideList = new List<WallSlide>();

        public int wallSlideSpeed = 5;
        #endregion

        #region Wand Stuff
        /// <summary>
        /// Jump-force multiplier from the jump pad under the character. It is 1 when off a pad and
        /// is reset to 1 by each jump.
        /// </summary>
        public float longJump = 1f;
        #endregion
        /// <summary>
        /// Cleared when a dash starts. It is restored whenever the controller touches ground, and
        /// also on a wall jump.
        /// </summary>
        [HideInInspector]
        public bool canDash = true;

        /// <summary>
        /// Reset to 0 every time CheckForGround sees the controller grounded.
        /// </summary>
        [HideInInspector]
        public int ACH_RingsTouched = 0;

        #region Startup
        /// <summary>
        /// Caches the transform and the inspector collider size before any resize can change them,
        /// locks the cursor and prepares the line spring.
        /// </summary>
        private void Awake()
        {
            instance = this;

            tr = transform;
            bodyTransform = tr;
            defaultGravityModifier = gravityModifier;
            defaultColliderHeight = characterController.height;
            colliderMaxRadius = characterController.radius;

            // With cooldown 3, lastTimeGrappling becomes -3. At Time.time 0, IsGrapplingOnCooldown
            // computes -3 + 3 > 0, which is false, so the hook is usable immediately.
            lastTimeGrappling = -grapplingHookSettings.cooldown;
            
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;

            // The spring's target is 0, so any wave given to the line decays back to a straight
            // line.
            grapplingLineSpring = new Spring();
            grapplingLineSpring.SetTarget(0);
        }
        private void Start()
        {
            Invoke("DelayTP", 0.1f);
        }
        void DelayTP()
        {
        }
        #endregion

        /// <summary>
        /// The controller calls this during Move for each contact. It stores the normal for
        /// CheckForGround, pushes rigidbodies and tracks the platform under the feet.
        /// </summary>
        void OnControllerColliderHit(ControllerColliderHit hit)
        {
            currentGroundNormalController = hit.normal;

            if (enableCollisionPush)
                TryPushObject(hit);

            //Moving platforms
            if (hit.moveDirection.y < -0.9 && hit.normal.y > 0.41)
            {
                // Only a mostly downward move (y below -0.9) onto a surface with normal.y above
                // 0.41 (about 66 degrees or flatter) counts as standing. A new platform is
                // snapshotted at once, so HandlePlatforms starts from zero displacement.
                if (standingPlatform != hit.collider.transform)
                {
                    standingPlatform = hit.collider.transform;
                    UpdateMovingPlatformTransform();
                }
            }
            else
            {
                // Any other contact clears the platform, including a wall bump while standing.
                standingPlatform = null;
            }
        }

        void Update()
        {
            if (!enablePhysics) return;

            // Input and simulation run only in menu states -1 and 3. In any other state, the axes
            // and jump flags keep their last values and no move happens.
            if (PlayerGarden.instance.inMenu == -1 || PlayerGarden.instance.inMenu == 3)
            {
                horizontal = characterInput.GetHorizontalMovementInput();
                vertical = characterInput.GetVerticalMovementInput();

                isJumpButtonBeingPressed = CharacterInput.instance.GetKeyState_Pressed("Jump");
                isJumpButtonReleased = CharacterInput.instance.GetKeyState_Up("Jump");
                isJumpButtonDown = CharacterInput.instance.GetKeyState_Down("Jump");

                // Below y -500, the void-recovery teleport and an achievement fire. A
                // mine-specific handler is also called when in a mine.
                if (transform.position.y <= -500f)
                {
                    IslandsManager.instance.currIsleParentGenerator.TeleportPlayerFromVoid();
                    SteamIntegration.instance.UnlockAchievement("AaaaaAAaaaAAAaaAAAAaAAAAA!!!", 70);

                    if (MineManager.instance.inMine)
                    {
                        MineManager.instance.WeFallToVoidFromMine();
                    }
                }

                if (transform.position.y >= 300f)
                {
                    SteamIntegration.instance.UnlockAchievement("Above the sky", 87);
                }

                // Runs after input is read, so the step uses this frame's keys.
                Simulate(Time.deltaTime, true);

                //water
                if (inWater)
                {
                    SteamIntegration.instance.UnlockAchievement("Now you can do that", 74);
                    timeToMakeWaterWalking -= Time.deltaTime;

                    // Moving in water drains 0.25 stamina per second.
                    if (GetInputDirection() != Vector2.zero)
                    {
                        PlayerGarden.instance.AddStat_Stamina(-Time.deltaTime * 0.25f);

                        if (timeToMakeWaterWalking <= 0f)
                        {
                            timeToMakeWaterWalking = 0.2f;

                            // Particle x and z follow the character, but the height is fixed at
                            // -0.475 regardless of where the character is.
                            Vector3 particlesPositin = new Vector3(transform.position.x, -0.475f, transform.position.z);

                            Instantiate(particles_WaterWalking, particlesPositin, particles_WaterWalking.transform.rotation);
                        }
                    }
                }
            }

            // Look input is read in every menu state except 3. It is not applied during Climb,
            // where HandleClimb drives the pitch.
            if (PlayerGarden.instance.inMenu != 3)
            {
                cameraHorizontal = cameraInput.GetHorizontal();
                cameraVertical = cameraInput.GetVertical();

                if (currentControllerState != ControllerState.Climb && enableCameraRotation)
                {
                    cameraController.RotateCamera(cameraHorizontal, cameraVertical, Time.deltaTime);
                }
            }


            Debug.DrawRay(transform.position + new Vector3(0, 1.2f, 0), Vector3.down * 1.25f);

            //✅DETECT WATER STUFF
            if (Physics.Raycast(transform.position + new Vector3(0, 1.2f, 0), Vector3.down, out RaycastHit hit2, 1.25f, LayerMask.GetMask("Water")))
            {
                // The water probe starts 1.2 above the transform and is 1.25 long, so it reaches
                // 0.05 below the origin. Entry and exit effects fire only when inWater changes, so
                // staying in water replays nothing.
                if (hit2.collider.gameObject.layer == 4)
                {
                    if (inWater == false)
                    {
                        inWater = true;

                        // Water speed factor = 0.5 + half the artifact efficiency + half the
                        // status effect value. With both at 0, the character moves at half speed;
                        // with both at 1, at 1.5 times.
                        horizontalSpeedSettings.speedMod_Water = 0.5f + (ArtifactsManager.instance.GetArtifactEfficiency(9) * 0.5f) + (0.5f * StatusManager.instance.GetEffectState_Float(7));

                        // Entering faster than 15 units per second downward plays the big splash
                        // instead of the small one.
                        if (movement.y > -15f)
                        {
                            AudioManager2.instance.PlaySound("WaterSplashSmall");
                        }
                        else
                        {
                            AudioManager2.instance.PlaySound("WaterSplashBig");
                        }

                        Vector3 particlesPositin = new Vector3(transform.position.x, -0.475f, transform.position.z);

                        Instantiate(particles_WaterSplashMinor, particlesPositin, particles_WaterSplashMinor.transform.rotation);
                    }
                }
                else
                    if (inWater == true)
                {
                    inWater = false;

                    horizontalSpeedSettings.speedMod_Water = 1f;

                    AudioManager2.instance.PlaySound("WaterSplashExit");

                    Vector3 particlesPositin = new Vector3(transform.position.x, -0.475f, transform.position.z);

                    Instantiate(particles_WaterSplashMinor, particlesPositin, particles_WaterSplashMinor.transform.rotation);
                }
            } else
            {
                // The ray hit nothing at all, so leaving water is handled the same way as a hit on
                // another layer.
                if (inWater == true)
                {
                    inWater = false;

                    horizontalSpeedSettings.speedMod_Water = 1f;

                    AudioManager2.instance.PlaySound("WaterSplashExit");

                    Vector3 particlesPositin = new Vector3(transform.position.x, -0.475f, transform.position.z);

                    Instantiate(particles_WaterSplashMinor, particlesPositin, particles_WaterSplashMinor.transform.rotation);
                }
            }

            //✅DETECT HIGHJUMP AND LONGJUMP STUFF

            if (Physics.Raycast(transform.position + new Vector3(0, 1.2f, 0), Vector3.down, out RaycastHit hit3, 1.25f, LayerMask.GetMask("BuildPart")))
            {
                // The same probe is repeated against the BuildPart mask to find a jump pad
                // directly underfoot.
                Build_LongJump a = hit3.collider.GetComponent<Build_LongJump>();
                if (a != null)
                {
                    // ChargeJump is called only when longJump is 1 or differs from the pad's
                    // multiplier. Standing on one pad therefore does not call it every frame
                    // unless that pad's multiplier is 1.
                    if (longJump == 1f || longJump != a.jumpMult)
                    {
                        longJump = a.jumpMult;
                        a.ChargeJump();
                    }
                }
                else
                {
                    // Any other build part, or no hit, restores a plain jump.
                    longJump = 1f;
                }
            }
            else
            {
                longJump = 1f;
            }

        }

        /// <summary>
        /// A new source forces both attach boosts to wallSlideSpeed, so the wall-run entry speed
        /// becomes exactly that. A source already in the list is ignored.
        /// </summary>
        public void AddWallSlide(WallSlide _wallSlide)
        {
            if (!wallSlideList.Contains(_wallSlide))
            {
                wallSlideList.Add(_wallSlide);
                wallRunSettings.attachVerticalBoostMin = wallSlideSpeed;
                wallRunSettings.attachVerticalBoostMax = wallSlideSpeed;
            }
        }

        /// <summary>
        /// When the last source goes, the boosts drop to 0.5 and 1.5 rather than to the inspector
        /// values.
        /// </summary>
        public void RemoveWallSlide(WallSlide _wallSlide)
        {
            if (wallSlideList.Contains(_wallSlide))
            {
                wallSlideList.Remove(_wallSlide);
                if (wallSlideList.Count == 0)
                {
                    wallRunSettings.attachVerticalBoostMin = 0.5f;
                    wallRunSettings.attachVerticalBoostMax = 1.5f;
                }
            }
        }

        /// <summary>
        /// Runs after every Update, so the line is drawn from the post-move position. Edge-fall and
        /// platform nudges are applied through Teleport after the controller has already moved this
        /// frame.
        /// </summary>
        void LateUpdate()
        {
            DrawGrapplingLine(Time.deltaTime);

            HandleEdgeFalling();

            HandlePlatforms();
        }
        public void Simulate(float dt, bool callbacksEnabled)
        {

            // The dash check runs before the isDashing guard. It needs the dash key, canDash and
            // an upgrade, and below 2.5 stamina it only flashes the screen.
            if (CharacterInput.instance.GetKeyState_Down("Dash") && canDash && UpgradesData.instance.GetUpgrade_Bool(35))
            {
                if (PlayerGarden.instance.statCurrStamina < 2.5f)
                {
                    DeathManager.instance.DoFlash(1);
                }
                else
                {
                    // Returning right after starting the coroutine skips this frame's simulation.
                    // Dashing sets isDashing at once, so later frames skip it too until the dash
                    // ends.
                    StartCoroutine("Dashing");
                    return;
                }
            }

            if (!isDashing)
            {
                this.callbacksEnabled = callbacksEnabled;

                //Ground normal raycast
                Vector3 origin = GetTransformOrigin();

                // The 100-unit ray supplies the slope that CheckForGround uses. When it misses,
                // the previous normal is kept.
                Ray ray = new Ray(origin, Vector3.down);

                if (Physics.Raycast(ray, out RaycastHit hit, 100f))
                    currentGroundNormal = hit.normal;

                // Must follow the ray, because the ground check reads the normal and
                // DetermineControllerState reads isGrounded.
                isGrounded = CheckForGround();

                // The state is chosen before the handlers because every handler branches on it.
                currentControllerState = DetermineControllerState();

                HandleClimb(dt);

                HandleGrappling(dt);

                HandleWallRun(dt);

                HandleLeaning(dt);

                // Sets x and z first. HandleJump and AddGravity then adjust y in the same vector.
                HandleMovementVelocity();

                HandleJump(dt);

                HandleGravityModifier();

                AddGravity(dt);

                //Handle momentum and slide after the motor update. Check ForGround() uses the CharacterController.isGrounded value from the last frame
                HandleMomentum(dt);

                // The only Move call in a simulation step.
                ApplyMovement(dt);

                // These snapshots feed next step's edge tests: landing and take-off, apex
                // detection and ground momentum. velocity is read after Move, so it reflects this
                // step.
                previousMovement = movement;

                previousIsSliding = isSliding;

                previousIsGrounded = isGrounded;

                previousVelocity = velocity;

                velocity = characterController.velocity;
            }
        }


        /// <summary>
        /// Moves 25 units per second by Teleport for up to 0.2 seconds, about 5 units in total. It
        /// stops early once the standing-height space check fails.
        /// </summary>
        IEnumerator Dashing()
        {
            AudioManager2.instance.PlaySound("PlayerDash");

            PlayerGarden.instance.DoCamEffect_TP(new Vector3(0, 1f, 0), 155f);

            // The stamina cost matches the 2.5 threshold checked in Simulate.
            PlayerGarden.instance.AddStat_Stamina(-2.5f);


            isDashing = true;
            canDash = false;

            //Cache movement direction and speed etc.
            Vector3 dir = InputToMovementDirection();
            // With no movement input, the dash goes along the InteractManager's forward direction
            // with its vertical part removed.
            if (dir == Vector3.zero)
            {
                dir = InteractManager.instance.transform.forward;
                dir.y = 0;
            }


            //Move in direction until you time out or complete your task.
            float startTime = Time.time;
            while (Time.time - startTime < 0.2f)
            {
                // Teleport ignores collisions, so this per-frame clearance check is the only thing
                // that stops a dash at obstacles.
                if (!IsColliderSpaceFree(defaultColliderHeight))
                {
                    break;
                }

                Teleport(tr.position + dir * Time.deltaTime * 25);
                yield return null;
            }


            isDashing = false;

            // Vertical speed is cleared after the dash, so the character does not resume the fall
            // or rise it had before dashing.
            movement.y = 0;
            momentum.y = 0;
            PlayerGarden.instance.DoCamEffect_TP(new Vector3(0, 2f, 0), 2f);
        }

        /// <summary>
        /// Stopping by name works because Dashing was started with the string overload. The cleanup
        /// matches the dash's normal ending.
        /// </summary>
        public void CancelDash()
        {
            StopCoroutine("Dashing");

            isDashing = false;

            movement.y = 0;
            momentum.y = 0;

            PlayerGarden.instance.DoCamEffect_TP(new Vector3(0, 2f, 0), 2f);
        }

        /// <summary>
        /// Takes the steeper of two slopes, from the long ray and from the last contact. For
        /// example, slope 30 with slopeLimit 45 and stepOffset 0.3 gives max(30/45, 0.31) ≈ 0.667
        /// units of downward ray.
        /// </summary>
        public bool CheckForGround()
        {
            //Ground check
            currentGroundSlope = CalculateSlope(currentGroundNormal);

            float controllerGroundNormal = CalculateSlope(currentGroundNormalController);

            float controllerGroundSlope = (controllerGroundNormal > currentGroundSlope) ? controllerGroundNormal : currentGroundSlope;

            //Ground check have to be less than the character controller's
            float checkDistance = Mathf.Max(controllerGroundSlope / characterController.slopeLimit, characterController.stepOffset + 0.01f);

            //Cast the ray
            raycastIsGrounded = Physics.Raycast(new Ray(GetTransformOrigin(), Vector3.down), checkDistance);

            //Avoid grounded state when grounded normal angle is over the character controller slope limit
            bool controllerIsGrounded = characterController.isGrounded;

            // canDash and the ring count reset on any controller ground contact, even when the
            // short ray fails.
            if (controllerIsGrounded)
            {
                canDash = true;
                ACH_RingsTouched = 0;
            }

            // Both tests must pass. On a ledge lip the controller can report ground while the ray
            // finds none.
            return raycastIsGrounded && controllerIsGrounded;
        }

        /// <summary>
        /// Transition table keyed on the current state. It also has side effects: collider lerps,
        /// wall-run entry speed, detach momentum and wall-run events.
        /// </summary>
        public ControllerState DetermineControllerState()
        {

            switch (currentControllerState)
            {
                case ControllerState.Standing:

                    // Standing leaves only by losing ground.
                    if (!isGrounded)
                        return ControllerState.InAir;

                    else
                        return ControllerState.Standing;

                case ControllerState.InAir:

                    //Locks player midair morph if character ceiling hit an obstacle
                    if (movement.y < 0 && !isMorphingCollider)
                    {
                        // Once falling with no lerp running, the collider grows back toward
                        // standing height with resize on, which keeps the head in place while the
                        // feet drop.
                        if (colliderLandingMorph)
                        {
                            SetColliderHeightAutoLerp(defaultColliderHeight, inAirToStandingMorphSpeed, true);
                        }
                        else
                        {
                            StopColliderHeightAutoLerp();
                            ResizeCollider(defaultColliderHeight);
                        }
                    }

                    // The climb check comes before landing, so a reachable ledge wins over
                    // touching ground.
                    if (enableClimb && CheckClimb())
                        return ControllerState.Climb;

                    // On landing, tries standing height, then crouch, then prone. If none fits and
                    // prone is disabled, it falls through to the wall-run test and may stay InAir.
                    if (isGrounded && !wishToSlide)
                    {
                        if (IsColliderSpaceFree(defaultColliderHeight))
                        {
                            SetColliderHeightAutoLerp(defaultColliderHeight, defaultColliderMorphSpeed);

                            return ControllerState.Standing;
                        }
                        else if (IsColliderSpaceFree(crouchSettings.colliderHeight) && enableCrouch)
                        {
                            SetColliderHeightAutoLerp(crouchSettings.colliderHeight, crouchSettings.colliderMorphSpeed);

                            return ControllerState.Crouched;
                        }
                        else
                        {
                            if (enableProne)
                            {
                                SetColliderHeightAutoLerp(proneSettings.colliderHeight, proneSettings.colliderMorphSpeed);

                                return ControllerState.Proned;
                            }
                        }
                    }


                    if (enableWallRun)
                    {
                        // Three sphere casts: along the input direction and rotated
                        // ±attachSideAngleCondition around up, each reaching
                        // attachMinDistanceCondition.
                        Ray rayForward = new Ray(GetColliderCenterPosition(), InputToMovementDirection());

                        Ray rayRight = new Ray(GetColliderCenterPosition(), (Quaternion.AngleAxis(wallRunSettings.attachSideAngleCondition, bodyTransform.up) * rayForward.direction));

                        Ray rayLeft = new Ray(GetColliderCenterPosition(), (Quaternion.AngleAxis(-wallRunSettings.attachSideAngleCondition, bodyTransform.up) * rayForward.direction));

                        float sphereRadius = 0.25f;

                        if (Physics.SphereCast(rayForward, sphereRadius, out RaycastHit hit, wallRunSettings.attachMinDistanceCondition, (int)wallRunSettings.walkableObjectLayerMask)
                            || Physics.SphereCast(rayLeft, sphereRadius, out hit, wallRunSettings.attachMinDistanceCondition, (int)wallRunSettings.walkableObjectLayerMask)
                            || Physics.SphereCast(rayRight, sphereRadius, out hit, wallRunSettings.attachMinDistanceCondition, (int)wallRunSettings.walkableObjectLayerMask))
                        {
                            // Attaching is blocked until cooldown seconds after the last wall-run
                            // start.
                            if (Time.time > lastTimeBeginWallRun + wallRunSettings.cooldown)
                            {
                                float verticalSpeed = 0f;

                                //Calculate vertical boost speed relative to the upward speed when attaching to the wall. The vertical boost speed will be between attachVerticalBoostMin and attachVerticalBoostMax values.
                                if (movement.y > 0)
                                {
                                    // Example with boostMax 5, jumpForce 10, wallRunGravity 0.5
                                    // and default modifier 2: the divisor is (10 × 0.5 / 2) / 2 =
                                    // 1.25. Rising at 2.5 gives 5 × 2.5 / 1.25 = 10, clamped to 5.
                                    verticalSpeed = wallRunSettings.attachVerticalBoostMax * movement.y / ((jumpSettings.jumpForce * wallRunSettings.wallRunGravity / defaultGravityModifier) / 2f);
                                }

                                // The clamp also lifts a level or falling entry to at least the
                                // minimum boost.
                                verticalSpeed = Mathf.Clamp(verticalSpeed, wallRunSettings.attachVerticalBoostMin, wallRunSettings.attachVerticalBoostMax);

                                movement.y = verticalSpeed;

                                lastTimeBeginWallRun = Time.time;

                                if (callbacksEnabled)
                                {
                                    OnBeginWallRun();
                                    GameStats.instance.AddStats(9, 1);
                                }

                                return ControllerState.WallRun;
                            }
                        }
                    }

                    return ControllerState.InAir;

                case ControllerState.Climb:

                    // Climb persists until HandleClimb ends the animation. The exit then picks a
                    // height the same way landing does.
                    if (!isClimbingAnimation)
                    {
                        if (colliderLandingMorph)
                        {
                            if (IsColliderSpaceFree(defaultColliderHeight))
                            {
                                SetColliderHeightAutoLerp(defaultColliderHeight, defaultColliderMorphSpeed);

                                return ControllerState.Standing;
                            }
                            else if (IsColliderSpaceFree(crouchSettings.colliderHeight) && enableCrouch)
                            {
                                SetColliderHeightAutoLerp(crouchSettings.colliderHeight, crouchSettings.colliderMorphSpeed);

                                return ControllerState.Crouched;
                            }
                            else
                            {
                                if (enableProne)
                                {
                                    SetColliderHeightAutoLerp(proneSettings.colliderHeight, proneSettings.colliderMorphSpeed);

                                    return ControllerState.Proned;
                                }
                            }
                        }
                        else
                        {
                            // Without the landing morph, the collider snaps to standing height and
                            // the state becomes Standing.
                            ResizeCollider(defaultColliderHeight);
                        }

                        return ControllerState.Standing;
                    }

                    return ControllerState.Climb;

                // Wall-run exits are checked in order: climb, auto-detach timer, ground, lost
                // wall, wall normal turn, input away from the wall, then jump.
                case ControllerState.WallRun:

                    if (enableClimb && CheckClimb())
                        return ControllerState.Climb;

                    // After autoDetachTimerCondition seconds, the character is pushed away from
                    // the wall at autoDetachForce.
                    if (Time.time > lastTimeBeginWallRun + wallRunSettings.autoDetachTimerCondition)
                    {
                        SetMomentum(-currentWallRunDirection * wallRunSettings.autoDetachForce);

                        currentWallRunDirection = Vector3.zero;

                        if (callbacksEnabled) OnEndWallRun();

                        return ControllerState.InAir;
                    }


                    if (isGrounded)
                    {
                        currentWallRunDirection = Vector3.zero;

                        if (callbacksEnabled) OnEndWallRun();

                        SetColliderHeightAutoLerp(defaultColliderHeight, defaultColliderMorphSpeed);

                        return ControllerState.Standing;
                    }

                    // The previous normal and direction are kept so this frame's wall can be
                    // compared against them.
                    Vector3 wallRunNormalRef = currentWallRunNormal;

                    Vector3 wallRunDirectionRef = currentWallRunDirection;

                    Ray rayRef;
                    RaycastHit hitRef;

                    // Probes right, left, forward and back, and the first hit wins. The reach is
                    // attachMinDistanceCondition + 0.1, so staying on a wall is slightly more
                    // lenient than attaching.
                    if (CheckWallRunRaycast(bodyTransform.right, out rayRef, out hitRef)
                        || CheckWallRunRaycast(-bodyTransform.right, out rayRef, out hitRef)
                        || CheckWallRunRaycast(bodyTransform.forward, out rayRef, out hitRef)
                        || CheckWallRunRaycast(-bodyTransform.forward, out rayRef, out hitRef))
                    {
                        currentWallRunDirection = rayRef.direction;
                        currentWallRunNormal = hitRef.normal;
                    }
                    else
                    {
                        currentWallRunDirection = Vector3.zero;

                        if (callbacksEnabled) OnEndWallRun();

                        SetColliderHeightAutoLerp(defaultColliderHeight, defaultColliderMorphSpeed);

                        return ControllerState.Standing;
                    }

                    float wallRunNormalAngleDifference = Vector3.Angle(wallRunNormalRef, currentWallRunNormal);

                    // A zero previous direction marks the first wall-run frame, which skips both
                    // the normal-turn and the input-away exits.
                    if (wallRunDirectionRef != Vector3.zero && wallRunNormalAngleDifference > 20)
                    {
                        currentWallRunDirection = Vector3.zero;

                        if (callbacksEnabled) OnEndWallRun();

                        SetColliderHeightAutoLerp(defaultColliderHeight, defaultColliderMorphSpeed);

                        return ControllerState.Standing;
                    }

                    // A dot below -0.6 means the input points more than about 127 degrees away
                    // from the direction toward the wall.
                    if (wallRunDirectionRef != Vector3.zero && Vector3.Dot(currentWallRunDirection, InputToMovementDirection()) < -0.6)
                    {
                        currentWallRunDirection = Vector3.zero;

                        if (callbacksEnabled) OnEndWallRun();

                        SetColliderHeightAutoLerp(defaultColliderHeight, defaultColliderMorphSpeed);

                        return ControllerState.Standing;
                    }

                    if (isJumpButtonDown)
                    {
                        // Wall-jump example: 12.5 away plus 2 up plus the current velocity,
                        // clamped to a magnitude of 12.
                        SetMomentum(Vector3.ClampMagnitude(-currentWallRunDirection * wallRunSettings.horizontalWallJumpForce + (Vector3.up * wallRunSettings.verticalWallJumpForce) + velocity, wallRunSettings.speedWhileRunning));

                        // Backdating the start by cooldown minus 0.25 lets the character attach to
                        // a wall again 0.25 seconds after a wall jump.
                        lastTimeBeginWallRun = Time.time - wallRunSettings.cooldown + 0.25f;

                        currentWallRunDirection = Vector3.zero;

                        ResetJumpsCount();

                        canDash = true;

                        if (callbacksEnabled) OnEndWallRun();

                        return ControllerState.InAir;
                    }

                    if (callbacksEnabled) OnWallRun();

                    return ControllerState.WallRun;

                // Crouched, Proned and any other state map back to Standing here.
                default:
                    return ControllerState.Standing;
            }
        }

        /// <summary>
        /// In the first Climb frame it freezes motion and starts the animation. In later frames it
        /// moves the character along a curve from the start point to the ledge until climbTimer
        /// reaches 1.
        /// </summary>
        void HandleClimb(float dt)
        {
            if (!enableClimb || currentControllerState != ControllerState.Climb)
                return;

            if (!isClimbingAnimation)
            {
                // Clearing momentum and movement keeps the character from drifting when the climb
                // ends.
                SetMomentum(Vector3.zero);

                movement = Vector3.zero;

                isClimbingAnimation = true;

                OnClimbBegin();
                return;
            }

            if (climbTimer < 1f)
            {
                // Camera pitch is added only when the camera-tilt option is 1.
                if(PauseUI.instance.save_cameraTilt == 1)
                {
                    float cameraPitchOffset = climbSettings.cameraInclinationIntensity * climbSettings.cameraInclinationIntensityCurve.Evaluate(climbTimer) * (climbStartDistanceSqr / (climbSettings.durationMaxDistance * climbSettings.durationMaxDistance)) * dt;

                    cameraController.AddCameraPitch(cameraPitchOffset);
                }

                // The timer is normalised by the duration. A 1-second climb at dt 0.02 takes 50
                // frames.
                climbTimer = climbTimer + (dt / climbDuration);

                float climbSpeedCurveValue = climbSettings.animationSpeedCurve.Evaluate(climbTimer);

                // Recomputed from the target's current transform, so a moving ledge carries the
                // end point.
                climbEndPoint = climbTarget.TransformPoint(climbEndPointRelativeToTarget);

                // Teleport moves straight along the lerp and ignores collisions on the way.
                Teleport(Vector3.Lerp(climbStartPoint, climbEndPoint, Mathf.Min(climbSpeedCurveValue, 1f)));
            }
            else
            {
                //Terminate climb animation
                climbTimer = 0;

                // Clearing this flag lets the next DetermineControllerState leave Climb.
                isClimbingAnimation = false;

                OnClimbEnd();
            }
        }

        /// <summary>
        /// In the launch phase the line tip travels toward the aim point. Once it arrives at a
        /// target, the character is grappled and the handler checks the detach conditions each
        /// step.
        /// </summary>
        void HandleGrappling(float dt)
        {
            if (!enableGrapplingHook)
                return;

            // Aiming and launching are possible only off cooldown. The crosshair shows the default
            // colour otherwise.
            if (!IsGrapplingOnCooldown())
            {
                Ray ray = cameraController.GetCamera().ViewportPointToRay(new Vector3(0.5f, 0.5f));

                if (Physics.Raycast(ray, out RaycastHit hit, grapplingHookSettings.launchMaxDistance, (int)grapplingHookSettings.hookableObjectLayerMask))
                {
                    Crosshair.SetCrosshairColor(grapplingHookSettings.crosshairColor, false);

                    if (characterInput.IsHookButtonDown())
                    {
                        GrapplingLineBegin(hit.point);
                        grapplingTarget = hit.collider.transform;
                        // Stored in the target's local space so later frames can follow a moving
                        // target.
                        grapplingDestinationPointTargetLocalPosition = grapplingTarget.InverseTransformPoint(hit.point);
                    }
                }
                else
                {
                    Crosshair.SetCrosshairToDefaultColor();

                    if (characterInput.IsHookButtonDown())
                    {
                        // A miss still launches the line, but with no target, so on arrival it
                        // fails instead of attaching.
                        GrapplingLineBegin(ray.origin + ray.direction * grapplingHookSettings.launchMaxDistance);
                        grapplingTarget = null;
                    }
                }
            }
            else
            {
                Crosshair.SetCrosshairToDefaultColor();
            }

            if (grapplingDestinationPoint != null)
            {
                if (grapplingTarget != null)
                {
                    grapplingDestinationPoint = grapplingTarget.TransformPoint(grapplingDestinationPointTargetLocalPosition);
                }

                OnGrapplingLine();

                // The progress rate is normalised by the start distance. For example, at range 22
                // and speed 4, a target 22 away takes 1/4 s and one 11 away takes 1/16 s.
                grapplingLaunchTimer = grapplingLaunchTimer + (dt * grapplingHookSettings.grapplingLaunchSpeed * ((grapplingHookSettings.launchMaxDistance * grapplingHookSettings.launchMaxDistance) / grapplingStartDistanceSqr));

                // The lerp start is re-read every frame from the start transform, so the line tip
                // moves with the character.
                grapplingCurrentPoint = Vector3.Lerp(GetGrapplingLineStartPosition(), grapplingDestinationPoint.Value, grapplingLaunchTimer);

                // Arrival means the tip is within about 0.32 units of the destination, since the
                // squared-distance threshold is 0.1.
                if ((grapplingCurrentPoint - grapplingDestinationPoint.Value).sqrMagnitude < 0.1f)
                {
                    grapplingDirectionStart = (grapplingCurrentPoint - GetTransformOrigin()).normalized;

                    if (grapplingTarget != null)
                    {
                        OnEndGrapplingLine();

                        OnBeginGrappling();

                        isGrappled = true;
                    }
                    else
                    {
                        OnEndFailedGrapplingLine();
                    }

                    grapplingDestinationPoint = null;

                    grapplingLaunchTimer = 0;
                }
            }

            // Without a grapple, both timers reset, so each attach starts from zero.
            if (!isGrappled)
            {
                grapplingCurrentDetachTimer = 0;

                grapplingCurrentTimer = 0;

                return;
            }

            if (grapplingTarget != null)
            {
                grapplingCurrentPoint = grapplingTarget.TransformPoint(grapplingDestinationPointTargetLocalPosition);
            }

            grapplingDirection = (grapplingCurrentPoint - GetTransformOrigin()).normalized;

            grapplingCurrentDistance = Vector3.Distance(grapplingCurrentPoint, tr.position);

            grapplingCurrentTimer = grapplingCurrentTimer + dt;

            OnGrappling();

            // Detaches within detachMinDistanceCondition of the point, or when velocity or
            // momentum exceeds the speed limit. The limit is compared squared: 27 becomes 729.
            if (grapplingCurrentDistance <= grapplingHookSettings.detachMinDistanceCondition || GetCurrentSpeedSqr() > grapplingHookSettings.detachSpeedLimitCondition * grapplingHookSettings.detachSpeedLimitCondition || momentum.sqrMagnitude > (grapplingHookSettings.detachSpeedLimitCondition * grapplingHookSettings.detachSpeedLimitCondition))
            {
                OnEndGrappling();

                isGrappled = false;

                grapplingDestinationPoint = null;
            }

            // Swinging past the angle limit starts a timer. Detach happens only after
            // detachTimerCondition seconds beyond that angle.
            if (Vector3.Angle(grapplingDirection, grapplingDirectionStart) > grapplingHookSettings.detachAngleCondition)
            {
                grapplingCurrentDetachTimer = grapplingCurrentDetachTimer + dt;

                if (grapplingCurrentDetachTimer > grapplingHookSettings.detachTimerCondition)
                {
                    OnEndGrappling();

                    isGrappled = false;

                    grapplingDestinationPoint = null;
                }
            }
        }

        /// <summary>
        /// Drives only the camera roll for wall runs.
        /// </summary>
        void HandleWallRun(float dt)
        {
            if (!enableWallRun)
                return;

            if (isGrounded)
            {
                // Landing zeroes the start time, which lets the cooldown expire right away.
                lastTimeBeginWallRun = 0;
            };

            // Camera tilt while wall running
            if (currentControllerState == ControllerState.WallRun && Vector3.Dot(currentWallRunNormal, bodyTransform.forward) < 0.5f && PauseUI.instance.save_cameraTilt == 1)
            {
                // Tilts only when the wall normal is more than 60 degrees from forward (dot below
                // 0.5) and the tilt option is 1.
                float wallRunDirectionToForward = Vector3.SignedAngle(bodyTransform.forward, currentWallRunDirection, bodyTransform.up);

                // Dynamic camera tilt value
                if (wallRunSettings.dynamicCameraTilt)
                {
                    // Dynamic tilt scales with the angle. For example, 45 degrees between forward
                    // and the wall direction gives 45 / 90 × 15 = 7.5.
                    var cameraTiltValue = (wallRunDirectionToForward / 90f) * wallRunSettings.cameraTiltAngle;
                    cameraController.SetCameraRootTiltLerped(cameraTiltValue, wallRunSettings.cameraTiltLerpSpeed, dt);
                    return;
                }

                // Camera tilt on or off (value change every frame) / Camera tilt is fixed value
                if (Mathf.Abs(wallRunDirectionToForward) > 20)
                {
                    // Fixed tilt is a full ±cameraTiltAngle once the angle passes 20 degrees, and
                    // 0 otherwise.
                    var cameraTiltValue = Mathf.Sign(wallRunDirectionToForward) * wallRunSettings.cameraTiltAngle;
                    cameraController.SetCameraRootTiltLerped(cameraTiltValue, wallRunSettings.cameraTiltLerpSpeed, dt);
                    return;
                }

                // Camera tilt reset
                cameraController.SetCameraRootTiltLerped(0, wallRunSettings.cameraTiltResetLerpSpeed, dt);
                return;
            }

            // Camera tilt reset when not wall running
            cameraController.SetCameraRootTiltLerped(0, wallRunSettings.cameraTiltResetLerpSpeed, dt);
        }

        void HandleTacticalSprint(float dt)
        {
            if (currentControllerState != ControllerState.TacticalSprint)
                return;

            currentTacticalSprintTimer = currentTacticalSprintTimer + dt;
        }

        /// <summary>
        /// Lean is sampled from the held buttons every step, and left takes priority over right. An
        /// obstructed head position lerps back to the neutral pose instead of leaning.
        /// </summary>
        void HandleLeaning(float dt)
        {
            //Lean while wall running?
            if (!enableLeaning || currentControllerState == ControllerState.WallRun)
            {
                // While wall running, only the head offset resets. The roll is left to
                // HandleWallRun.
                cameraController.SetCameraRootOffsetLerped(Vector3.zero, leaningSettings.headOffsetResetLerpSpeed, dt);
                return;
            }


            if (characterInput.IsLeanLeftButtonBeingPressed())
            {
                // For a left lean, the head test sphere sits at the collider top, shifted by the
                // mirrored x offset plus the y and z offsets, with radius 0.35.
                if (!Physics.CheckSphere(GetColliderCeilPosition() - bodyTransform.right * leaningSettings.headOffset.x + bodyTransform.up * leaningSettings.headOffset.y + bodyTransform.forward * leaningSettings.headOffset.z, 0.35f, (int)leaningSettings.headObstacleLayerMask))
                {
                    cameraController.SetCameraRootTiltLerped(leaningSettings.cameraTiltAngle, leaningSettings.cameraTiltSpeed, dt);

                    cameraController.SetCameraRootOffsetLerped(new Vector3(-leaningSettings.headOffset.x, leaningSettings.headOffset.y, leaningSettings.headOffset.z), leaningSettings.headOffsetLerpSpeed, dt);
                }
                else
                {
                    cameraController.SetCameraRootTiltLerped(0f, leaningSettings.cameraTiltResetSpeed, dt);
                    cameraController.SetCameraRootOffsetLerped(Vector3.zero, leaningSettings.headOffsetResetLerpSpeed, dt);
                }
            }
            else if (characterInput.IsLeanRightButtonBeingPressed())
            {
                if (!Physics.CheckSphere(GetColliderCeilPosition() + bodyTransform.right * leaningSettings.headOffset.x + bodyTransform.up * leaningSettings.headOffset.y + bodyTransform.forward * leaningSettings.headOffset.z, 0.35f, (int)leaningSettings.headObstacleLayerMask))
                {
                    cameraController.SetCameraRootTiltLerped(-leaningSettings.cameraTiltAngle, leaningSettings.cameraTiltSpeed, dt);

                    cameraController.SetCameraRootOffsetLerped(leaningSettings.headOffset, leaningSettings.headOffsetLerpSpeed, dt);
                }
                else
                {
                    cameraController.SetCameraRootTiltLerped(0f, leaningSettings.cameraTiltResetSpeed, dt);
                    cameraController.SetCameraRootOffsetLerped(Vector3.zero, leaningSettings.headOffsetResetLerpSpeed, dt);
                }
            }
            else
            {
                cameraController.SetCameraRootTiltLerped(0f, leaningSettings.cameraTiltResetSpeed, dt);
                cameraController.SetCameraRootOffsetLerped(Vector3.zero, leaningSettings.headOffsetResetLerpSpeed, dt);
            }
        }

        void HandleZoom(float dt)
        {
            //Toggles can be changed during game session as well, so if zoom is not enabled just reset the camera FOV lerped in the case it was zooming in before the toggle change
            if (!zoomEnabled)
            {
                cameraController.ResetFOVLerped(zoomSettings.FOVResetLerpSpeed, dt);
                return;
            }

            if (characterInput.IsZoomButtonBeingPressed())
            {
                cameraController.SetFOVLerped(cameraController.GetDefaultFOV() - Camera.HorizontalToVerticalFieldOfView(zoomSettings.FOVWhileZooming, cameraController.GetCamera().aspect), zoomSettings.FOVLerpSpeed, dt);
            }
            else
            {
                cameraController.ResetFOVLerped(zoomSettings.FOVResetLerpSpeed, dt);
            }
        }

        /// <summary>
        /// Writes only movement.x and movement.z from input, per state. States without a branch,
        /// such as Climb, keep last step's horizontal values.
        /// </summary>
        void HandleMovementVelocity()
        {
            //We need to calculate directions before changing the movement vector because the movement is involved
            Vector3 movementInputDirection = InputToMovementDirection();

            float currentSpeed;

            //Handle the movement speed based on the current state
            if (currentControllerState == ControllerState.Proned)
            {
                // Prone uses a flat speed with no water or speed multipliers.
                currentSpeed = proneSettings.speed;

                movement.x = movementInputDirection.x * currentSpeed;
                movement.z = movementInputDirection.z * currentSpeed;
            }

            if (currentControllerState == ControllerState.TacticalSprint)
            {
                //Ground movement backwards
                if (vertical < 0)
                    currentSpeed = horizontalSpeedSettings.backwardsSpeed;

                //Ground movement strafe
                else if ((horizontal > 0.05f || horizontal < -0.05f))
                {
                    if (runSettings.canRunWhileStrafing && vertical > 0)
                        currentSpeed = tacticalSprintSettings.speed;
                    else
                        currentSpeed = horizontalSpeedSettings.defaultSpeed;
                }

                //Ground movement forward
                else
                    currentSpeed = tacticalSprintSettings.speed;

                movement.x = movementInputDirection.x * currentSpeed;
                movement.z = movementInputDirection.z * currentSpeed;
            }


            if (currentControllerState == ControllerState.Standing)
            {
                //Ground movement backwards
                if (vertical < 0)
                    currentSpeed = horizontalSpeedSettings.backwardsSpeed;

                else if (isRunning && enableRun)
                {
                    //Run Strafe
                    if ((horizontal > 0.05f || horizontal < -0.05f))
                    {
                        if (runSettings.canRunWhileStrafing && vertical > 0)
                            currentSpeed = runSettings.runSpeed;
                        else
                            currentSpeed = horizontalSpeedSettings.defaultSpeed;
                    }

                    //Run Forward
                    else
                        currentSpeed = runSettings.runSpeed;
                }

                else
                {
                    currentSpeed = horizontalSpeedSettings.defaultSpeed;
                }

                // Example: defaultSpeed 5 in water at factor 0.5 with a multiplier of 1 gives 2.5
                // units per second.
                currentSpeed *= horizontalSpeedSettings.speedMod_Water * GetSpeedMult();

                movement.x = movementInputDirection.x * currentSpeed;
                movement.z = movementInputDirection.z * currentSpeed;
            }

            if (currentControllerState == ControllerState.Crouched)
            {
                currentSpeed = crouchSettings.speed;

                movement.x = movementInputDirection.x * currentSpeed;
                movement.z = movementInputDirection.z * currentSpeed;
            }

            //Air movement (including wall run and ledge grab)
            if (currentControllerState == ControllerState.InAir)
            {
                // Air speed also takes the water and speed multipliers, and is then scaled by
                // airControl.
                currentSpeed = horizontalSpeedSettings.defaultSpeed * horizontalSpeedSettings.speedMod_Water * GetSpeedMult();

                movement.x = movementInputDirection.x * currentSpeed * jumpSettings.airControl;
                movement.z = movementInputDirection.z * currentSpeed * jumpSettings.airControl;
            }

            //Air movement (including wall run and ledge grab)
            if (currentControllerState == ControllerState.WallRun)
            {
                // Input is projected onto the wall plane, with a flat 3-unit bonus. For example, 5
                // × 1 × 1 + 3 gives 8 along the wall.
                Vector3 wallProjectionMovement = Vector3.ProjectOnPlane(movementInputDirection, currentWallRunNormal);

                currentSpeed = horizontalSpeedSettings.defaultSpeed * horizontalSpeedSettings.speedMod_Water * GetSpeedMult() + 3f;

                movement.x = wallProjectionMovement.x * currentSpeed;
                movement.z = wallProjectionMovement.z * currentSpeed;
            }
        }

        float GetSpeedMult()
        {
            // (1 + 0.1 × upgrade level + status effect) × the health multiplier. For example,
            // upgrade level 3, effect 0 and health 1 give 1.3.
            return ((1f + (0.1f * UpgradesData.instance.GetUpgrade_Int(16)) + (1f * StatusManager.instance.GetEffectState_Float(8))) * PlayerGarden.instance.healthyStateDecreaseMult);
        }

        void HandleJump(float dt)
        {
            // Jump force = jumpForce × (effect + 1) × longJump. For example, 10 × 1 × 2 on a pad
            // with multiplier 2 gives 20.
            float additionalJumpForceDueToFruitBuffs = 1f * (StatusManager.instance.GetEffectState_Float(9) + 1);
            float currentJumpForce = jumpSettings.jumpForce * additionalJumpForceDueToFruitBuffs * longJump;

            //Store the highest point when jumping as well as various other things. These variables will be used later in the code.
            if (previousVelocity.y >= 0 && velocity.y < 0)
                landPositionY = GetColliderCeilPosition().y;

            //Callback when land
            if (!previousIsGrounded && isGrounded)
            {
                // Landing and take-off are edges of isGrounded between steps. Both callbacks are
                // suppressed while the collider is morphing.
                if (callbacksEnabled && !isMorphingCollider)
                {
                    Land();
                }
            }

            //Callback when begin to jump
            if (previousIsGrounded && !isGrounded)
            {
                if (callbacksEnabled && !isMorphingCollider)
                {
                    BeginJump();
                }
            }

            // A ceiling within 0.05 above the head while rising cancels the upward speed.
            if (Physics.Raycast(new Ray(GetColliderCeilPosition(), bodyTransform.up), 0.05F, (int)ceilingDetectionLayerMask) && movement.y > 0)
            {
                jumpLocked = true;

                movement.y = 0;
            }

            if (isGrounded)
            {
                // Every grounded step clears the jump count and refreshes the coyote start time.
                ResetJumpsCount();

                // Standing still on the ground accumulates charge time, and any horizontal
                // movement cancels it.
                if (UpgradesData.instance.GetUpgrade_Bool(45))
                {
                    if (movement.x == 0 && movement.z == 0)
                    {
                        timeBeforeImpulse += Time.deltaTime;
                    }
                    else
                    {
                        if (timeBeforeImpulse > 0)
                        {
                            timeBeforeImpulse = 0;

                            PlayerGarden.instance.DoCamEffect_TP(new Vector3(0, 2f, 0), 4f);

                            canStartImpulse = false;
                        }
                    }
                }
            } else
            {
                // Leaving the ground also cancels a pending charge.
                if (UpgradesData.instance.GetUpgrade_Bool(45))
                {
                    if (timeBeforeImpulse > 0)
                    {
                        timeBeforeImpulse = 0;

                        PlayerGarden.instance.DoCamEffect_TP(new Vector3(0, 2f, 0), 4f);

                        canStartImpulse = false;
                    }
                }
            }

            // After 0.35 seconds standing still with the upgrade, the jump fires on release
            // instead of on press. The charge is read at that moment.
            if (UpgradesData.instance.GetUpgrade_Bool(45) && timeBeforeImpulse >= 0.35f)
            {
                if (canStartImpulse == false)
                {
                    canStartImpulse = true;
                    AudioManager2.instance.PlaySound("PlayerImpulseCanCharge");
                }

                if (isJumpButtonBeingPressed)
                {
                    timeForImpulse += Time.deltaTime;

                    // Holding jump raises the charge level at 0.5, 1.5 and 2.5 seconds, one level
                    // per threshold.
                    if (impulseState == 0 && timeForImpulse >= 0.5f && timeForImpulse < 1.5f)
                    {
                        impulseState = 1;
                        PlayerGarden.instance.DoCamEffect_TP(new Vector3(0, 1.4f, 0), 10f);

                        AudioManager2.instance.PlaySound_Pitch("PlayerImpulseTick", 0.4f);

                        CameraShake.instance.Add(0.3f, 0.2f, 0.2f);
                    }
                    else
                    if (impulseState == 1 && timeForImpulse >= 1.5f && timeForImpulse < 2.5f)
                    {
                        impulseState = 2;
                        PlayerGarden.instance.DoCamEffect_TP(new Vector3(0, 1.3f, 0), 10f);

                        AudioManager2.instance.PlaySound_Pitch("PlayerImpulseTick", 0.4f);

                        CameraShake.instance.Add(0.3f, 0.2f, 0.2f);
                    }
                    else
                    if (impulseState == 2 && timeForImpulse >= 2.5f && timeForImpulse < 3.5f)
                    {
                        impulseState = 3;
                        PlayerGarden.instance.DoCamEffect_TP(new Vector3(0, 1.2f, 0), 10f);

                        AudioManager2.instance.PlaySound_Pitch("PlayerImpulseTick", 0.4f);

                        CameraShake.instance.Add(0.3f, 0.2f, 0.2f);

                        AudioManager2.instance.PlaySound("PlayerImpulseReady");
                    }
                }

                if (isJumpButtonReleased)
                {
                    if (timeForImpulse >= 0.5f)
                    {
                        // Each charge level adds 4, so level 3 adds 12 on top of the normal force.
                        currentJumpForce += (impulseState * 4);

                        PlayerGarden.instance.AddStat_Stamina(-2f);
                        PlayerGarden.instance.DoCamEffect_TP_FadeOut(new Vector3(0, 0, 0), 15f, 1f, 0.5f);
                        AudioManager2.instance.PlaySound("PlayerImpulse");

                        JumpLogic(currentJumpForce, false);
                    }
                    else
                    {
                        JumpLogic(currentJumpForce, false);
                    }
                }
            }
            else
            {
                // The normal path needs a press of the jump button.
                JumpLogic(currentJumpForce, true);
            }

            // Caps upward speed after any jump path.
            if (movement.y > jumpSettings.verticalMaxSpeed)
                movement.y = jumpSettings.verticalMaxSpeed;
        }

        /// <summary>
        /// Only works while grounded. It casts up to the ceiling mask, then down from 25 units
        /// above that hit, and teleports onto the surface found with 5 units of upward speed.
        /// Otherwise it plays a cancel sound.
        /// </summary>
        public void DoHighJumpFromWand()
        {
            if (isGrounded)
            {
                float currentJumpForce = 5;

                Physics.Raycast(transform.position, Vector3.up, out RaycastHit hit, 100f, (int)ceilingDetectionLayerMask);

                if (hit.collider != null)
                {
                    Physics.Raycast(hit.point + new Vector3(0f, 25f, 0f), Vector3.down, out RaycastHit hit2, 100f, (int)ceilingDetectionLayerMask);

                    if (hit2.collider != null)
                    {
                        Teleport(hit2.point);
                        PlayerGarden.instance.DoCamEffect_TP_FadeOut(new Vector3(0, 1f, 0), 15f, 0.2f, 1f);
                        AudioManager2.instance.PlaySound("Item_SoarWand_Jump");
                        movement.y = currentJumpForce;

                        TryToJump();
                    }
                    else
                    {
                        AudioManager2.instance.PlaySound("Cancel");
                    }
                }
                else
                {
                    AudioManager2.instance.PlaySound("Cancel");
                }
            } else
            {
                AudioManager2.instance.PlaySound("Cancel");
            }
        }

        public void ResetMovementWhenCloseUI()
        {
            movement = Vector3.zero;
        }

        /// <summary>
        /// Runs every step in the normal path, so the charge fields are cleared on each step that
        /// is not in charged-jump mode.
        /// </summary>
        private void JumpLogic(float currentJumpSpeed, bool needButtonToJump)
        {
            AudioManager2.instance.ResetSound_Pitch("PlayerImpulseTick");

            timeToResetTimeForImpulse = 0;

            timeForImpulse = 0;
            impulseState = 0;
            canStartImpulse = false;

            if (isJumpButtonDown)
            {
                // The count rises on every press, even one that is then denied.
                currentJumpsCount++;

                if (currentJumpsCount <= jumpSettings.jumpsCount)
                    OnJumpsCountIncrease(currentJumpsCount);

                if (inWater)
                    PlayerGarden.instance.AddStat_Stamina(-2f);
            }

            if (isJumpButtonReleased)
            {
                // Releasing after exceeding the limit of 1 + upgrade level + effect sets
                // jumpLocked.
                if (currentJumpsCount > (1 + UpgradesData.instance.GetUpgrade_Int(34) + StatusManager.instance.GetEffectState_Int(14)))
                {
                    jumpLocked = true;
                }
                else
                {
                    currentJumpTimer = 0;
                }
            }

            // Change jump force for wall run
            if (currentControllerState == ControllerState.WallRun)
            {
                // A wall-run jump uses jumpForce × wallRunGravity / defaultGravityModifier, which
                // is 2.5 with the default settings.
                currentJumpSpeed = jumpSettings.jumpForce * wallRunSettings.wallRunGravity / defaultGravityModifier;
            }

            if (needButtonToJump)
            {
                if (isJumpButtonDown)
                {
                    // A jump is allowed when grounded, inside coyote time, or with a count from 1
                    // up to the limit. With limit 1, the first press is allowed, and a second
                    // press in the air gives count 2 and is denied.
                    if (isGrounded || IsJumpEdgeTimer() || (currentJumpsCount <= (1 + UpgradesData.instance.GetUpgrade_Int(34) + StatusManager.instance.GetEffectState_Int(14)) && currentJumpsCount > 0))
                        if (!(currentControllerState == ControllerState.Proned) && IsColliderSpaceFree(defaultColliderHeight * 1f))
                        {
                            GameStats.instance.AddStats(6, 1);

                            movement.y = currentJumpSpeed;
                            TryToJump();

                            return;
                        }
                }

                // Clearing this on every step without a jump lets AddGravity and ApplyMovement
                // resume pinning the character down.
                isTryingToJump = false;
            }
            else
            {
                if (isGrounded || IsJumpEdgeTimer() || (currentJumpsCount <= (1 + UpgradesData.instance.GetUpgrade_Int(34) + StatusManager.instance.GetEffectState_Int(14)) && currentJumpsCount > 0))
                    if (!(currentControllerState == ControllerState.Proned) && IsColliderSpaceFree(defaultColliderHeight * 1f))
                    {
                        GameStats.instance.AddStats(6, 1);
                        movement.y = currentJumpSpeed;
                        TryToJump();

                        return;
                    }

                isTryingToJump = false;
            }
        }

        /// <summary>
        /// Shrinks the collider instantly to the air height. ResizeCollider lifts the transform by
        /// the lost height, so a 2-unit collider shrinking to 1 rises 1 unit.
        /// </summary>
        public void TryToJump()
        {
            isTryingToJump = true;

            StopColliderHeightAutoLerp();
            ResizeCollider(jumpSettings.inAirColliderHeight);
            longJump = 1f;
        }

        /// <summary>
        /// Also stamps lastTimeGrounded, which starts the coyote window.
        /// </summary>
        private void ResetJumpsCount()
        {
            currentJumpTimer = 0;

            jumpLocked = false;
            
            lastTimeGrounded = Time.time;
            currentJumpsCount = 0;
        }

        /// <summary>
        /// Picks the gravity multiplier for this step: the glide value, the wall-run values or the
        /// default.
        /// </summary>
        void HandleGravityModifier()
        {
            if (currentControllerState == ControllerState.InAir)
            {
                // Gliding needs the upgrade, the jump key held while falling in the air, and
                // stamina above 0.
                if (UpgradesData.instance.GetUpgrade_Bool(33) && CharacterInput.instance.GetKeyState_Pressed("Jump") && movement.y < 0)
                {
                    if (PlayerGarden.instance.statCurrStamina <= 0)
                    {
                        DeathManager.instance.DoFlash(1);
                    } else
                    {
                        if (!isGliding)
                        {
                            AudioManager2.instance.PlaySound("PlayerGlide");
                            sfx_Gliding.Play();
                        }

                        isGliding = true;

                        gravityModifier = 1f;

                        // Drains 1 stamina per second. The early return keeps the glide modifier
                        // instead of the default.
                        PlayerGarden.instance.AddStat_Stamina(-Time.deltaTime * 1f);
                        return;
                    }
                } else
                {
                    if (isGliding)
                    {
                        sfx_Gliding.Stop();
                    }

                    isGliding = false;
                }
            } else
            {
                if (isGliding)
                {
                    sfx_Gliding.Stop();
                }

                isGliding = false;
            }

            if (currentControllerState == ControllerState.WallRun)
            {
                // Wall runs fall more slowly while there is movement input.
                if (InputToMovementDirection().sqrMagnitude > 0.01f)
                    gravityModifier = wallRunSettings.wallRunGravityWhileMoving;

                else
                    gravityModifier = wallRunSettings.wallRunGravity;

                return;
            }

            gravityModifier = defaultGravityModifier;
        }

        /// <summary>
        /// Applies gravity only in the air. On the ground it holds a small downward speed unless a
        /// jump is underway.
        /// </summary>
        void AddGravity(float dt)
        {
            if (currentControllerState == ControllerState.Grappling)
            {
                return;
            }

            if (!isGrounded)
            {
                if (isGliding)
                {
                    // Example with gravity -9.81, modifier 2 and dt 0.02: movement.y drops by
                    // about 0.39 per step.
                    movement.y -= -Physics.gravity.y * gravityModifier * dt;
                    // Limit gliding
                    if (movement.y < -1.2f)
                    {
                        // A glide can never fall faster than 1.2 units per second.
                        movement.y = -1.2f;
                    }

                } else
                {
                    movement.y -= -Physics.gravity.y * gravityModifier * dt;
                }
            }
            else
            {
                // A small constant downward speed replaces any accumulated fall speed while
                // standing.
                if (!isTryingToJump)
                    movement.y = -0.1f;
            }
        }

        /// <summary>
        /// Updates momentum per state: pull while grappled, slope acceleration or friction while
        /// sliding, air friction, and ground deceleration. The result is then clamped to
        /// horizontalMaxSpeed.
        /// </summary>
        void HandleMomentum(float dt)
        {
            //GRAPPLING
            if (currentControllerState == ControllerState.Grappling)
            {
                // The pull grows with time held: speedWhileHooked × dt × seconds grappled.
                momentum += grapplingDirection * grapplingHookSettings.speedWhileHooked * dt * grapplingCurrentTimer;

                momentum += Vector3.ProjectOnPlane(cameraTransform.right, tr.up).normalized * horizontal * grapplingHookSettings.horizontalControlStrength * dt;

                releasedMomentum = momentum;
            }

            //SLIDING
            if (currentControllerState == ControllerState.Sliding)
            {
                Vector3 groundTangentDirection = Vector3.ProjectOnPlane(-tr.up, currentGroundNormal).normalized;

                Vector3 cameraToGroundProjection = Vector3.ProjectOnPlane(cameraTransform.forward, currentGroundNormal).normalized;

                // The downhill test looks only at the sign of the tangent's x or z. Otherwise,
                // ground friction plus a camera-angle friction slow the slide.
                if (groundTangentDirection.x < 0 || groundTangentDirection.z < 0)
                {
                    momentum += groundTangentDirection * dt * dt * slideSettings.slideGravity;
                }
                else
                {
                    momentum = IncrementVectorTowardTargetVector(momentum, slideSettings.groundFriction, dt, Vector3.zero);
                    // Camera friction is the angle × factor. Looking 90 degrees off the slide
                    // direction with factor 0.1 adds 9 units per second of slowing.
                    momentum = IncrementVectorTowardTargetVector(momentum, Vector3.Angle(momentum.normalized, cameraToGroundProjection) * slideSettings.cameraRotationFrictionFactor, dt, Vector3.zero);
                }

                momentum += Vector3.ProjectOnPlane(cameraTransform.right, tr.up).normalized * horizontal * horizontalSpeedSettings.defaultSpeed * slideSettings.horizontalControl * dt;

                momentum.y = 0;

                releasedMomentum = momentum;
            }

            //IN AIR
            if (currentControllerState == ControllerState.InAir)
            {
                // Airborne momentum decays at airMomentumFriction. Once it is nearly zero, it is
                // reseeded from the current horizontal movement.
                if (momentum.sqrMagnitude > 0.01f)
                {
                    momentum = IncrementVectorTowardTargetVector(momentum, jumpSettings.airMomentumFriction, dt, Vector3.zero);

                    //Release momentum when losing horizontal control. Magnitude value sum when falling
                    releasedMomentum = momentum;
                }
                else
                {
                    momentum = releasedMomentum = new Vector3(movement.x, 0f, movement.z);
                }
            }

            //Apply friction or deceleration to momentum. This action is done only when the character starts to decelerate at 'isMoving' is false in a specific controller state
            if ((currentControllerState == ControllerState.Standing || currentControllerState == ControllerState.Crouched || currentControllerState == ControllerState.TacticalSprint || currentControllerState == ControllerState.Proned))
            {
                // With no input on the ground, momentum decelerates and is released into the move.
                // With input, momentum just mirrors last step's horizontal movement and nothing is
                // released.
                if (InputToMovementDirection().sqrMagnitude < 0.01f)
                {
                    // Friction
                    momentum = IncrementVectorTowardTargetVector(momentum, 1f / Mathf.Max(0.01f, horizontalSpeedSettings.movementDeceleration), dt, Vector3.zero);

                    //Momentum is the momentum when decelerating ends
                    releasedMomentum = momentum;
                }
                else
                {
                    //Reset momentum only when is moving on the ground
                    Vector3 momentumWithoutVerticalMagnitude = previousMovement - ExtractDotVector(previousMovement, tr.up);

                    momentum = momentumWithoutVerticalMagnitude;

                    releasedMomentum = Vector3.zero;
                }
            }

            momentum = Vector3.ClampMagnitude(momentum, horizontalSpeedSettings.horizontalMaxSpeed);
        }

        /// <summary>
        /// Combines movement and released momentum according to the state. It then clamps
        /// horizontal speed, caps upward speed and calls Move once with the displacement for dt.
        /// </summary>
        void ApplyMovement(float dt)
        {
            Vector3 finalMovement = Vector3.zero;

            if (currentControllerState == ControllerState.Standing || currentControllerState == ControllerState.Crouched)
            {
                finalMovement = movement + releasedMomentum;
            }

            if (currentControllerState == ControllerState.InAir)
            {
                // In the air, only half of the released momentum is added.
                finalMovement = movement + releasedMomentum / 2f;
            }

            if (currentControllerState == ControllerState.Proned)
            {
                // Apply momentum
                Vector3 flattenMovement = movement + releasedMomentum;

                // Limit proned speed
                Vector3 currentMovementOffset = ExtractDotVector(flattenMovement, Vector3.up);

                // Prone keeps its vertical part but clamps the horizontal part to the prone speed.
                Vector3 clampedMovement = Vector3.ClampMagnitude(flattenMovement - currentMovementOffset, proneSettings.speed);

                finalMovement = currentMovementOffset + clampedMovement;
            }

            if (currentControllerState == ControllerState.WallRun)
            {
                // Wall runs use movement alone and ignore momentum.
                finalMovement = movement;
            }


            // Force the CharacterController.isGrounded to keep updating while standing, making the ground raycasts more stable
            if (isGrounded && !isTryingToJump && !isGrappled && currentControllerState != ControllerState.Climb)
            {
                // A steady -1 keeps the controller touching the ground, so isGrounded stays stable
                // between frames.
                finalMovement.y = -1;
            }

            Vector3 verticalMovement = ExtractDotVector(finalMovement, Vector3.up);

            Vector3 horizontalMovement = Vector3.ClampMagnitude(finalMovement - verticalMovement, horizontalSpeedSettings.horizontalMaxSpeed);

            finalMovement = verticalMovement + horizontalMovement;


            if (finalMovement.y > jumpSettings.verticalMaxSpeed)
                finalMovement.y = jumpSettings.verticalMaxSpeed;

            // Move takes a displacement, so the velocity is multiplied by dt.
            characterController.Move(finalMovement * dt);
        }

        /// <summary>
        /// On a platform, it applies the platform's motion since the last snapshot and then
        /// re-snapshots. Off a platform, the last displacement keeps moving the character while it
        /// fades.
        /// </summary>
        void HandlePlatforms()
        {
            //Update the position when standing on a moving platform
            if (standingPlatform != null)
            {
                // The old platform-local point, seen through the platform's current transform,
                // gives the platform's displacement.
                Vector3 newGlobalPlatformPoint = standingPlatform.TransformPoint(currentLocalPositionInStandingPlaform);

                relativeMovementOnStandingPlatform = (newGlobalPlatformPoint - currentPositionInStandingPlaform);

                if (relativeMovementOnStandingPlatform.magnitude > 0.001f)
                {
                    Teleport(tr.position + relativeMovementOnStandingPlatform);
                }

                //Update the rotation when standing on a moving platform
                Quaternion newGlobalRotation = standingPlatform.rotation * currentLocalRotationInStandingPlatform * Quaternion.Inverse(currentRotationInStandingPlatform);

                // Removes any tilt, so only the platform's yaw is carried to the character.
                newGlobalRotation = Quaternion.FromToRotation(newGlobalRotation * Vector3.up, Vector3.up) * newGlobalRotation;

                transform.rotation = newGlobalRotation * transform.rotation;
                transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

                // Re-snapshotting makes the next frame measure only new platform motion.
                UpdateMovingPlatformTransform();
            }
            else
            {
                // The carried motion fades by dt each frame. For example, 0.1 at dt 0.016 becomes
                // about 0.098, and it stops once below 0.01.
                if (relativeMovementOnStandingPlatform.magnitude > 0.01f)
                {
                    //Smooth delta movement shifting
                    relativeMovementOnStandingPlatform = Vector3.Lerp(relativeMovementOnStandingPlatform, Vector3.zero, Time.deltaTime);

                    //Move character controller according to relative delta movement
                    Teleport(tr.position + relativeMovementOnStandingPlatform);
                }
            }
        }

        //Make the character fall when it's on edge
        private void HandleEdgeFalling()
        {
            // Runs only in the playable menu states, and only when the controller reports ground
            // that the short ray does not see.
            if (PlayerGarden.instance.inMenu == -1 || PlayerGarden.instance.inMenu == 3)
            {
                if (!raycastIsGrounded && characterController.isGrounded && !isClimbingAnimation)
                {
                    //Check if there is no ground in front of the character using a sphere cast in the character's velocity direction
                    if (Physics.SphereCast(GetTransformOrigin() + characterController.center, characterController.radius - characterController.skinWidth, Vector3.down, out RaycastHit groundHit, characterController.height * 0.7f))
                    {
                        // Flat ground gives up + down = zero, which normalises to zero and adds no
                        // push. A tilted surface gives a direction down and away from the edge.
                        edgeFallDirection = (groundHit.normal + Vector3.down).normalized;

                        //Add momentum when falling over an edge
                        AddMomentum(edgeFallDirection * edgeFallFactor * Time.deltaTime);
                    }
                }
            }
        }

        /// <summary>
        /// Disabling the controller around the assignment keeps it from overriding the new
        /// transform position.
        /// </summary>
        public void Teleport(Vector3 worldPosition)
        {
            characterController.enabled = false;

            tr.position = worldPosition;

            characterController.enabled = true;
        }

        private void TryPushObject(ControllerColliderHit hit)
        {
            Rigidbody body = hit.collider.attachedRigidbody;
            if (body == null || body.isKinematic) return;

            // Steeply downward contacts (move y below -0.3), such as landing on an object, do not
            // push it.
            if (hit.moveDirection.y < -0.3) return;

            Vector3 pushDirection = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);
            // The push is horizontal only, applied at the contact point with force
            // collisionPushPower times the move direction.
            body.AddForceAtPosition(pushDirection * collisionPushPower, hit.point);
        }

        /// <summary>
        /// Also clears the morphing flag, so callers may resize directly afterwards.
        /// </summary>
        public void StopColliderHeightAutoLerp()
        {
            // This stops only the height lerp coroutine.
            if (colliderHeightCoroutine != null)
                StopCoroutine(colliderHeightCoroutine);
            colliderHeightCoroutine = null;

            isMorphingCollider = false;
        }

        /// <summary>
        /// Two-argument calls bind to this overload, since C# prefers a candidate with no omitted
        /// optional parameters. It never shifts the transform.
        /// </summary>
        public void SetColliderHeightAutoLerp(float target, float morphSpeed)
        {
            StopColliderHeightAutoLerp();

            colliderHeightCoroutine = StartCoroutine(Co_SetColliderHeight(target, morphSpeed, resize: false));
        }

        public void SetColliderHeightAutoLerp(float target, float speed, bool resize = false)
        {
            StopColliderHeightAutoLerp();

            colliderHeightCoroutine = StartCoroutine(Co_SetColliderHeight(target, speed, resize));
        }

        /// <summary>
        /// Steps the height toward the target at speed units per second. For example, from 2 to 1.2
        /// at speed 10 and dt 0.02, it moves 0.2 per frame and arrives in 4 frames.
        /// </summary>
        private IEnumerator Co_SetColliderHeight(float target, float speed, bool resize)
        {
            const float threshold = 0.001f;

            isMorphingCollider = true;

            while (Mathf.Abs(characterController.height - target) > threshold)
            {
                float previousHeight = characterController.height;

                float newHeight = Mathf.MoveTowards(characterController.height, target, speed * Time.deltaTime);

                // Radius follows the height, so a short collider never exceeds half its height.
                characterController.radius = Mathf.Min(newHeight / 2f, colliderMaxRadius);

                characterController.height = newHeight;

                // Moving the centre to half the height keeps the capsule bottom at the transform.
                characterController.center = new Vector3(characterController.center.x, characterController.height / 2f, characterController.center.z);

                // With resize on, the transform moves opposite to the height change, so the
                // capsule top stays at the same world height.
                if (resize)
                {
                    if (characterController.height < previousHeight)
                    {
                        Teleport(tr.position + Vector3.up * (previousHeight - characterController.height));
                    }
                    else
                    {
                        Teleport(tr.position - Vector3.up * (characterController.height - previousHeight));
                    }
                }

                yield return null;
            }

            // Snaps to the exact target, because the loop stops within 0.001 of it.
            characterController.height = target;

            isMorphingCollider = false;
        }


        /// <summary>
        /// An instant resize that also raises OnColliderResized.
        /// </summary>
        private void ResizeCollider(float newHeight)
        {
            StopColliderHeightAutoLerp();

            float previousHeight = characterController.height;

            characterController.radius = Mathf.Min(newHeight / 2f, colliderMaxRadius);

            characterController.height = newHeight;

            characterController.center = new Vector3(characterController.center.x, characterController.height / 2f, characterController.center.z);


            if (characterController.height < previousHeight)
            {
                // Shrinking lifts the transform by the lost height, which keeps the capsule top in
                // place.
                Teleport(tr.position + (Vector3.up * (previousHeight - characterController.height)));
            }
            else
            {
                Teleport(tr.position + (Vector3.up * (characterController.height - previousHeight)));
            }

            OnColliderResized();
        }
        #region Momentum

        //Set the momentum vector
        public void SetMomentum(Vector3 newMomentum)
        {
            momentum = newMomentum;
        }

        //Add to the momentum vector
        public void AddMomentum(Vector3 addMomentum)
        {
            // Pushes are ignored once momentum exceeds 6, so edge falls cannot stack without
            // bound.
            if (momentum.magnitude <= 6f)
                momentum += addMomentum;
        }
        #endregion

        #region Getters
        public Vector3 GetPosition()
        {
            return tr.position;
        }

        private float CalculateSlope(Vector3 normal)
        {
            return Vector3.Angle(normal, Vector3.up);
        }

        public Vector3 GetVelocity()
        {
            return velocity;
        }

        public bool IsGrounded()
        {
            return isGrounded;
        }

        /// <summary>
        /// Tests a capsule from 0.25 + radius above the base to targetHeight - radius against the
        /// ceiling mask. For example, height 2 with radius 0.5 spans base+0.75 to base+1.5. The
        /// computed radius is also written to the controller.
        /// </summary>
        public bool IsColliderSpaceFree(float targetHeight)
        {
            float radius = characterController.radius = Mathf.Min(targetHeight / 2f, colliderMaxRadius);

            Vector3 checkPoint1 = (GetColliderBasePosition() + Vector3.up * radius) + Vector3.up * 0.25f;

            Vector3 checkPoint2 = (GetColliderBasePosition() + Vector3.up * targetHeight) - Vector3.up * radius;


            climbGizmosP1 = checkPoint1;
            climbGizmosP2 = checkPoint2;


            if (Physics.CheckCapsule(checkPoint1, checkPoint2, characterController.radius, (int)ceilingDetectionLayerMask))
            {
                return false;
            }

            return true;
        }

        public Vector3 GetColliderBasePosition()
        {
            // World position of the capsule's bottom point.
            return tr.TransformPoint(characterController.center - Vector3.up * characterController.height / 2);
        }

        public Vector3 GetColliderCenterPosition()
        {
            return tr.TransformPoint(characterController.center);
        }

        public Vector3 GetColliderCeilPosition()
        {
            return transform.TransformPoint((characterController.center + Vector3.up * characterController.height / 2));
        }

        public Vector3 GetColliderCeilPositionLocal()
        {
            return characterController.center + Vector3.up * characterController.height / 2;
        }

        private Vector3 GetTransformOrigin()
        {
            // Rays start 0.05 above the capsule bottom rather than exactly at it.
            return GetColliderBasePosition() + (Vector3.up * 0.05f);
        }

        private Vector3 GetGrapplingLineStartPosition()
        {
            return grapplingHookSettings.lineRendererStartPositionTransform.position;
        }
        #endregion

        #region Custom Methods/Checks
        /// <summary>
        /// Needs forward input while airborne or pressing jump, unless autoClimb is set. It finds a
        /// steep wall ahead, a clear height above it, a ledge top and space for the air-height
        /// collider, then records the climb path.
        /// </summary>
        private bool CheckClimb(bool autoClimb = false)
        {
            if (((vertical > 0 && (!isGrounded || isJumpButtonDown)) | autoClimb))
            {
                Vector3 p1 = GetColliderBasePosition() + Vector3.up * characterController.radius;

                Vector3 p2 = GetColliderBasePosition() + Vector3.up * characterController.height - Vector3.up * characterController.radius;

                // Casts the current capsule forward up to maxDistanceFromClimbableObject on the
                // climbable mask.
                if (Physics.CapsuleCast(p1, p2, characterController.radius, bodyTransform.forward, out RaycastHit checkHit, climbSettings.maxDistanceFromClimbableObject, (int)climbSettings.climbableObjectLayerMask))
                {
                    // Only walls steeper than 80 degrees count as climbable faces.
                    if (CalculateSlope(checkHit.normal) > 80)
                    {
                        int heightSubDivisions = 5;
                        for (int i = 0; i < heightSubDivisions; i++)
                        {
                            // Rays rise from stepOffset + 0.01 in fifths of maxHeight. With
                            // maxHeight 2.5, the extra offsets are 0, 0.5, 1.0, 1.5 and 2.0.
                            Ray hLine = new Ray(GetColliderBasePosition() + Vector3.up * (characterController.stepOffset + 0.01f + climbSettings.maxHeight * i / heightSubDivisions), bodyTransform.forward);

                            float obstacleWidthCheckDistance = climbSettings.maxDistanceFromClimbableObject + 0.01f + characterController.radius;

                            Debug.DrawRay(hLine.origin, hLine.direction * obstacleWidthCheckDistance, Color.red);

                            // The first height whose forward ray is clear is taken as being above
                            // the obstacle top.
                            if (!Physics.Raycast(hLine, obstacleWidthCheckDistance, (int)climbSettings.climbableObjectLayerMask)) //First forward raycast eureka
                            {
                                //Calculate height to add considering inAirHeight, slope and radius
                                float radius = characterController.radius = Mathf.Min(jumpSettings.inAirColliderHeight / 2f, colliderMaxRadius);

                                // The probe radius uses half the air height and is also written to
                                // the controller. Eight downward rays then step forward along the
                                // clear ray.
                                int widthSubDivisions = 8;
                                for (int j = 1; j <= widthSubDivisions; j++)
                                {
                                    //Check if there is free space above the obstacle surface. This raycast is used for calculating the distance from the bottom of the obstacle to the surface of it.
                                    Ray heightCheckRay = new Ray(hLine.origin + hLine.direction * obstacleWidthCheckDistance * j / widthSubDivisions, Vector3.down);

                                    Debug.DrawRay(heightCheckRay.origin, heightCheckRay.direction, Color.cyan);

                                    // Each downward ray is as long as the clear ray's height above
                                    // the base, so it looks for a ledge top between that height
                                    // and the feet.
                                    if (Physics.Raycast(heightCheckRay, out RaycastHit heightCheckHit, Mathf.Abs(hLine.origin.y - GetColliderBasePosition().y), (int)climbSettings.climbableObjectLayerMask))
                                    {
                                        //Query the height by attempting to climb the edge just found and determining it's height. The perfect degree to raycast down from is that of the inverse normal of the surface below your attempted handholds.
                                        Vector3 possibleHandHold = heightCheckHit.point;

                                        //height to add = radius2IneAirHeight where height = nextClimbPosOnRay and angle = the normal of the obstacle surface
                                        float heightToAdd = radius * Mathf.Sin(0.017453292f * (CalculateSlope(heightCheckHit.normal))) / Mathf.Sin(0.017453292f * (90 - CalculateSlope(heightCheckHit.normal)));

                                        // heightToAdd works out to radius × tan(slope). For
                                        // example, a radius of 0.5 on a 30-degree top adds about
                                        // 0.29.
                                        Vector3 checkPoint1 = new Vector3(possibleHandHold.x, possibleHandHold.y + 0.05f + radius + heightToAdd, possibleHandHold.z);

                                        Vector3 checkPoint2 = new Vector3(possibleHandHold.x, possibleHandHold.y + 0.05f + jumpSettings.inAirColliderHeight - radius, possibleHandHold.z);

                                        if (!Physics.CheckCapsule(checkPoint1, checkPoint2, radius + 0.01f, (int)climbSettings.climbableObjectLayerMask))
                                        {
                                            //A sphere cast may function better. For this, have the sphere cast move up from the base of the character to the estimated position to ensure that the ledge can be passed
                                            Vector3 origin = GetColliderCeilPosition();

                                            // The head must have a clear line up to half the
                                            // standing height above the ledge.
                                            Vector3 target = origin + Vector3.up * (possibleHandHold.y - origin.y + defaultColliderHeight / 2);

                                            if (!Physics.Linecast(origin, target, (int)climbSettings.climbableObjectLayerMask))
                                            {
                                                StopColliderHeightAutoLerp();

                                                ResizeCollider(jumpSettings.inAirColliderHeight);

                                                climbEndPoint = heightCheckHit.point;

                                                climbStartPoint = tr.position;

                                                climbStartDistanceSqr = (climbStartPoint - climbEndPoint).sqrMagnitude;

                                                // Duration scales with squared distance. With
                                                // maxDuration 2 and durationMaxDistance 3, a start
                                                // 4.5 units² away gives 2 × 4.5 / 9 = 1 second,
                                                // capped at 2.
                                                climbDuration = Mathf.Min(climbSettings.maxDuration * (climbStartDistanceSqr / (climbSettings.durationMaxDistance * climbSettings.durationMaxDistance)), climbSettings.maxDuration);

                                                climbTarget = heightCheckHit.collider.transform;

                                                climbEndPointRelativeToTarget = climbTarget.InverseTransformPoint(climbEndPoint);

                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        private bool IsJumpEdgeTimer()
        {
            // With coyoteTime 0.15, a jump is still accepted up to 0.15 seconds after the last
            // grounded step.
            return Time.time < lastTimeGrounded + jumpSettings.coyoteTime;
        }

        public bool IsGrapplingOnCooldown()
        {
            // The cooldown runs from the launch itself, whether or not the line hits anything.
            return lastTimeGrappling + grapplingHookSettings.cooldown > Time.time;
        }

        private bool IsTacticalSprintDurationOver()
        {
            return currentTacticalSprintTimer >= tacticalSprintSettings.duration;
        }

        private bool CheckWallRunRaycast(Vector3 direction, out Ray ray, out RaycastHit hit)
        {
            ray = new Ray(GetColliderCenterPosition(), direction);

            // A 0.25 sphere cast from the collider centre with 0.1 more reach than attaching uses.
            return Physics.SphereCast(ray, 0.25f, out hit, wallRunSettings.attachMinDistanceCondition + 0.1f, (int)wallRunSettings.walkableObjectLayerMask);
        }

        public void Setup_WallRun()
        {
        }

        public void Setup_WallSlide()
        {
        }

        #region Character Events
        private void BeginJump()
        {
            if (currentControllerState == ControllerState.Sliding)
                OnEndSlide();

            //To avoid possible spam of jump callbacks
            if (lastTimeJump + jumpEventCooldown < Time.time)
            {
                // OnJump is raised at most once per jumpEventCooldown, even if take-off edges
                // repeat.
                lastTimeJump = Time.time;
                OnJump();
            }
        }

        private void Land()
        {
            if (currentControllerState == ControllerState.Sliding)
            {
                OnBeginSlide();
            }
            else
            {
                // Reports the fall height. For example, an apex head height of 12.0 landing at 9.5
                // gives 2.5.
                OnLand(Mathf.Abs(landPositionY - GetColliderCeilPosition().y));
            }
        }

        /// <summary>
        /// Stores the character pose both in world space and relative to the platform, so
        /// HandlePlatforms can derive the platform's motion later.
        /// </summary>
        private void UpdateMovingPlatformTransform()
        {
            currentPositionInStandingPlaform = transform.position;

            currentLocalPositionInStandingPlaform = standingPlatform.InverseTransformPoint(transform.position);

            currentRotationInStandingPlatform = transform.rotation;

            currentLocalRotationInStandingPlatform = Quaternion.Inverse(standingPlatform.rotation) * transform.rotation;
        }
        #endregion

        #region Grappling Methods

        /// <summary>
        /// Shows the line and hook while the line travels or the character is grappled. Points are
        /// laid along a straight line plus a sine wave whose amplitude is the spring value.
        /// </summary>
        private void DrawGrapplingLine(float dt)
        {
            if (grapplingLine != null)
            {
                grapplingLine.enabled = grapplingDestinationPoint != null || isGrappled;

                grapplingLineHook.SetActive(grapplingLine.enabled);

                //Draw grappling line
                if (grapplingLine.enabled)
                {
                    // A position count of 0 marks a fresh launch, since GrapplingLineBegin clears
                    // it. That is when the spring gets its initial velocity.
                    if (grapplingLine.positionCount == 0)
                    {
                        grapplingLineSpring.SetVelocity(grapplingHookSettings.lineRendererWaveStrength);

                        grapplingLine.positionCount = grapplingHookSettings.lineRendererSegmentCount + 1;
                    }

                    grapplingLineSpring.SetDamper(grapplingLineRendererDamper);

                    grapplingLineSpring.SetStrength(grapplingHookSettings.lineRendererWaveStiffness);

                    grapplingLineSpring.Update(dt);

                    // The visible end is pulled back along the line by hookOffsetFromTarget.
                    Vector3 grapplingPointScaled = grapplingCurrentPoint - (grapplingCurrentPoint - GetGrapplingLineStartPosition()).normalized * grapplingHookSettings.hookOffsetFromTarget;

                    Vector3 grapplingLineStartPosition = GetGrapplingLineStartPosition();

                    // A vector perpendicular to the line, used as the wave's offset direction.
                    Vector3 up = Quaternion.LookRotation((grapplingPointScaled - grapplingLineStartPosition).normalized) * Vector3.up;

                    if (grapplingLineSegmentsPositions == null)
                    {
                        grapplingLineSegmentsPositions = new Vector3[grapplingHookSettings.lineRendererSegmentCount + 1];
                    }

                    for (int i = 0; i < grapplingHookSettings.lineRendererSegmentCount + 1; i++)
                    {
                        float delta = (float)i / ((float)grapplingHookSettings.lineRendererSegmentCount);

                        Vector3 offset = up * grapplingLineRendererWaveHeight * Mathf.Sin(delta * grapplingHookSettings.lineRendererWaveCount * Mathf.PI) * grapplingLineSpring.Value;

                        Vector3 nextGrapplingLinePosition = Vector3.Lerp(grapplingLineStartPosition, grapplingPointScaled, delta);

                        grapplingLine.SetPosition(i, nextGrapplingLinePosition + offset);

                        // The stored positions have no wave offset, so the hook sits on the
                        // straight line end.
                        grapplingLineSegmentsPositions[i] = nextGrapplingLinePosition;
                    }

                    grapplingLineHook.transform.position = grapplingLineSegmentsPositions[grapplingLineSegmentsPositions.Length - 1];
                }
            }
        }

        /// <summary>
        /// Starts the cooldown and the launch toward target, creating the line object and hook once
        /// and reusing them on later launches.
        /// </summary>
        private void GrapplingLineBegin(Vector3 target)
        {
            lastTimeGrappling = Time.time;

            grapplingCurrentPoint = GetGrapplingLineStartPosition();

            grapplingDestinationPoint = target;

            grapplingStartDistanceSqr = (grapplingCurrentPoint - grapplingDestinationPoint.Value).sqrMagnitude;

            if (grapplingLine == null)
            {
                grapplingLine = new GameObject("Grappling Hook Line").AddComponent<LineRenderer>();

                grapplingLine.material = grapplingHookSettings.lineRendererMaterial;

                grapplingLine.startWidth = grapplingHookSettings.lineRendererWidth;

                grapplingLine.endWidth = grapplingHookSettings.lineRendererWidth;

                grapplingLine.textureMode = LineTextureMode.Tile;

                grapplingLine.alignment = LineAlignment.View;

                grapplingLine.generateLightingData = true;

                grapplingLine.positionCount = (grapplingHookSettings.lineRendererSegmentCount + 1);


                grapplingLineHook = Instantiate(grapplingHookSettings.hookPrefab, grapplingLine.transform);
            }

            grapplingLineSpring.Reset();

            // Clearing the points makes the next DrawGrapplingLine treat this as a fresh launch.
            if (grapplingLine.positionCount > 0)
            {
                grapplingLine.positionCount = 0;
            }

            grapplingLineHook.transform.rotation = Quaternion.LookRotation((grapplingDestinationPoint.Value - grapplingCurrentPoint).normalized, Vector3.up);


            OnBeginGrapplingLine();
        }

        public float GetLastTimeGrappling()
        {
            return lastTimeGrappling;
        }
        #endregion

        #region Inputs

        /// <summary>
        /// Combines both axes along the flattened camera axes and normalises the result. A diagonal
        /// is therefore length 1, and any non-zero stick tilt gives full length.
        /// </summary>
        private Vector3 InputToMovementDirection()
        {
            Vector3 movementInputDirection = Vector3.zero;

            movementInputDirection = movementInputDirection + Vector3.ProjectOnPlane(cameraTransform.right, tr.up).normalized * horizontal;

            movementInputDirection = movementInputDirection + Vector3.ProjectOnPlane(cameraTransform.forward, tr.up).normalized * vertical;

            movementInputDirection.y = 0;

            movementInputDirection.Normalize();

            return movementInputDirection;
        }

        public Vector2 GetInputDirection()
        {
            return new Vector2(horizontal, vertical);
        }
        private bool IsSlidingButtonPressedDown()
        {
            return isSliding && !previousIsSliding;
        }

        public float GetCurrentSpeedSqr()
        {
            return velocity.sqrMagnitude;
        }

        public bool IsTryingToJumpThisFrame()
        {
            return isTryingToJump;
        }
        #endregion

        #region Maths
        public Vector3 IncrementVectorTowardTargetVector(Vector3 _currentVector, float _speed, float _deltaTime, Vector3 _targetVector)
        {
            // Moves at most speed × deltaTime toward the target and never overshoots it.
            return Vector3.MoveTowards(_currentVector, _targetVector, _speed * _deltaTime);
        }
        public Vector3 ExtractDotVector(Vector3 _vector, Vector3 _direction)
        {
            // Normalises only when not already unit length. For example, vector (3,4,0) onto
            // (0,2,0) gives (0,4,0).
            if (_direction.sqrMagnitude != 1)
                _direction.Normalize();

            float amount = Vector3.Dot(_vector, _direction);

            return _direction * amount;
        }
        public static float SignedAngle360(Vector3 from, Vector3 to, Vector3 normal)
        {
            float coneAngle = Vector3.SignedAngle(from, to, normal);

            if (coneAngle < 0)
            {
                // Maps negative angles into 0–360. For example, -30 becomes 330.
                coneAngle = 360f - (coneAngle * -1f);
            }

            return coneAngle;
        }
        public static bool ConeCast(Ray ray, float maxRadius, out RaycastHit hit, float maxDistance, float coneAngle, int layerMask)
        {
            // Sphere-casts, then returns the first hit in the returned array whose contact point
            // lies within coneAngle of the ray direction.
            var rayResult = Physics.SphereCastAll(new Ray(ray.origin, ray.direction), maxRadius, maxDistance, layerMask);

            if (rayResult.Length != 0)
            {
                for (int i = 0; i < rayResult.Length; i++)
                {
                    var dirToObject = rayResult[i].point - ray.origin;

                    if (Vector3.Angle(ray.direction, dirToObject) < coneAngle)
                    {
                        hit = rayResult[i];
                        return true;
                    }
                }
            }
            hit = new RaycastHit();
            return false;
        }
        #endregion

        #endregion
        #region Spring Class to control grappling line stuff
        /// <summary>
        /// A damped spring on a single float, used for the grappling line's wave amplitude.
        /// </summary>
        public class Spring
        {
            public float Value { get; private set; }

            private float strength;
            private float damper;

            private float target;
            private float velocity;

            public void Update(float deltaTime)
            {
                var dir = (target - Value) >= 0f ? 1 : -1;

                // The magnitude times the sign equals (target - Value) × strength.
                var force = Mathf.Abs(target - Value) * strength;

                // Example with target 0, Value 0, velocity 10, damper 14, strength 800 and dt
                // 0.02: velocity becomes 10 - 140 × 0.02 = 7.2, and Value becomes 0.144.
                velocity += (force * dir - velocity * damper) * deltaTime;

                Value += velocity * deltaTime;
            }

            public void Reset()
            {
                velocity = 0f;
                Value = 0f;
            }

            public void SetValue(float value)
            {
                Value = value;
            }

            public void SetTarget(float target)
            {
                this.target = target;
            }

            public void SetDamper(float damper)
            {
                this.damper = damper;
            }

            public void SetStrength(float strength)
            {
                this.strength = strength;
            }

            public void SetVelocity(float velocity)
            {
                this.velocity = velocity;
            }
        }
        #endregion

        /// <summary>
        /// The numeric values are explicit, so stored or serialised integers map to fixed states.
        /// </summary>
        public enum ControllerState
        {
            Standing = 0,
            InAir = 1,
            TacticalSprint = 2,
            Crouched = 3,
            Proned = 4,
            Sliding = 5,
            Climb = 6,
            Grappling = 7,
            WallRun = 8
        }

        #region DebugStuff
        public static void DrawWireCapsule(Vector3 p1, Vector3 p2, float radius)
        {
        }

        private void OnDrawGizmos()
        {
        }

        //Function to check if a character is inside a mesh
        bool IsInsideMeshCollider(MeshCollider col, Vector3 point)
        {
            // Tests whether point lies inside a mesh collider by casting a ray backward twice,
            // first with back faces and then without. It restores the global back-face setting
            // before returning.
            bool savedQueriesHitBackfaces = Physics.queriesHitBackfaces;
            Ray ray = new Ray(point, Vector3.back);
            bool isInside = false;
            RaycastHit hit = new RaycastHit();

            // Cast the ray in the other direction
            Physics.queriesHitBackfaces = true;
            // With back faces on, any hit means the ray crossed some surface of this mesh.
            bool didHit = col.Raycast(ray, out RaycastHit backHit, 100f);

            if (didHit)
            {
                Physics.queriesHitBackfaces = false;
                // A front-face hit farther than the back-face hit means the point is behind a back
                // face, so it is inside.
                isInside = col.Raycast(ray, out hit, 100);
            }
            Physics.queriesHitBackfaces = savedQueriesHitBackfaces;

            // If the first raycast didn't hit, then the object isn't inside the mesh
            if (!didHit)
                return false;

            // If the second raycast didn't hit, then we are inside the mesh
            if (!isInside)
                return true;

            // If the second raycast hit a backface, then we are inside the mesh
            if (hit.distance > backHit.distance)
                return true;

            // If we hit a front face, then we are not inside the mesh
            return false;
        }
        #endregion
    }
}
