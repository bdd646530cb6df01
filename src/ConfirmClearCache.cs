/*
 * Handles the yes and no buttons of a clear-cache prompt; buttonAction picks the role, and a click
 * or a completed gaze radial triggers it. Yes wipes the whole local cache directory, destroys the
 * AppData instance and reloads the Main scene. No just hides the prompt panel.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using UnityEngine.UI;
using System.IO;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class ConfirmClearCache : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
	public enum ButtonAction {
		yesButton,
		noButton
	}
	public ButtonAction buttonAction;

	private SelectionRadial sRadial;
	private VRInteractiveItem interactiveItem;
	private Button thisButton;

	private void Awake () {
		thisButton = gameObject.GetComponent<Button> ();
		thisButton.onClick.AddListener (() => {
			HandleOnSelected ();
		});

		sRadial = GameObject.Find ("Camera").GetComponent<SelectionRadial> ();

		interactiveItem = gameObject.AddComponent<VRInteractiveItem> ();
		interactiveItem.OnOver += HandleOnOver;
		interactiveItem.OnOut += HandleOnOut;

	}
		
	private void OnEnable () {
		transform.parent.GetComponent<Animator> ().Play ("OpenCacheClear");
	}
		
	public void OnPointerEnter (PointerEventData eventData) {
		
	}

	public void OnPointerExit (PointerEventData eventData) {
		
	}

	private void HandleOnOver () {
		sRadial.OnSelectionComplete += HandleOnSelected;
		OnPointerEnter (new PointerEventData (null));
	}

	private void HandleOnOut () {
		sRadial.OnSelectionComplete -= HandleOnSelected;
		OnPointerExit (new PointerEventData (null));
	}

	private void HandleOnSelected () {
		sRadial.StopRadial ();
		// The click sound comes from the scene controller's AudioSource and plays before either
		// choice is applied.
		GameObject.Find ("_SceneController").GetComponent<AudioSource> ().Play ();

		switch (buttonAction) {
			case ButtonAction.yesButton:
				// Deletes localPath recursively. If the directory does not exist this throws, and
				// the Destroy and scene reload below are skipped.
				Directory.Delete (AppData.Instance.localPath, true);
				Destroy (AppData.Instance);
				SceneManager.LoadScene ("Main");
				break;

			case ButtonAction.noButton:
				transform.parent.gameObject.SetActive (false);
				break;
		}
	}
}
