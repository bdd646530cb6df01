/*
 * Builds and refreshes the main menu: a generated row of primary category buttons, a window of
 * secondary category buttons, and a grid of content buttons. The content thumbnails are loaded
 * through the DownloadManager on the same GameObject. The primary buttons are built once
 * AppData.Instance is ready, either at once or through onAppDataReady. The secondary and content
 * setters reuse fixed pools of buttons, show one per item and hide the rest. Each setter also
 * hides the action menu.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public class GenerateMainUI : MonoBehaviour {
	public UnityEngine.UI.Text descriptionText;
	public MeshRenderer mainBackground;
	public Transform canvasMain;
	public GameObject actionMenu;
	public SelectionRadial selectionRadial;
	public ScrollCategories nextButton;
	public ScrollCategories backButton;
	private DownloadManager downloadManager;

	public Color inactiveColor;
	public Color activeColor;
	public Color strokeColor;
	public Color selectedColor;
	private GameObject mainCategoriesGroup;
	public Font font;

	public GameObject[] secondaryButtons;
	public RectTransform layoutGroupTrans;

	public GameObject[] contentButtons;
	public GameObject buttonsLayoutGroup;
	public Sprite defaultThumb;
	/// <summary>
	/// One button per primary category; SetPrimaryCategories sizes it to the data.
	/// </summary>
	public GameObject[] primaryButtons = new GameObject[3];
	/// <summary>
	/// Locks and hides the cursor. If AppData is not initialized yet, building the primary row
	/// waits for its onAppDataReady event.
	/// </summary>
	private void Awake () {
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;

		downloadManager = GetComponent<DownloadManager> ();
		actionMenu.SetActive (false);

		if (!AppData.Instance.isInitialized) {
			AppData.Instance.onAppDataReady += HandleOnAppDataReady;
		} else {
			HandleOnAppDataReady ();
		}

		// Colors the secondary window's two frame Images: the layout's parent, and the first Image
		// found from its grandparent upward.
		layoutGroupTrans.parent.GetComponent<Image> ().color = strokeColor;
		layoutGroupTrans.parent.parent.GetComponentInParent<Image> ().color = strokeColor;
	}

	private void Start () {
		Invoke ("EnableAudio", 2f);
	}

	private void EnableAudio () {
		GetComponent<AudioSource> ().mute = false;
	}

	public void HandleOnAppDataReady () {
		SetPrimaryCategories (AppData.Instance.currentData);
	}

	public void SetBackgroundTexture (int currentCategory) {
		if (AppData.Instance.mainBackgrounds[currentCategory] != null) {
			mainBackground.material.SetTexture ("_MainTex", AppData.Instance.mainBackgrounds [currentCategory]);
		} else {
			// No texture yet: retried when AppData reports a background download, with the
			// category index it passes. Removed first so repeated calls subscribe it once.
			AppData.Instance.onBackgroundTextureDownloadComplete -= SetBackgroundTexture;
			AppData.Instance.onBackgroundTextureDownloadComplete += SetBackgroundTexture;
		}
	}

	public void SetPrimaryCategories (MasterData data) {
		// Each call creates a new group, anchored top-center 220 units up in canvasMain at 600 by
		// 55. The layout leaves child sizes to the buttons.
		mainCategoriesGroup = new GameObject ("MainCategoriesGroup", typeof (RectTransform), typeof (HorizontalLayoutGroup));
		mainCategoriesGroup.transform.SetParent (canvasMain);
		mainCategoriesGroup.GetComponent<HorizontalLayoutGroup> ().childAlignment = TextAnchor.MiddleCenter;
		RectTransform mainCategoriesGroupTrans = mainCategoriesGroup.GetComponent<RectTransform> ();
		mainCategoriesGroupTrans.anchorMin = new Vector2 (0.5f, 1);
		mainCategoriesGroupTrans.anchorMax = new Vector2 (0.5f, 1);
		mainCategoriesGroupTrans.pivot = new Vector2 (0.5f, 1);
		mainCategoriesGroupTrans.localPosition = new Vector3 (0, 220, 0);
		mainCategoriesGroupTrans.localScale = new Vector2 (1, 1);
		mainCategoriesGroupTrans.sizeDelta = new Vector2 (600, 55);

		HorizontalLayoutGroup layoutGroupInstance = mainCategoriesGroup.GetComponent<HorizontalLayoutGroup> ();
		layoutGroupInstance.childControlHeight = false;
		layoutGroupInstance.childControlWidth = false;
		layoutGroupInstance.childForceExpandHeight = false;
		layoutGroupInstance.childForceExpandWidth = false;

		// The array is resized to the category count, replacing the three-slot default.
		primaryButtons = new GameObject[data.primaryCategories.Length];
		// create the button
		for (int i = 0; i < data.primaryCategories.Length; i++) {
			// Each button gets an invisible Image, a SelectPrimaryCategory component and a
			// BoxCollider sized to its 130 by 50 rect, so physics raycasts hit the visible button
			// area.
			GameObject primaryBtn = new GameObject ("button"+data.primaryCategories [i].primaryCategoryName, typeof (Image), typeof (Button), typeof (SelectPrimaryCategory), typeof (BoxCollider));
			primaryButtons [i] = primaryBtn;
			primaryBtn.transform.SetParent (mainCategoriesGroup.transform);
			primaryBtn.GetComponent<Image> ().color = new Color (0,0,0,0);
			RectTransform btnTrans = primaryBtn.GetComponent<RectTransform> ();
			btnTrans.localScale = Vector3.one;
			btnTrans.sizeDelta = new Vector3 (130, 50, 0);
			primaryBtn.GetComponent<BoxCollider> ().size = btnTrans.sizeDelta;

			// create the text
			GameObject textObject = new GameObject ("Text", typeof (RectTransform), typeof (Text));
			textObject.transform.SetParent (primaryBtn.transform);
			textObject.transform.localScale = Vector3.one;
			Text primaryText = textObject.GetComponent <Text> ();
			primaryText.text = data.primaryCategories [i].primaryCategoryName;
			primaryText.font = font;
			primaryText.fontSize = 20;
			primaryText.alignment = TextAnchor.MiddleCenter;

			// Dividers go only between buttons: three categories give button, divider, button,
			// divider, button.
			if (i != data.primaryCategories.Length - 1) {
				GameObject dividerObject = new GameObject ("Divider", typeof (Image));
				dividerObject.transform.SetParent (mainCategoriesGroup.transform);
				RectTransform dividerTrans = dividerObject.GetComponent<RectTransform> ();
				dividerTrans.sizeDelta = new Vector3 (3, 40, 0);
				dividerTrans.localScale = Vector3.one;
			}
		}
	}

	public void SetSecondaryCategories (SubCategory[] subCategories) {
		// At most four buttons show at 91 units each, plus 89 for the frame. Six subcategories
		// give a 364 window, a 453 frame and a 546 inner strip wider than the window.
		int buttonCount = Math.Min (4, subCategories.Length);
		float holderWidth = buttonCount * 91;

		layoutGroupTrans.parent.GetComponent<RectTransform> ().sizeDelta = new Vector2 (holderWidth, 30);

		float frameWidth = 91 * buttonCount + 89;
		layoutGroupTrans.parent.parent.GetComponent<RectTransform> ().sizeDelta = new Vector3 (frameWidth, 32, 0);

		float innerHolder = 91 * subCategories.Length;
		layoutGroupTrans.sizeDelta = new Vector2 (innerHolder, 100);

		// Shows one pooled button per subcategory and hides the rest. Subcategories beyond the
		// pool size get no button, and underscores appear as spaces.
		for (int i = 0; i < secondaryButtons.Length; i++) {
			if (i < subCategories.Length) {
				secondaryButtons [i].SetActive (true);
				secondaryButtons [i].transform.GetComponentInChildren<Text> ().text = subCategories [i].subCategoryName.Replace ("_", " ");
			} else {
				secondaryButtons [i].SetActive (false);
			}
		}
		actionMenu.SetActive (false);
	}

	public void SetContents (Content[] contents) {
		actionMenu.SetActive (false);
		GridLayoutGroup layoutGroupInstance = buttonsLayoutGroup.GetComponent<GridLayoutGroup> ();

		// The width assumes two rows. With cell 200, spacing 20 and six contents: 220 × 6 / 2 − 20
		// + 4 = 644. An odd count adds half a column.
		float holderWidth = (layoutGroupInstance.cellSize.x + layoutGroupInstance.spacing.x) * contents.Length / 2f - layoutGroupInstance.spacing.x + 4;
		buttonsLayoutGroup.GetComponent<RectTransform> ().sizeDelta = new Vector2 (holderWidth, 250);

		for (int i = 0; i < contentButtons.Length; i++) {
			if (i < contents.Length) {
				contentButtons [i].SetActive (true);
				contentButtons [i].transform.GetChild (1).gameObject.SetActive (false);
				// Each shown button keeps defaultThumb until its own thumbnail loads.
				contentButtons [i].GetComponent<Image> ().sprite = defaultThumb;
				contentButtons [i].transform.GetComponentInChildren<Text> ().text = contents [i].videoName.Replace ("_", " ");
			} else {
				contentButtons [i].SetActive (false);
			}
		}

		// checks for thumbnail, if not exists, downloads it. 
		if (AppData.Instance.selectedSubCategory != null) {
			string subCatDir = AppData.Instance.localPath + "/" + 
				AppData.Instance.selectedCategory.primaryCategoryName + "/" + 
				AppData.Instance.selectedSubCategory.subCategoryName + "/";
			// Thumbnails are skipped when no subcategory is selected or when the folder would
			// resolve outside localPath.
			if (IsInsideLocalPath (subCatDir)) {
				if (!Directory.Exists (subCatDir)) {
					Directory.CreateDirectory (subCatDir);
				}

				// DownloadThumbnails reads contents[0] before anything else, so it must not start
				// for an empty list.
				if (contents.Length != 0) {
					StartCoroutine (downloadManager.DownloadThumbnails (contents, subCatDir, 0));
				}
			}
		}
	}

	/// <summary>
	/// Uses the same rule as DownloadManager's check: the resolved path must lie under localPath
	/// followed by a separator.
	/// </summary>
	private static bool IsInsideLocalPath (string path) {
		string localPath = AppData.Instance.localPath;
		string basePath = Path.GetFullPath (string.IsNullOrEmpty (localPath) ? "." : localPath).TrimEnd ('/', '\\') + Path.DirectorySeparatorChar;
		return Path.GetFullPath (path).StartsWith (basePath, StringComparison.Ordinal);
	}

	/// <summary>
	/// Plays this object's AudioSource, which EnableAudio unmutes two seconds after Start.
	/// </summary>
	public void PlayTick () {
		GetComponent<AudioSource> ().Play ();
	}
}
