/*
 * Closes the action menu from either a button click or a completed gaze radial, and cancels a
 * running download first. Gazing over the button sets the status line to "Close" and hooks the
 * radial's completion event. Gazing away unhooks it and restores the status text.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public class ActionCloseMenu : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public ActionMenu actionMenu;
	private Button thisButton;

	private SelectionRadial sRadial;
	private VRInteractiveItem interactiveItem;

	/// <summary>
	/// Both input paths end in HandleOnSelected. A VRInteractiveItem is added at runtime so that
	/// gaze events reach this button.
	/// </summary>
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

	public void OnPointerEnter (PointerEventData eventData) {
		actionMenu.statusText.text = "Close";
	}

	public void OnPointerExit (PointerEventData eventData) {
		actionMenu.SetActionText ();
	}

	/// <summary>
	/// The handler is subscribed only while this button is gazed at, so a radial that finishes over
	/// some other item never closes this menu.
	/// </summary>
	private void HandleOnOver () {
		sRadial.OnSelectionComplete += HandleOnSelected;
		OnPointerEnter (new PointerEventData (null));
	}

	private void HandleOnOut () {
		sRadial.OnSelectionComplete -= HandleOnSelected;
		OnPointerExit (new PointerEventData (null));
	}

	public void HandleOnSelected () {
		sRadial.StopRadial ();
		// A cancelled download leaves a partial file at localPath/category/subcategory/video.mp4.
		// That file is removed only when its path resolves inside localPath.
		if (actionMenu.isDownloading == true) {
			actionMenu.playDownloadButton.StopAllCoroutines ();
			string path = AppData.Instance.localPath + AppData.Instance.selectedCategory.primaryCategoryName + "/" + AppData.Instance.selectedSubCategory.subCategoryName + "/" + AppData.Instance.selectedContent.videoName + ".mp4";
			if (IsInsideLocalPath (path)) {
				File.Delete (path);
			}
			actionMenu.HandleDownloadComplete ();
		}
		DownloadManager.isDownloading = false;
		actionMenu.PlayTick ();
		actionMenu.actionMenu.SetActive (false);
	}

	private static bool IsInsideLocalPath (string path) {
		string localPath = AppData.Instance.localPath;
		string basePath = Path.GetFullPath (string.IsNullOrEmpty (localPath) ? "." : localPath).TrimEnd ('/', '\\') + Path.DirectorySeparatorChar;
		return Path.GetFullPath (path).StartsWith (basePath, System.StringComparison.Ordinal);
	}
}
