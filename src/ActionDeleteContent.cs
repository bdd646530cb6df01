/*
 * Drives the action menu's delete button, which responds to a touch click or to gaze selection
 * through the shared selection radial. While gazed at, it listens for the radial's completion
 * event and shows a hover label; gazing away stops listening and restores the menu's status text.
 * InitMenu greys the button out and disables its collider unless content is ready or downloading
 * and the button has not yet been clicked. Selecting it sets wasClicked and shows child 2 when
 * there is content, then asks the action menu to redraw, and the redraw calls back into InitMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using VRStandardAssets.Utils;

public class ActionDeleteContent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

	GenerateMainUI generateMainUI;
	public ActionMenu actionMenu;
	/// <summary>
	/// Once set, hovering and further selections do nothing, and InitMenu keeps the button
	/// inactive; nothing in this class clears it.
	/// </summary>
	[HideInInspector] public bool wasClicked = false; 
	Button thisButton;
	bool contentIsReady;
	SelectionRadial sRadial;
	VRInteractiveItem interactiveItem;

	void Awake()
	{
		generateMainUI = GameObject.Find ("_SceneController").GetComponent<GenerateMainUI> ();
		thisButton = gameObject.GetComponent<Button>(); //if touch
		thisButton.onClick.AddListener (() => {HandleOnSelected();});       //if touch
		sRadial = GameObject.Find ("Camera").GetComponent<SelectionRadial> ();

		interactiveItem = gameObject.AddComponent<VRInteractiveItem> ();
		interactiveItem.OnOver += HandleOnOver;
		interactiveItem.OnOut += HandleOnOut;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if (actionMenu.ContentIsReady () || actionMenu.isDownloading)
			actionMenu.statusText.text = "Delete";
		else
			actionMenu.statusText.text = string.Empty;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		actionMenu.SetActionText ();
	}



	public void InitMenu(bool contentIsReady)
	{
		if((contentIsReady || actionMenu.isDownloading) && !wasClicked)
		{
			transform.GetChild(1).GetComponent<Image>().color = generateMainUI.activeColor;
			GetComponent<Collider>().enabled = true;
		}
		else
		{
			transform.GetChild(1).GetComponent<Image>().color = generateMainUI.inactiveColor;
			GetComponent<Collider>().enabled = false;
		}
	}

	void HandleOnOver()
	{
		if(!wasClicked)
		{
			sRadial.OnSelectionComplete += HandleOnSelected;
			OnPointerEnter (new PointerEventData(null));
		}
	}

	void HandleOnOut()
	{
		sRadial.OnSelectionComplete -= HandleOnSelected;
		OnPointerExit (new PointerEventData(null));
	}


	public void HandleOnSelected()
	{
		if(!wasClicked)
		{
			gameObject.GetComponent<Animator>().Play("ScalePopActionButton");
			sRadial.StopRadial ();
			actionMenu.PlayTick ();

			if (actionMenu.ContentIsReady () || actionMenu.isDownloading)
				transform.GetChild (2).gameObject.SetActive (true);
		}

		// This is set even on a repeat selection, and SetMenu then re-runs InitMenu, which now
		// takes the inactive branch.
		wasClicked = true;
		actionMenu.SetMenu ();

	}



}
