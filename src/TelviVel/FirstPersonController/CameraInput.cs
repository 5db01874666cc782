using UnityEngine;

namespace TelviVel.FirstPersonController
{
    public class CameraInput : MonoBehaviour
    {
        public string horizontalAxis = "Mouse X";
        public string verticalAxis = "Mouse Y";

        // The plain getters follow game time, so a paused game does not turn the camera; the
        // Unscale ones keep working at timeScale 0 for photo mode.
        public float GetHorizontal()
        {
            return GetHorizontalUnscale() * (Time.timeScale > 0f ? 1f : 0f);
        }

        public float GetVertical()
        {
            return GetVerticalUnscale() * (Time.timeScale > 0f ? 1f : 0f);
        }

        public float GetHorizontalUnscale()
        {
            return Input.GetAxis(horizontalAxis) * InvertSign(true);
        }

        public float GetVerticalUnscale()
        {
            return Input.GetAxis(verticalAxis) * InvertSign(false);
        }

        // PauseUI stores 1 for inverted and -1 for normal.
        private float InvertSign(bool _x)
        {
            if (PauseUI.instance == null) return 1f;
            int save = _x ? PauseUI.instance.save_invertMouseX : PauseUI.instance.save_invertMouseY;
            return save == 1 ? -1f : 1f;
        }
    }
}
