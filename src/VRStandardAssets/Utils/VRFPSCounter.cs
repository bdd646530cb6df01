/*
 * Shows a smoothed frame rate in the Text on the same object and hides or shows it when F is
 * pressed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VRStandardAssets.Utils
{
    public class VRFPSCounter : MonoBehaviour
    {
        private float m_DeltaTime;

        /// <summary>
        /// Each frame moves the average 10% toward the latest frame time, so with steady 0.02 s
        /// frames it settles near 50 fps.
        /// </summary>
        private const float k_SmoothingCoef = 0.1f;

        private Text m_Text;


        private void Start ()
        {
            m_Text = GetComponent<Text>();
        }


        private void Update ()
        {
            // Display framerate.
            m_DeltaTime += (Time.deltaTime - m_DeltaTime)*k_SmoothingCoef;
            var fps = 1.0f/m_DeltaTime;

            m_Text.text = Mathf.FloorToInt (fps) + " fps";

            // Pressing "f" shows/hides the counter.
            if (Input.GetKeyDown (KeyCode.F))
            {
                m_Text.enabled = !m_Text.enabled;
            }
        }
    }
}
