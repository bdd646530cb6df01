using UnityEngine;

namespace VRStandardAssets.Utils
{
    // The reticle sits where the gaze hits an item, or at a default distance in front of the
    // camera when it hits nothing.
    public class Reticle : MonoBehaviour
    {
        [SerializeField] private float m_DefaultDistance = 5f;      // The distance from the camera when nothing is hit.
        [SerializeField] private Transform m_ReticleTransform;      // The reticle that moves.
        [SerializeField] private Transform m_Camera;                // The camera the gaze comes from.


        public void SetPosition()
        {
            m_ReticleTransform.position = m_Camera.position + m_Camera.forward * m_DefaultDistance;
        }


        public void SetPosition(RaycastHit hit)
        {
            m_ReticleTransform.position = hit.point;
        }
    }
}
