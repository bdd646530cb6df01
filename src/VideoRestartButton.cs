/*
 * Triggers playback actions when its button is clicked or when the shared selection radial
 * completes during gaze hover. Hovering by pointer or by gaze shows the info text, and leaving
 * hides it. Gaze hover subscribes the selection handler to the radial's completion event and gaze
 * out unsubscribes it, so a completed radial acts only while gaze is on this button. The video
 * field must be assigned before any selection.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VideoRestartButton : MonoBehaviour,  IPointerEnterHandler, IPointerExitHandler{

	[HideInInspector]
	public MediaPlayerCtrl video;

	private VideoPlaybackMenu videoPlaybackMenu;
	
	private SelectionRadial sRadial;
	private VRInteractiveItem interactiveItem;

	//The info box
	private Transform infoText;

	private Button thisButton;

	private void Awake()
	{
		// Expects the info text to be the third child, and hides it at start.
		infoText = transform.GetChild (2);
		infoText.gameObject.SetActive (false);

		// Expects the playback menu on the grandparent; its audio source and play button are used
		// on selection.
		videoPlaybackMenu = transform.parent.parent.GetComponent<VideoPlaybackMenu> ();

		thisButton = gameObject.GetComponent<Button> ();
		thisButton.onClick.AddListener (() => { HandleOnSelected(); });

		sRadial = GameObject.Find ("Camera").GetComponent<SelectionRadial> ();
		interactiveItem = gameObject.AddComponent<VRInteractiveItem> ();
		interactiveItem.OnOver += HandleOnOver;
		interactiveItem.OnOut += HandleOnOut;
	}

	public void OnPointerEnter (PointerEventData eventData)
	{
		infoText.gameObject.SetActive (true);
	}

	public void OnPointerExit (PointerEventData eventData)
	{
		infoText.gameObject.SetActive (false);
	}

	private void HandleOnOver()
	{
		sRadial.OnSelectionComplete += HandleOnSelected;
		OnPointerEnter (new PointerEventData(null));
	}

	private void HandleOnOut()
	{
		sRadial.OnSelectionComplete -= HandleOnSelected;
		OnPointerExit (new PointerEventData(null));
	}
	
	private void HandleOnSelected()
	{
		videoPlaybackMenu.aSource.Play ();

		gameObject.GetComponent<Animator> ().Play ("ScalePopVideoMenu");

		sRadial.StopRadial ();

		video.Stop ();
		video.Play ();
		videoPlaybackMenu.playButton.GetComponent<VideoPlayPauseButton> ().SetButton (true);
	}
}
