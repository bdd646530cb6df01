using System;
using UnityEngine;

namespace VRStandardAssets.Utils
{
    // This class reads the headset's trigger (mouse button 0) and raises an event for each press,
    // release and click; a second click soon after the first is also a double click.
    public class VRInput : MonoBehaviour
    {
        public event Action OnClick;                                    // Called when the trigger is released.
        public event Action OnDoubleClick;                              // Called when a click follows the last one soon enough.
        public event Action OnDown;                                     // Called when the trigger is pressed.
        public event Action OnUp;                                       // Called when the trigger is released.

        [SerializeField] private float m_DoubleClickTime = 0.3f;        // The most time between two clicks of a double click.

        private float m_LastClickTime = float.NegativeInfinity;         // When the last click happened.


        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (OnDown != null)
                    OnDown();
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (OnUp != null)
                    OnUp();

                if (OnClick != null)
                    OnClick();

                if (Time.time - m_LastClickTime < m_DoubleClickTime && OnDoubleClick != null)
                    OnDoubleClick();

                m_LastClickTime = Time.time;
            }
        }
    }
}
