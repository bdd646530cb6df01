using System;
using UnityEngine;

namespace VRStandardAssets.Utils
{
    // This class casts a ray forwards from the camera and, when it hits
    // a VRInteractiveItem, passes over, out and input events on to it.
    // It also drives the selection radial for the item under the gaze.
    public class VREyeRaycaster : MonoBehaviour
    {
        [SerializeField] private Transform m_Camera;
        [SerializeField] private LayerMask m_ExclusionLayers;           // Layers to exclude from the raycast.
        [SerializeField] private Reticle m_Reticle;
        [SerializeField] private VRInput m_VrInput;                     // Used to call input based events on the current VRInteractive item.
        [SerializeField] private bool m_ShowDebugRay;                   // Optionally show the debug ray.
        [SerializeField] private float m_DebugRayLength = 5f;           // Debug ray length.
        [SerializeField] private float m_DebugRayDuration = 1f;         // How long the Debug ray will remain visible.
        [SerializeField] private float m_RayLength = 500f;              // How far into the scene the ray is cast.

		private SelectionRadial sRadial;
		
		public event Action<RaycastHit> OnRaycasthit;                   // This event is called every frame that the user's gaze is over a collider.

        VRInteractiveItem m_CurrentInteractible;                //The current interactive item
        VRInteractiveItem m_LastInteractible;                   //The last interactive item

		public VRInteractiveItem CurrentInteractible {
			get { return m_CurrentInteractible; }
		}
			


        /// <summary>
        /// These subscriptions are mirrored in OnDisable, so a disabled raycaster stops forwarding
        /// input. The radial must sit on this same GameObject.
        /// </summary>
        void OnEnable()
        {
            m_VrInput.OnClick += HandleClick;
            m_VrInput.OnDoubleClick += HandleDoubleClick;
            m_VrInput.OnUp += HandleUp;
            m_VrInput.OnDown += HandleDown;
			
			sRadial = this.gameObject.GetComponent<SelectionRadial> ();
        }


        void OnDisable()
        {
            m_VrInput.OnClick -= HandleClick;
            m_VrInput.OnDoubleClick -= HandleDoubleClick;
            m_VrInput.OnUp -= HandleUp;
            m_VrInput.OnDown -= HandleDown;
        }
        
        
        void Update()
        {
            EyeRaycast();
        }


        private void EyeRaycast()
        {
            // Show the debug ray if required
            if (m_ShowDebugRay)
            {
                Debug.DrawRay(m_Camera.position, m_Camera.forward * m_DebugRayLength, Color.blue, m_DebugRayDuration);
            }

            // Create a ray that points forwards from the camera.
            Ray ray = new Ray(m_Camera.position, m_Camera.forward);
            RaycastHit hit;

            // Do the raycast forweards to see if we hit an interactive item
            if (Physics.Raycast(ray, out hit, m_RayLength, ~m_ExclusionLayers) && hit.collider.GetComponent<VRInteractiveItem>() != null)
            {
                // A hit has occured, check for a VRInteractive object
                VRInteractiveItem interactible = hit.collider.GetComponent<VRInteractiveItem>();      //attempt to get the VRInteractiveItem on the hit object
                
                m_CurrentInteractible = interactible;

                // If we hit an interactive item and it's not the same as the last interactive item, then call Over
                if (interactible && interactible != m_LastInteractible) {
					interactible.Over ();
					sRadial.StopRadial ();
					sRadial.Show ();
					sRadial.ActivateRadial ();
				}
                
                // Deactive the last interactive item 
                if (interactible != m_LastInteractible)
                    DeactiveLastInteractible();

                // Remembered so the next frame can tell whether the gaze stayed on the same item.
                m_LastInteractible = interactible;

                // Something was hit, set at the hit position.
                if (m_Reticle)
                    m_Reticle.SetPosition(hit);

                // Raised only for hits that carry a VRInteractiveItem.
                if (OnRaycasthit != null)
                    OnRaycasthit(hit);
            }
            else
            {
				// This still holds last frame's item, because it is cleared below. The radial is
				// stopped only if an item was being gazed at.
				if (CurrentInteractible) {
					sRadial.StopRadial ();
				}
                // Nothing was hit, deactive the last interactive item.
                DeactiveLastInteractible();

                m_CurrentInteractible = null;

                // Position the reticle at default distance.
                if (m_Reticle)
                    m_Reticle.SetPosition();
            }
        }


        private void DeactiveLastInteractible()
        {
            if (m_LastInteractible == null)
                return;

            m_LastInteractible.Out();
            m_LastInteractible = null;
        }


        /// <summary>
        /// Input always goes to the item under this frame's gaze and is dropped when there is none.
        /// </summary>
        private void HandleUp()
        {
            if (m_CurrentInteractible != null)
                m_CurrentInteractible.Up();
        }


        private void HandleDown()
        {
            if (m_CurrentInteractible != null)
                m_CurrentInteractible.Down();
        }


        private void HandleClick()
        {
            if (m_CurrentInteractible != null)
                m_CurrentInteractible.Click();
            
        }


        private void HandleDoubleClick()
        {
            if (m_CurrentInteractible != null)
                m_CurrentInteractible.DoubleClick();
        }
    }
}
