/*
 * Acts as a combined play and download button on the action menu, triggered by touch click or by
 * gaze selection through the shared radial. When the selected content is on disk, selecting fades
 * out to a 360 or 2D video scene, chosen by the content's is360 flag. When the content is absent
 * and no download runs, it starts the progress display and the download, then refreshes the menu.
 * Its icon switches between the play and download sprites according to the readiness flag SetMenu
 * passes in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using VRStandardAssets.Utils;


public class ActionPlayDownload : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

	public DownloadManager downloadManger;
	public ActionMenu actionMenu;
	public FadeTransition fadeTransition;
	public Sprite playIcon;
	public Sprite downloadIcon;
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
		// Ready already implies that no download is running, so the middle branch covers absent
		// content with no download in progress.
		if (actionMenu.ContentIsReady ())
			actionMenu.statusText.text = "Play";
		else if (!actionMenu.isDownloading)
			actionMenu.statusText.text = "Download";
		else
			actionMenu.statusText.text = "Downloading";
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		actionMenu.SetActionText ();
	}



	public void InitMenu(bool contentIsReady)
	{
		if (contentIsReady)
			transform.GetChild (1).GetComponent<Image>().sprite = playIcon;
		else
			transform.GetChild (1).GetComponent<Image>().sprite = downloadIcon;
	}

	void HandleOnOver()
	{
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
		actionMenu.PlayTick ();

		//Handle paths if video is available
		if (actionMenu.ContentIsReady()) 
		{          
			if (AppData.Instance.selectedContent.is360) 
			{
				StartCoroutine (fadeTransition.FadeOut ("360Video"));
			} 
			else 
			{
				StartCoroutine (fadeTransition.FadeOut ("2DVideo"));
			}
		}

		//Handle paths if video is not available and not downloading
		if (!actionMenu.isDownloading && !actionMenu.ContentIsReady())
		{ 
			// Started before the download, so the completion event is wired up even when the
			// download ends at once.
			StartCoroutine (actionMenu.ShowDownload ());
			StartCoroutine (downloadManger.DownloadVideo (AppData.Instance.selectedContent));
			// StartCoroutine runs ShowDownload up to its first yield right away, so isDownloading
			// is already true here and the menu redraws in the downloading state.
			actionMenu.SetMenu ();
		}
	}
}
