/*
 * Mute toggle on the video playback menu. It finds its menu two parents up and the SelectionRadial
 * on the object named Camera, and it receives its MediaPlayerCtrl from RunVideo. Gaze hover
 * subscribes to the radial's completion event and shows the info label. Selection, by click or by
 * a filled radial, plays the menu sound, pops the button and flips the mute state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using VRStandardAssets.Utils;
using UnityEngine.EventSystems;

public class VideoAudioButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    VideoPlaybackMenu videoPlaybackMenu;

    [HideInInspector]
    public MediaPlayerCtrl video;
    Button thisButton;

    SelectionRadial sRadial;
    VRInteractiveItem interactiveItem;

    public Sprite muteSprite;
    public Sprite unmuteSprite;
    /// <summary>
    /// isMute starts false, so the first selection mutes the video; the player volume is set to 0
    /// or 1 to match.
    /// </summary>
    private bool isMute;

    Transform infoText;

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
        isMute = !isMute;
        SetButton(isMute);
    }

    /// <summary>
    /// Child 1 holds the icon image and child 2 the info label, so the button's child order must
    /// stay fixed.
    /// </summary>
    void SetButton(bool isMute)
    {
        if (isMute)
        {
            video.SetVolume(0);
            infoText.GetComponentInChildren<Text>().text = "Mute On";
            this.transform.GetChild(1).GetComponent<Image>().sprite = muteSprite;
        }
        else
        {
            video.SetVolume(1);
            infoText.GetComponentInChildren<Text>().text = "Mute Off";
            this.transform.GetChild(1).GetComponent<Image>().sprite = unmuteSprite;
        }
    }

}
