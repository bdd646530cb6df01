using UnityEngine;

namespace VRStandardAssets.Utils
{
    /// <summary>
    /// Keeps a single instance alive across scene loads; any later copy destroys its own GameObject
    /// in Awake.
    /// </summary>
    public class VRDeviceManager : MonoBehaviour
    {
        [SerializeField]private float m_RenderScale = 1.4f;
        
        private static VRDeviceManager s_Instance;
        public static VRDeviceManager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    //find the instance in the scene if one isn't set
                    s_Instance = FindObjectOfType<VRDeviceManager>();
                    DontDestroyOnLoad(s_Instance.gameObject);
                }
                
                return s_Instance;
            }
        }

        private void Awake()
        {
            if (s_Instance == null)
            {
                //if not, set instance to this
                s_Instance = this;
                // Called on the component, so Unity keeps its whole GameObject alive.
                DontDestroyOnLoad(this);
            }

            //if instance already exists and it's not this, destroy this GameObject
            else if(this != s_Instance)
            {
                Destroy(this.gameObject);
            }
        }
    


    }
}
