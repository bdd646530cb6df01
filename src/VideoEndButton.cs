/*
 * Playback menu button that leaves the video. Selecting it, by click or by a filled gaze radial,
 * fades out to the Main scene, disables the VideoPlaybackMenu component so its Update stops, pops
 * the button and plays the menu sound. Hovering shows the info label at child 2 and subscribes to
 * the shared radial's completion event; leaving hides the label and unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using UnityEngine.EventSystems;

public class VideoEndButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public FadeTransition fadeTransition;

    SelectionRadial sRadial;
    VRInteractiveItem interactiveItem;

    VideoPlaybackMenu videoPlaybackMenu;
    Button thisButton;
    Transform infoText;

    void Awake()
    {
        videoPlaybackMenu = this.transform.parent.parent.GetComponent<VideoPlaybackMenu>();

        infoText = this.transform.GetChild(2);
        infoText.gameObject.SetActive(false);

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
        // The fade coroutine runs on this button, so disabling the menu component on the next line
        // does not stop it.
        StartCoroutine(fadeTransition.FadeOut("Main"));
        videoPlaybackMenu.enabled = false;
        this.gameObject.GetComponent<Animator>().Play("ScalePopVideoMenu");
        videoPlaybackMenu.aSource.Play();
    }
}
