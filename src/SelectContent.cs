using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using VRStandardAssets.Utils;

/// <summary>
/// A content tile in the grid; selecting it picks that video and opens the action menu at the tile.
/// </summary>
public class SelectContent : MonoBehaviour  {
	private SelectionRadial sRadial;
	VRInteractiveItem interactiveItem;
	GameObject actionMenu;
	Button thisButton;
	GameObject stroke;
	GenerateMainUI generateMainUI;
	ActionMenu actionMenuController;
	Vector3 contentPosition;
	int contentIndex;



	void Awake()
	{
		interactiveItem = gameObject.AddComponent<VRInteractiveItem> ();
		interactiveItem.OnOver += HandleOnOver;
		interactiveItem.OnOut += HandleOnOut;
		stroke = transform.GetChild(1).gameObject;
		thisButton = gameObject.GetComponent<Button>(); //touch
		thisButton.onClick.AddListener (() => {HandleOnSelected();});   //touch
		generateMainUI = GameObject.Find ("_SceneController").GetComponent<GenerateMainUI> ();
		// The tile's index in contentButtons is also its index into the subcategory's contents
		// array.
		contentIndex = System.Array.IndexOf (generateMainUI.contentButtons, gameObject);
		sRadial = generateMainUI.selectionRadial;
		actionMenuController = GameObject.Find ("_SceneController").GetComponent<ActionMenu> ();
		actionMenu = actionMenuController.actionMenu;

		//Content is deactivated at start by default. It turns on when a subcategory is selected.
		if (AppData.Instance.selectedSubCategory == null)
		{
			gameObject.SetActive(false);
		}
	}

	public void HandleOnOver()
	{
		sRadial.OnSelectionComplete += HandleOnSelected;

		stroke.SetActive (true);
		// Sets the stroke's material colour, which is shared by all images using that material.
		stroke.GetComponent<Image> ().material.SetColor ("_Color", generateMainUI.strokeColor); 
	}

	public void HandleOnOut()
	{
		sRadial.OnSelectionComplete -= HandleOnSelected;

		stroke.SetActive (false);
	}


	public void HandleOnSelected()
	{
		sRadial.StopRadial ();

		//Works only if not downloading
		if (DownloadManager.isDownloading == false) 
		{
			contentPosition = transform.position; 										//move action menu to this location
			actionMenu.transform.position = contentPosition;							//move action menu to this location
			// Closing first resets the previous menu before it is reused for the new content.
			actionMenuController.closeButton.HandleOnSelected();	//closes the action menu if its already open
			AppData.Instance.selectedContent = AppData.Instance.selectedSubCategory.contents[contentIndex];	//Sets currentContent in AppData to selectedContent contentIndex in subCategory array
			// Underscores in the video name are shown as spaces.
			string descriptionString = AppData.Instance.selectedContent.videoName.Replace("_", " ") + ": " + AppData.Instance.selectedContent.description;
			generateMainUI.descriptionText.text = descriptionString;					//Fills in descrption text with information about the content
			actionMenu.SetActive(true);													//turn action menu on
			actionMenuController.SetMenu();												//runs logic for get menu preferences
			actionMenuController.confirmDeleteButtons.SetActive(false);                 //makes sure the menu doesn't appear out-of-place from a deleted video
		}
		// Tick and pop play whether or not the selection changed.
		generateMainUI.PlayTick ();
		actionMenuController.actionMenu.GetComponent<Animator> ().Play ("ScalePop");
	}




		
}
