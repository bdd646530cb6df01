/*
 * For 360 videos, runs the playback menu as a panel that follows the viewer's gaze. Each frame it
 * reads the camera's Euler angles and keeps the menu's yaw within menuRange degrees of the
 * camera's yaw. It also fades the canvas and reticle by the camera's pitch, and collapses and
 * hides the menu when the pitch leaves its band. OpenCloseMenu swaps the single open button for
 * the full set of controls.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoPlaybackMenu : MonoBehaviour
{
    public AudioSource aSource;
    public Image reticle;
    public Transform mainCam;

    Transform menuNull;

    CanvasGroup menuCanvas;

    Vector3 minL;
    Vector3 maxR;
    Vector3 backAngle;
    Vector3 cameraRotation;
    Vector3 menuRotation;

    float menuRange = 30;
    /// <summary>
    /// Start shifts the four pitch limits by adjustAngle to 294, 304, 339 and 359. These are the
    /// values eulerAngles reports when the camera is pitched upward by 1 to 66 degrees.
    /// </summary>
    float adjustAngle = 279;
    float minAngle = 15;
    float fullAngle = 25;
    float endAngle = 60;
    float killAngle = 80;

    [HideInInspector]
    public bool menuIsOpen;
    float opacity;

    public GameObject openButton;
    public GameObject playButton;
    public GameObject loopButton;
    public GameObject restartButton;
    public GameObject endButton;
    public GameObject audioButton;
    public GameObject timeline;

    void Start()
    {
        minAngle += adjustAngle;
        fullAngle += adjustAngle;
        endAngle += adjustAngle;
        killAngle += adjustAngle;
        menuNull = this.gameObject.transform;
        menuCanvas = this.transform.GetComponentInChildren<CanvasGroup>();
        if(AppData.Instance.selectedContent.is360 == true)
        {
            OpenCloseMenu(false);
        }
        // opacity is still 0 here, so the reticle starts fully transparent.
        reticle.color = new Color(reticle.color.r, reticle.color.g, reticle.color.b, 0.33f * opacity);
    }

    void Update()
    {
        if(AppData.Instance.selectedContent.is360 == true)
        {
            cameraRotation = mainCam.rotation.eulerAngles;
            TrackMenuRotation();
            if (cameraRotation.x > minAngle && cameraRotation.x < killAngle)
            {

                SetOpacity();
           
            }

            else if (menuCanvas.gameObject.activeInHierarchy)
            {
                OpenCloseMenu(false);
                menuCanvas.gameObject.SetActive(false);

            }
        }
        
        
    }

    void TrackMenuRotation()
    {
        menuRotation = menuNull.localRotation.eulerAngles;

        // minL and maxR are the yaw limits menuRange degrees either side of the camera, wrapped
        // into 0–360, and backAngle is the yaw directly behind. For example, a camera yaw of 10
        // gives minL 340, maxR 40 and backAngle 190.
        minL = new Vector3(0, cameraRotation.y - menuRange, 0);
        if (minL.y < 0)
        {
            minL = new Vector3(0, minL.y + 360, 0);
        }

        maxR = new Vector3(0, cameraRotation.y + menuRange, 0);
        if (maxR.y > 360)
        {
            maxR = new Vector3(0, maxR.y - 360, 0);
        }

        backAngle = new Vector3(0, cameraRotation.y + 180, 0);
        if (backAngle.y > 360)
        {
            backAngle = new Vector3(0, backAngle.y - 360, 0);
        }

        // When the window wraps past 0 (minL above maxR), a menu yaw between backAngle and minL
        // snaps to minL, and one between maxR and backAngle snaps to maxR. With the example above,
        // a menu yaw of 300 snaps to 340.
        if (minL.y > maxR.y)
        {
            if (menuRotation.y > backAngle.y && menuRotation.y < minL.y)
            {
                menuNull.rotation = Quaternion.Euler(minL);
            }
            if (menuRotation.y < backAngle.y && menuRotation.y > maxR.y)
            {
                menuNull.rotation = Quaternion.Euler(maxR);
            }
        }

        else if (backAngle.y > 180)
        {
            if (menuRotation.y > maxR.y && menuRotation.y < backAngle.y)
            {
                menuNull.rotation = Quaternion.Euler(maxR);
            }
            if (menuRotation.y > backAngle.y || menuRotation.y < minL.y)
            {
                menuNull.rotation = Quaternion.Euler(minL);
            }
        }

        else
        {
            if (menuRotation.y > maxR.y || menuRotation.y < backAngle.y)
            {
                menuNull.rotation = Quaternion.Euler(maxR);
            }
            if (menuRotation.y > backAngle.y && menuRotation.y < minL.y)
            {
                menuNull.rotation = Quaternion.Euler(minL);
            }

        }



    }

    void SetOpacity()
    {
        if (!menuCanvas.gameObject.activeInHierarchy)
        {
            menuCanvas.gameObject.SetActive(true);
        }
        float angle = cameraRotation.x;

        // Opacity ramps from 0 to 1 across the 10 degrees after minAngle, holds at 1 until
        // endAngle, then falls to 0 by killAngle. For example, pitch 299 gives 5/10 = 0.5 and
        // pitch 349 gives 1 - 10/20 = 0.5. A pitch exactly at fullAngle or endAngle matches no
        // branch and keeps the previous opacity.
        if (angle > minAngle && angle < fullAngle)
        {
            opacity = (angle - minAngle) / (fullAngle - minAngle);
        }

        if (angle > fullAngle && angle < endAngle)
        {
            opacity = 1;

        }

        if (angle > endAngle && angle < killAngle)
        {
            opacity = 1 - (angle - endAngle) / (killAngle - endAngle);

        }
        menuCanvas.alpha = opacity;
        reticle.color = new Color(reticle.color.r, reticle.color.g, reticle.color.b, 0.33f * opacity);
    }

    public void OpenCloseMenu(bool isOpen)
    {

        openButton.SetActive(!isOpen);
        playButton.SetActive(isOpen);
        loopButton.SetActive(isOpen);
        restartButton.SetActive(isOpen);
        endButton.SetActive(isOpen);
        audioButton.SetActive(isOpen);
        timeline.SetActive(isOpen);

    }
}
