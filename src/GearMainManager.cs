using UnityEngine;

public class GearMainManager : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// Short press of the back button opens the platform quit confirmation.
	/// </summary>
	public void HandleShortPress() {
		OVRPlugin.ShowUI(OVRPlugin.PlatformUI.ConfirmQuit);
	}
}
