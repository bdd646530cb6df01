// Stand-in for the Google VR (Cardboard) SDK: plain behaviours for the parts the scripts switch on
// and off, and the viewer's VR mode. Nothing is tracked or rendered.
using UnityEngine;

public class GvrViewer : MonoBehaviour
{
    /// <summary>The phone's display mode, which outlives the scene that set it.</summary>
    static bool vrMode;

    public static GvrViewer Instance => FindObjectOfType<GvrViewer>() ?? new GameObject("GvrViewer").AddComponent<GvrViewer>();

    public bool VRModeEnabled
    {
        get => vrMode;
        set => vrMode = value;
    }
}

public class GvrHead : MonoBehaviour { }

public class StereoController : MonoBehaviour { }

public class GvrAudioListener : MonoBehaviour { }

namespace Gvr.Internal
{
    public class ControllerState { }
}
