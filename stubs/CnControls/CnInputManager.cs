// Stand-in for the CnControls on-screen input package (no registry serves it): it reads the engine's named axes and buttons.
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName) { return Input.GetAxis(axisName); }

        public static bool GetButton(string buttonName) { return Input.GetButton(buttonName); }

        public static bool GetButtonDown(string buttonName) { return Input.GetButtonDown(buttonName); }

        public static bool GetButtonUp(string buttonName) { return Input.GetButtonUp(buttonName); }
    }
}
