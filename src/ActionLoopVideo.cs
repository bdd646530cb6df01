/*
 * Flips one loop flag for video playback from an action-menu button, by touch click or by gaze
 * selection through the shared selection radial. The flag is static, so every instance reads and
 * writes the same value, and other classes can reach it. Selecting flips the flag, then recolours
 * the icon and rewrites the status text to match. Hovering shows the current loop state, and
 * leaving hands the text back to the action menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using VRStandardAssets.Utils;

public class ActionLoopVideo : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public ActionMenu actionMenu;
	public GenerateMainUI generateMainUI;
	public static bool loopVideo = false;
	Button thisButton;
	SelectionRadial sRadial;
	VRInteractiveItem interactiveItem;

	void Awake()
	{
		thisButton = gameObject.GetComponent<Button>(); //if touch
		thisButton.onClick.AddListener (() => {HandleOnSelected();}); //if touch
		sRadial = GameObject.Find ("Camera").GetComponent<SelectionRadial> ();

		interactiveItem = gameObject.AddComponent<VRInteractiveItem> ();
		interactiveItem.OnOver += HandleOnOver;
		interactiveItem.OnOut += HandleOnOut;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		SetLoopText ();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		actionMenu.SetActionText ();
	}

	public void InitMenu()
	{
		if (loopVideo)
			transform.GetChild(1).GetComponent<Image>().color = generateMainUI.activeColor;
		else
			transform.GetChild(1).GetComponent<Image>().color = generateMainUI.inactiveColor;
	}

	void HandleOnOver()
	{
		// The button subscribes only while gazed at, so only the button under the gaze reacts when
		// the radial completes.
		sRadial.OnSelectionComplete += HandleOnSelected;
		OnPointerEnter (new PointerEventData(null));
	}

	void HandleOnOut()
	{
		sRadial.OnSelectionComplete -= HandleOnSelected;
		OnPointerExit (new PointerEventData(null));
	}


	public void HandleOnSelected()
	{
		gameObject.GetComponent<Animator>().Play("ScalePopActionButton");
		sRadial.StopRadial ();
		// The flag is flipped before InitMenu and SetLoopText so that both show the new state.
		loopVideo = !loopVideo;
		InitMenu ();
		SetLoopText ();
		actionMenu.PlayTick ();
	}

	void SetLoopText()
	{
		if (loopVideo)
			actionMenu.statusText.text = "Loop Video\r\nOn";
		else
			actionMenu.statusText.text = "Loop Video\r\nOff";
	}

}
