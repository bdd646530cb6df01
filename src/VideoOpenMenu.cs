/*
 * Button that opens the full playback menu. Selecting it, by click or by a filled gaze radial,
 * stops the radial, plays the menu sound, pops the button and calls OpenCloseMenu(true), which
 * hides this button and shows the other controls.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using UnityEngine.EventSystems;

public class VideoOpenMenu : MonoBehaviour
{
    VideoPlaybackMenu videoPlaybackMenu;
    Button thisButton;

    SelectionRadial sRadial;
    VRInteractiveItem interactiveItem;

    void Awake()
    {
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
        
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        
    }

    /// <summary>
    /// Hovering subscribes HandleOnSelected to the radial's completion event and leaving removes
    /// it, which keeps selection tied to the gazed button.
    /// </summary>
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
        videoPlaybackMenu.OpenCloseMenu(true);
    }
}
