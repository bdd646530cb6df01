/*
 * Coordinates the action menu's shared status text, load indicator and button states for the one
 * selected content item. Content counts as ready when its AppData path exists on disk and no
 * download is running, so a file that exists during a download does not count. ShowDownload sets
 * the downloading flag and copies the download manager's progress each frame. It stops when the
 * completion event clears the flag, after which SetMenu refreshes the buttons.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class ActionMenu : MonoBehaviour
{
	public DownloadManager downloadManager;
	public ActionPlayDownload playDownloadButton;
	public ActionDeleteContent deleteButton;
	public ActionCloseMenu closeButton;
	public ActionLoopVideo loopButton;
	public GameObject actionMenu; //parent object of all actionButtons
	public GameObject confirmDeleteButtons;
	public Text statusText;
	public Image loadIndicator;
	[HideInInspector] public bool isDownloading;


	public void SetMenu()
	{

		playDownloadButton.InitMenu (ContentIsReady ());
		deleteButton.InitMenu (ContentIsReady ());
		loopButton.InitMenu ();


		// ContentIsReady is false during a download, so the three branches never overlap, and the
		// final else is the downloading case.
		if (ContentIsReady ())
			statusText.text = "Ready";
		else if (!isDownloading && !ContentIsReady ())
			statusText.text = string.Empty;
		else
			statusText.text = "Downloading";

	}

	public IEnumerator ShowDownload()
	{
		// Removed first, so repeated downloads keep a single handler.
		downloadManager.onVideoDownloadComplete -= HandleDownloadComplete;
		// The handler is removed first, so repeated downloads keep a single handler.
		downloadManager.onVideoDownloadComplete += HandleDownloadComplete;
		isDownloading = true;
		statusText.text = "Downloading";

		while (isDownloading) 
		{
			loadIndicator.fillAmount = downloadManager.loadPercent;
			yield return null;
		}
	}

	public void HandleDownloadComplete()
	{
		isDownloading = false;
		// The indicator is reset so it shows empty until the next download reports progress.
		loadIndicator.fillAmount = 0;
		SetMenu ();
	}

	public void SetActionText()
	{
		if (isDownloading)
			statusText.text = "Downloading";
		if (ContentIsReady ())
			statusText.text = "Ready";
		if (!isDownloading && !ContentIsReady ())
			statusText.text = string.Empty;
	}



	public bool ContentIsReady()
	{
		string filePath = AppData.Instance.ContentPath ();
		bool fileExists = File.Exists (filePath);

		if (isDownloading)
			fileExists = false;
		
		return fileExists;
	}

	public void PlayTick()
	{
		gameObject.GetComponent<AudioSource> ().Play (); //plays the scrollingtick
	}

}
