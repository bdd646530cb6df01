/*
 * A button that reacts either to a click or to the gaze selection radial completing while it is
 * looked at. Either way it stops the radial, shows its third child and plays the scene
 * controller's audio. The radial subscription lasts only between over and out.
 */
using UnityEngine;
using UnityEngine.UI;

using VRStandardAssets.Utils;

public class ClearCache : MonoBehaviour {

	private Button thisButton;
	private VRInteractiveItem interactiveItem;
	private SelectionRadial sRadial;

	// Use this for initialization
	void Awake () {
		thisButton = this.gameObject.GetComponent<Button> ();
		thisButton.onClick.AddListener (() => {
			HandleOnSelected();
		});
		interactiveItem = this.gameObject.AddComponent<VRInteractiveItem> ();
		interactiveItem.OnOver += HandleOnOver;
		interactiveItem.OnOut += HandleOnOut;

		sRadial = GameObject.Find ("Camera").GetComponent<SelectionRadial> ();

		// The third child stays hidden until a selection happens.
		this.transform.GetChild (2).gameObject.SetActive (false);
	}

	void HandleOnOver(){
		sRadial.OnSelectionComplete += HandleOnSelected;
	}

	void HandleOnOut(){
		sRadial.OnSelectionComplete -= HandleOnSelected;
	}

	void HandleOnSelected(){
		sRadial.StopRadial ();
		this.transform.GetChild (2).gameObject.SetActive (true);
		GameObject.Find ("_SceneController").GetComponent<AudioSource> ().Play ();
	}

}
