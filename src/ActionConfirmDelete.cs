/*
 * Handles the yes and no buttons of a delete confirmation panel; buttonAction picks the role of
 * each instance. A click or a completed gaze radial calls HandleOnSelected, and gazing over or
 * away hooks or unhooks the radial. Yes ends any download and deletes the stored video. Either
 * choice resets the delete button's clicked state, refreshes the menu and hides the panel.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public class ActionConfirmDelete : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
	public enum ButtonAction {
		yesButton,
		noButton
	}
	private SelectionRadial sRadial;
	private VRInteractiveItem interactiveItem;
	private GenerateMainUI generateMainUI;
	public ActionMenu actionMenu;

	public ButtonAction buttonAction;

	private Button thisButton;

	private void Awake () {
		generateMainUI = GameObject.Find ("_SceneController").GetComponent<GenerateMainUI> ();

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
		transform.parent.GetComponent<Animator> ().Play ("OpenConfirmation");
	}

	private void OnDisable () {
		// This also runs when HandleOnSelected hides the parent panel, so wasClicked is reset
		// whenever this object is disabled.
		actionMenu.deleteButton.wasClicked = false;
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
		actionMenu.PlayTick ();
		switch (buttonAction) {
			case ButtonAction.yesButton:
				DownloadManager.isDownloading = false;
				actionMenu.playDownloadButton.StopAllCoroutines ();
				actionMenu.HandleDownloadComplete ();
				string contentPath = AppData.Instance.ContentPath ();
				// The file is deleted only when ContentPath resolves inside localPath. Otherwise
				// the download is still stopped but the file is kept.
				if (IsInsideLocalPath (contentPath)) {
					File.Delete (contentPath);
				}
				break;

			case ButtonAction.noButton:
				break;
		}
		// The flag is cleared before SetMenu runs, so the rebuilt menu sees the delete button as
		// not clicked.
		actionMenu.deleteButton.wasClicked = false;
		actionMenu.SetMenu ();
		transform.parent.gameObject.SetActive (false);
	}

	private static bool IsInsideLocalPath (string path) {
		string localPath = AppData.Instance.localPath;
		string basePath = Path.GetFullPath (string.IsNullOrEmpty (localPath) ? "." : localPath).TrimEnd ('/', '\\') + Path.DirectorySeparatorChar;
		return Path.GetFullPath (path).StartsWith (basePath, System.StringComparison.Ordinal);
	}
}
