/*
 * Play/pause toggle on the playback menu, driving the MediaPlayerCtrl that RunVideo assigns after
 * creating the player. The label and sprite show the action the next selection will take: Pause
 * while the video plays, Play otherwise. Gaze hover subscribes to the shared SelectionRadial and
 * shows the info label. Selection, by click or by a filled radial, reads the player state and then
 * pauses or plays.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using VRStandardAssets.Utils;
using UnityEngine.EventSystems;

public class VideoPlayPauseButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [HideInInspector]
    public MediaPlayerCtrl video;
    VideoPlaybackMenu videoPlaybackMenu;

    SelectionRadial sRadial;
    VRInteractiveItem interactiveItem;

    public Sprite playSprite;
    public Sprite pauseSprite;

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

    void OnEnable()
    {
        // video stays null until RunVideo's Awake assigns it, and this guard skips syncing until
        // then. Each enable after that, such as OpenCloseMenu showing the button again, sets the
        // label from the player's current state.
        if (video != null)
        {
            if (video.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
            {
                SetButton(true);
            }
            else
            {
                SetButton(false);
            }
        }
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
        // Any state other than PLAYING, END included, leads to Play.
        if (video.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
        {
            SetButton(false);
            video.Pause();
        }

        else
        {
            SetButton(true);
            video.Play();
        }
    }

    /// <summary>
    /// Child 1 holds the icon image and child 2 the label text.
    /// </summary>
    public void SetButton(bool isPlaying)
    {
        if (isPlaying)
        {
            infoText.GetComponentInChildren<Text>().text = "Pause";
            this.transform.GetChild(1).GetComponent<Image>().sprite = pauseSprite;
        }

        else
        {
            infoText.GetComponentInChildren<Text>().text = "Play";
            this.transform.GetChild(1).GetComponent<Image>().sprite = playSprite;
        }
    }
}
