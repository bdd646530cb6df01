/*
 * Keeps one persistent switch object that turns the viewer's VR mode on or off, with the static
 * VREnabled flag mirroring that state. The Instance getter finds an existing component or builds a
 * new object that is kept across scene loads. Awake keeps the first instance and destroys later
 * duplicates, and also destroys the copy in a scene whose TogglePlatform is set to a value other
 * than Cardboard.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ToggleCardboard : MonoBehaviour
{
    public Button cardboardButtonYes;
    public Button cardboardButtonNo;

    private TogglePlatform tPlatform;

    private static ToggleCardboard instance;

    public static ToggleCardboard Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<ToggleCardboard>();

                if (!instance)
                {
                    var container = new GameObject();
                    container.name = "CardboardSwitch";
                    instance = container.AddComponent<ToggleCardboard>();
                    DontDestroyOnLoad(container);
                }
            }

            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        tPlatform = FindObjectOfType<TogglePlatform>();

        if (tPlatform != null)
		{
            if (tPlatform.platform != TogglePlatform.Platform.Cardboard)
            {
                Destroy(gameObject);
            }
        }

        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
		
    }

    public static bool VREnabled = false;

    public void ToggleVRMode()
    {
        VREnabled = !VREnabled;
        GvrViewer.Instance.VRModeEnabled = VREnabled;
    }

    /// <summary>
    /// EnableVR and DisableVR both set the mode and then reload the Main scene, while ToggleVRMode
    /// flips the flag and the mode without reloading.
    /// </summary>
    public void EnableVR()
    {
        GvrViewer.Instance.VRModeEnabled = true;
        VREnabled = true;
        SceneManager.LoadScene("Main");
    }

    public void DisableVR()
    {
        GvrViewer.Instance.VRModeEnabled = false;
        VREnabled = false;
        SceneManager.LoadScene("Main");
    }
}
