// Stand-in for the Oculus (Gear VR) plug-in: logs the system screen it would open.
using UnityEngine;

public static class OVRPlugin
{
    public enum PlatformUI { ConfirmQuit }

    public static bool ShowUI(PlatformUI ui)
    {
        Debug.Log("System UI: " + ui);
        return true;
    }
}
