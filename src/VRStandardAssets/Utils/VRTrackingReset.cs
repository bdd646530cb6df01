using UnityEngine;
using UnityEngine.VR;

namespace VRStandardAssets.Utils
{
    // When the device is paused, re-center it.
    public class VRTrackingReset : MonoBehaviour
    {
        /// <summary>
        /// Runs on both pause and resume, because pauseStatus is ignored.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            InputTracking.Recenter();
        }
    }
}
