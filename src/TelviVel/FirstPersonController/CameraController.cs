/*
 * Drives first-person look. RotateCamera and AddCameraPitch change the stored pitch and yaw, and
 * ApplyRotation turns the body for yaw and this pivot for pitch plus a lerped tilt. Lerped helpers
 * also ease the field of view and a position offset on the camera root. SetCamDestination sends
 * the camera toward another transform and ResetCamDest eases it back; LateUpdate performs that
 * movement, and while it lasts the pivot rotation and root offset are held back. Awake fills
 * unassigned references and records the defaults that the return and the FOV reset aim for.
 */
using UnityEngine;

namespace TelviVel.FirstPersonController
{
    // Sits on the camera pivot: pitch and roll go on this transform, yaw on the body.
    public class CameraController : MonoBehaviour
    {
        public static CameraController instance;

        public Camera cam;
        public Transform bodyTransform;
        [Tooltip("Moved by the lean offset; this transform when empty")]
        public Transform cameraRoot;

        public float cameraSpeed = 100f;
        public float minPitch = -89f;
        public float maxPitch = 89f;

        /// <summary>
        /// Pitch in degrees, kept between minPitch and maxPitch; currentAngleY is yaw, kept in [0,
        /// 360).
        /// </summary>
        public float currentAngleX;
        public float currentAngleY;

        private float defaultFOV;
        private float currentTilt;
        private Vector3 currentOffset;
        private Vector3 rootDefaultLocalPosition;
        /// <summary>
        /// Body yaw as last written by ApplyRotation; any later difference from it means something
        /// else turned the body.
        /// </summary>
        private float lastAppliedYaw;

        private Transform camDestination;
        private float camDestSpeed;
        private bool camReturning;
        /// <summary>
        /// The camera's local pose at Awake, which is the return target when the camera is neither
        /// this pivot nor the root.
        /// </summary>
        private Vector3 camDefaultLocalPosition;
        private Quaternion camDefaultLocalRotation;

        private void Awake()
        {
            instance = this;

            if (cam == null) cam = GetComponentInChildren<Camera>();
            if (bodyTransform == null)
            {
                FirstPersonController controller = GetComponentInParent<FirstPersonController>();
                // Falls back to the direct parent when no FirstPersonController is above. The
                // result may still be null, which the rotation code checks for.
                bodyTransform = controller != null ? controller.transform : transform.parent;
            }
            if (cameraRoot == null) cameraRoot = transform;

            // Captured once, so later offsets and returns are measured from the Awake pose.
            rootDefaultLocalPosition = cameraRoot.localPosition;
            camDefaultLocalPosition = cam.transform.localPosition;
            camDefaultLocalRotation = cam.transform.localRotation;
            defaultFOV = cam.fieldOfView;
            if (bodyTransform != null) lastAppliedYaw = bodyTransform.localEulerAngles.y;
        }

        public void RotateCamera(float _horizontal, float _vertical, float _deltaTime)
        {
            // Keeps turns made to the body by others (moving platforms, photo mode resets).
            if (bodyTransform != null)
                currentAngleY += Mathf.DeltaAngle(lastAppliedYaw, bodyTransform.localEulerAngles.y);

            // Example: mouse input 0.5 at speed 100 over 0.02 s turns 1 degree, and Repeat wraps
            // 359.5 + 1 to 0.5.
            currentAngleY = Mathf.Repeat(currentAngleY + _horizontal * cameraSpeed * _deltaTime, 360f);
            // Subtracted because a positive mouse Y should lower the X angle, and a negative X
            // angle looks up.
            currentAngleX = Mathf.Clamp(currentAngleX - _vertical * cameraSpeed * _deltaTime, minPitch, maxPitch);

            ApplyRotation();
        }

        public void RotateCameraInCameraMode(float _horizontal, float _vertical, float _deltaTime, Transform _target)
        {
            Vector3 euler = _target.localEulerAngles;
            // DeltaAngle turns the stored 0..360 angle into a signed one (350 becomes -10) so
            // clamping works. Roll is dropped, and the stored angles of normal look are left
            // unchanged.
            float pitch = Mathf.Clamp(Mathf.DeltaAngle(0f, euler.x) - _vertical * cameraSpeed * _deltaTime, minPitch, maxPitch);
            float yaw = euler.y + _horizontal * cameraSpeed * _deltaTime;
            _target.localRotation = Quaternion.Euler(pitch, yaw, 0f);
        }

        public void AddCameraPitch(float _offset)
        {
            // Clamped like mouse pitch, so an offset past a limit stops at that limit.
            currentAngleX = Mathf.Clamp(currentAngleX + _offset, minPitch, maxPitch);
            ApplyRotation();
        }

        private void ApplyRotation()
        {
            if (bodyTransform != null)
            {
                bodyTransform.localRotation = Quaternion.Euler(0f, currentAngleY, 0f);
                // Read back rather than copied from currentAngleY, so the next comparison uses the
                // engine's own normalized value.
                lastAppliedYaw = bodyTransform.localEulerAngles.y;
            }

            // While the camera is sent elsewhere (bed view) it is left to that movement.
            if (camDestination != null || (camReturning && cam.transform == transform)) return;

            // Yaw stays zero here because the body carries it.
            transform.localRotation = Quaternion.Euler(currentAngleX, 0f, currentTilt);
        }

        public Camera GetCamera()
        {
            return cam;
        }

        public void SetCameraSpeed(float _speed)
        {
            cameraSpeed = _speed;
        }

        public float GetCameraSpeed()
        {
            return cameraSpeed;
        }

        public void SetDefaultFOV(float _fov)
        {
            defaultFOV = _fov;
            // Changes the view at once, unlike the lerped setters.
            cam.fieldOfView = _fov;
        }

        public float GetDefaultFOV()
        {
            return defaultFOV;
        }

        public void SetFOVLerped(float _fov, float _speed, float _deltaTime)
        {
            // Each call covers speed times deltaTime of the remaining gap; for example, 10 * 0.02
            // closes 20%. It must be called every frame to arrive, and a share above 1 jumps
            // straight to the target.
            cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, _fov, _speed * _deltaTime);
        }

        public void ResetFOVLerped(float _speed, float _deltaTime)
        {
            SetFOVLerped(defaultFOV, _speed, _deltaTime);
        }

        public void SetCameraRootTiltLerped(float _tilt, float _speed, float _deltaTime)
        {
            // The tilt is only stored and applied through ApplyRotation, which skips it while the
            // camera is being moved elsewhere.
            currentTilt = Mathf.Lerp(currentTilt, _tilt, _speed * _deltaTime);
            ApplyRotation();
        }

        public void SetCameraRootOffsetLerped(Vector3 _offset, float _speed, float _deltaTime)
        {
            currentOffset = Vector3.Lerp(currentOffset, _offset, _speed * _deltaTime);
            // The offset keeps easing while the camera owns the root's position, so the return
            // lands on the current offset.
            if (cameraRoot == cam.transform && (camDestination != null || camReturning)) return;
            cameraRoot.localPosition = rootDefaultLocalPosition + currentOffset;
        }

        public void SetCamDestination(Transform _destination, float _speed)
        {
            camDestination = _destination;
            camDestSpeed = _speed;
            // Cancels any return in progress.
            camReturning = false;
        }

        public void ResetCamDest(float _speed)
        {
            camDestination = null;
            camDestSpeed = _speed;
            // The given speed is used for the trip back.
            camReturning = true;
        }

        private void LateUpdate()
        {
            Transform camTrans = cam.transform;
            // One factor serves both position and rotation, clamped so a long frame cannot
            // overshoot.
            float t = Mathf.Clamp01(camDestSpeed * Time.deltaTime);

            if (camDestination != null)
            {
                // The destination is followed in world space, so the camera heads to it wherever
                // the destination sits.
                camTrans.position = Vector3.Lerp(camTrans.position, camDestination.position, t);
                camTrans.rotation = Quaternion.Slerp(camTrans.rotation, camDestination.rotation, t);
            }
            else if (camReturning)
            {
                // If the camera is this pivot, it returns to the current look rotation, and if it
                // is the root, to the root's offset position; otherwise it returns to its Awake
                // pose.
                Quaternion targetRotation = camTrans == transform ? Quaternion.Euler(currentAngleX, 0f, currentTilt) : camDefaultLocalRotation;
                Vector3 targetPosition = camTrans == cameraRoot ? rootDefaultLocalPosition + currentOffset : camDefaultLocalPosition;
                camTrans.localPosition = Vector3.Lerp(camTrans.localPosition, targetPosition, t);
                camTrans.localRotation = Quaternion.Slerp(camTrans.localRotation, targetRotation, t);

                // Snaps once within 0.01 units and 0.5 degrees, cutting off the lerp's slow tail.
                // Clearing camReturning hands the transform back to ApplyRotation and the offset.
                if ((camTrans.localPosition - targetPosition).sqrMagnitude < 0.0001f && Quaternion.Angle(camTrans.localRotation, targetRotation) < 0.5f)
                {
                    camTrans.localPosition = targetPosition;
                    camTrans.localRotation = targetRotation;
                    camReturning = false;
                }
            }
        }
    }
}
