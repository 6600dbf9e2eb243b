using System;
using UnityEngine;

namespace RenvoBex
{
    /// <summary>
    /// Turns the mouse (a single touch on the device) into touch, hold and release events with
    /// the screen position.
    /// </summary>
    public class InputListener : MonoBehaviour
    {
        public event Action<Vector3> TouchScreen = delegate { };
        public event Action<Vector3> HoldScreen = delegate { };
        public event Action<Vector3> ReleaseScreen = delegate { };

        void Update()
        {
            if (Input.GetMouseButtonDown(0))
                TouchScreen(Input.mousePosition);
            else if (Input.GetMouseButton(0))
                HoldScreen(Input.mousePosition);

            if (Input.GetMouseButtonUp(0))
                ReleaseScreen(Input.mousePosition);
        }
    }
}
