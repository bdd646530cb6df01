/*
 * Switches a scene between the two platform setups. It enables or disables the viewer, head,
 * stereo, audio listener and RotateView components, together with every object in cardboardParts.
 * ExecuteInEditMode makes Awake apply the choice in the editor as well.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class TogglePlatform : MonoBehaviour
{
	public enum Platform
	{
		Cardboard,
		GearVR
	}

	public Platform platform;
	Platform currentPlatform;

	public GameObject[] cardboardParts;

	public GvrViewer viewer;
	public GvrHead head;
	public StereoController stereo;
	public GvrAudioListener listener;
	public RotateView rView;

	private bool cardBoardPartsOn;

	private static string appName = "selvomex VR";
	private static string companyName = "RALLATO";
	private static string bundleName = "com.RALLATO.Portfolio";
	private static string cardPath = "Assets/Textures/Images/AppIconCardboard.png";
	private static string gearPath = "Assets/Textures/Images/AppIconGear.png";
	private static string iconPath = "Assets/Textures/Images/AppIconToUse.png";

	private static string pathToUse;

	private void Awake()
	{
		SetSceneSettings();
		// currentPlatform records which platform was applied at wake.
		currentPlatform = platform;
	}

	private void SetSceneSettings()
	{
		if (platform == Platform.Cardboard)
		{
			cardBoardPartsOn = true;
		}

		// Only the GearVR branch turns off the viewer's VR mode, and it does so before the viewer
		// component itself is disabled below.
		if (platform == Platform.GearVR)
		{
			cardBoardPartsOn = false;
			viewer.VRModeEnabled = cardBoardPartsOn;
		}

        viewer.enabled = cardBoardPartsOn;
        head.enabled = cardBoardPartsOn;
        stereo.enabled = cardBoardPartsOn;
        listener.enabled = cardBoardPartsOn;
        rView.enabled = cardBoardPartsOn;

        for (int i = 0; i < cardboardParts.Length; i++)
		{
			cardboardParts[i].SetActive(cardBoardPartsOn);
		}
	}
}
