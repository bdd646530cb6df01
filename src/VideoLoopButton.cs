/*
 * Loop toggle on the playback menu. The setting lives in the static ActionLoopVideo.loopVideo,
 * which RunVideo reads when it creates the player, so the choice carries over to later videos.
 * Selecting flips that flag, applies it to the running player with SetLooping, and refreshes the
 * label and icon tint. Start sets the button's look from the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using VRStandardAssets.Utils;
using UnityEngine.EventSystems;

public class VideoLoopButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [HideInInspector]
    public MediaPlayerCtrl video;
    VideoPlaybackMenu videoPlaybackMenu;

    SelectionRadial sRadial;
    VRInteractiveItem interactiveItem;

    Transform infoText;
    Button thisButton;

    void Awake()
    {
        infoText = this.transform.GetChild(2);
        infoText.gameObject.SetActive(false);

        videoPlaybackMenu = this.transform.parent.parent.GetComponent<VideoPlaybackMenu>();
        thisButton = this.gameObject.GetComponent<Button>();
        thisButton.onClick.AddListener(() =>
        {
            HandleOnSelected();
        });
        sRadial = GameObject.Find("Camera").GetComponent<SelectionRadial>();
        interactiveItem = gameObject.AddComponent<VRInteractiveItem>();
        interactiveItem.OnOver += HandleOnOver;
        interactiveItem.OnOut += HandleOnOut;
    }

    private void Start()
    {
        SetButton();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        infoText.gameObject.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        infoText.gameObject.SetActive(false);
    }

    void HandleOnOver()
    {
        // Hovering subscribes selection to the shared radial's completion event and leaving
        // removes it, so only the gazed button reacts when the radial fills.
        sRadial.OnSelectionComplete += HandleOnSelected;
        OnPointerEnter(new PointerEventData(null));
    }

    void HandleOnOut()
    {
        sRadial.OnSelectionComplete -= HandleOnSelected;
        OnPointerExit(new PointerEventData(null));
    }

    void HandleOnSelected()
    {
        sRadial.StopRadial();
        videoPlaybackMenu.aSource.Play();
        this.gameObject.GetComponent<Animator>().Play("ScalePopVideoMenu");
        ActionLoopVideo.loopVideo = !ActionLoopVideo.loopVideo;
        video.SetLooping(ActionLoopVideo.loopVideo);
        SetButton();
    }

    /// <summary>
    /// With looping on, the icon at child 1 is white and the label reads "Loop On"; with looping
    /// off, the icon is tinted gray and the label reads "Loop Off".
    /// </summary>
    void SetButton()
    {
        if (ActionLoopVideo.loopVideo)
        {
            infoText.GetComponentInChildren<Text>().text = "Loop On";
            this.transform.GetChild(1).GetComponent<Image>().color = Color.white;
        }

        else
        {
            infoText.GetComponentInChildren<Text>().text = "Loop Off";
            this.transform.GetChild(1).GetComponent<Image>().color = Color.gray;
        }
    }
}
