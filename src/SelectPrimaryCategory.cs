using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using VRStandardAssets.Utils;

/// <summary>
/// Primary category tab; selecting it moves the underline, rebuilds the subcategories and
/// background, and clears the subcategory and content.
/// </summary>
public class SelectPrimaryCategory : MonoBehaviour {

	RectTransform primaryUnderline;
	public GenerateMainUI generateMainUI;
	Button thisButton;
	VRInteractiveItem interactiveItem;
	public SelectionRadial sRadial;
	float moveDuration = 0.4f;
	[HideInInspector] public bool wasClicked = false;
	public int categoryIndex;

	void Awake()
	{
		primaryUnderline = (RectTransform)GameObject.Find ("Underline").transform; 
		thisButton = gameObject.GetComponent<Button>(); //touch
		thisButton.onClick.AddListener (() => {HandleOnSelected();}); //touch

		interactiveItem = gameObject.AddComponent<VRInteractiveItem> ();
		interactiveItem.OnOver += HandleOnOver;
		interactiveItem.OnOut += HandleOnOut;
	}

	void Start()
	{
		generateMainUI = GameObject.Find ("_SceneController").GetComponent<GenerateMainUI> ();
		sRadial = generateMainUI.selectionRadial;
		primaryUnderline.gameObject.GetComponent<Image>().color = generateMainUI.strokeColor; 
		// Tab index matches the index in currentData.primaryCategories.
		categoryIndex = System.Array.IndexOf (generateMainUI.primaryButtons, gameObject);

		//first button is not remembered. this forces it to select
		if (AppData.Instance.selectedCategory == null && categoryIndex == 0) 
		{
			// On first entry nothing is chosen, so tab 0 selects itself; delayed so GenerateMainUI
			// is set up first.
			Invoke("HandleOnSelected", 0.1f);
		}

		//Buttons are remembered.
		if (AppData.Instance.selectedCategory != null && categoryIndex == System.Array.IndexOf (AppData.Instance.currentData.primaryCategories, AppData.Instance.selectedCategory)) 
		{
			// On returning to the scene the remembered category reselects itself.
			Invoke("HandleOnSelected", 0.1f);
		}

	}

	void HandleOnOver()
	{
		sRadial.OnSelectionComplete += HandleOnSelected;

	}

	void HandleOnOut()
	{
		sRadial.OnSelectionComplete -= HandleOnSelected;


	}

	public void HandleOnSelected()
	{
		//works if we are NOT downloading
		if (DownloadManager.isDownloading == false) 
		{
			//disable state of last button.
			//find the secondary button that holds the active color.
			if (AppData.Instance.selectedSubCategory != null) {              //if statement to ignore first button instance
				// Uses the old selectedCategory, so this must run before it is replaced below.
				int subCategoryIndex = System.Array.IndexOf (AppData.Instance.selectedCategory.subCategories, AppData.Instance.selectedSubCategory);
				generateMainUI.secondaryButtons[subCategoryIndex].GetComponent<SelectSecondaryCategory>().wasClicked = false; //resets the click state
				generateMainUI.secondaryButtons[subCategoryIndex].GetComponent<SelectSecondaryCategory>().HandleOnOut (); //returns state to default
				generateMainUI.secondaryButtons[subCategoryIndex].GetComponent<SelectSecondaryCategory>().thisButton.OnDeselect (new BaseEventData(null)); //returns state to default
			}




			StartCoroutine (ShiftHighlight ()); //moves the primary category underline from last position to new one

			//fufill rest of request
			PrimaryCategory currentPrimaryCategory = AppData.Instance.currentData.primaryCategories [categoryIndex]; //gets handle on which primary category is selected
			// Skips the tick on the automatic first selection.
			if (AppData.Instance.selectedCategory != null) //first instance so intro doesn't play tick
				generateMainUI.PlayTick ();

			AppData.Instance.selectedCategory = currentPrimaryCategory; //stores the selected category

			generateMainUI.SetSecondaryCategories (currentPrimaryCategory.subCategories); //sets the new secondary nagivator
			generateMainUI.SetBackgroundTexture (categoryIndex); //sets the new sphere skybox
			// Cleared after the old subcategory button has been reset, since that lookup needs it.
			AppData.Instance.selectedSubCategory = null; //resets the secondary selction to null
			generateMainUI.SetContents (new Content[0]); //resets the content view to emnpty (resset contents)
			generateMainUI.descriptionText.text = string.Empty; //resets the description view to emnpty
			// Both arrows are recomputed for the new row width.
			generateMainUI.nextButton.SetScrollButtons (); //resets the next button scroll colliders
			generateMainUI.backButton.SetScrollButtons (); //resets the back button scroll collider
		} else
			generateMainUI.actionMenu.GetComponent<Animator>().Play("ScalePop");
	}

	/// <summary>
	/// Slides the underline to this tab over moveDuration seconds; only x changes.
	/// </summary>
	public IEnumerator ShiftHighlight()
	{
		float currentTime = 0;
		float positionGoalX = gameObject.transform.position.x;
		Vector3 positionStart = primaryUnderline.position;
		Vector3 positionTarget = new Vector3 (positionGoalX, positionStart.y, positionStart.z);

		while (currentTime < moveDuration) 
		{
			currentTime += Time.deltaTime;
			primaryUnderline.position = Vector3.Lerp (positionStart, positionTarget, currentTime / moveDuration);
			yield return null;
		}
	}




}
