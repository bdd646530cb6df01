/*
 * Drives one subcategory button in the main menu, answering both mouse pointer events and gaze
 * events from VRInteractiveItem. Hovering subscribes HandleOnSelected to the shared
 * SelectionRadial's completion event, and leaving unsubscribes it, so a filled radial selects
 * whichever button is being gazed at. Selecting stores the subcategory in AppData, resets the
 * previously selected button, and tells GenerateMainUI to show the new contents.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public class SelectSecondaryCategory : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler
{
	public GenerateMainUI generateMainUI;

	[HideInInspector]
	public Button thisButton;

	[HideInInspector]
	public bool wasClicked;

	[HideInInspector]
	public int sCategoryIndex;

	private SelectionRadial sRadial;
	private VRInteractiveItem interactiveItem;

	private void Awake()
	{
		sRadial = generateMainUI.selectionRadial;
		interactiveItem = gameObject.AddComponent<VRInteractiveItem>();

		thisButton = gameObject.GetComponent<Button>();
		thisButton.onClick.AddListener(() =>
		{
			HandleOnSelected();
		});

		// The sibling index doubles as the index into subCategories, so button order under the
		// parent must match the array order.
		sCategoryIndex = this.gameObject.transform.GetSiblingIndex();

		if(AppData.Instance.selectedSubCategory != null && sCategoryIndex == System.Array.IndexOf(AppData.Instance.selectedCategory.subCategories, AppData.Instance.selectedSubCategory))
		{
			Debug.Log("active category: "+sCategoryIndex+"\t"+AppData.Instance.selectedSubCategory.subCategoryName);
			// When this button matches the stored subcategory, a delayed hover at 0.1 s and a
			// select at 0.3 s restore its highlighted, selected look after the menu is rebuilt.
			Invoke("HandleOnOver", 0.1f);
			Invoke("HandleOnSelected", 0.3f);


		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		gameObject.GetComponentInChildren<Text>().color = Color.black;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		this.gameObject.GetComponentInChildren<Text>().color = Color.white;
	}

	private void OnEnable()
	{
		interactiveItem.OnOver += HandleOnOver;
		interactiveItem.OnOut += HandleOnOut;
	}


	private void OnDisable()
	{
		interactiveItem.OnOver -= HandleOnOver;
		interactiveItem.OnOut -= HandleOnOut;
	}

	public void HandleOnOver()
	{
		sRadial.OnSelectionComplete += HandleOnSelected;
		OnPointerEnter(new PointerEventData(null));
		thisButton.OnPointerEnter(new PointerEventData(null));
	}

	public void HandleOnOut()
	{
		sRadial.OnSelectionComplete -= HandleOnSelected;
		if (!wasClicked)
		{
			OnPointerExit(new PointerEventData(null));
			thisButton.OnPointerUp(new PointerEventData(null));
			thisButton.OnPointerExit(new PointerEventData(null));
		}
	}

	public void HandleOnSelected()
	{
		sRadial.StopRadial();
		if(!DownloadManager.isDownloading)
		{
			if(AppData.Instance.selectedSubCategory != null)
			{
				// The old button is found by the stored subcategory's index, then reset and
				// unhighlighted before this one takes over; if this is the same button, it is
				// reset and then set again below.
				int ind = System.Array.IndexOf(AppData.Instance.selectedCategory.subCategories, AppData.Instance.selectedSubCategory);
				generateMainUI.secondaryButtons[ind].GetComponent<SelectSecondaryCategory>().wasClicked = false;
				generateMainUI.secondaryButtons[ind].GetComponent<SelectSecondaryCategory>().HandleOnOut();
			}
			wasClicked = true;
			generateMainUI.PlayTick();
			thisButton.OnPointerDown(new PointerEventData(null));
			AppData.Instance.selectedSubCategory = AppData.Instance.selectedCategory.subCategories[sCategoryIndex];
			generateMainUI.SetContents(AppData.Instance.selectedSubCategory.contents);
			generateMainUI.descriptionText.text = string.Empty;
		}
		else
			generateMainUI.actionMenu.GetComponent<Animator>().Play("ScalePop");
	}
}
