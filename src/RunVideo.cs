/*
 * Sets up video playback when the scene wakes. It adds a MediaPlayerCtrl to this object and points
 * it at the selected content's file, or at test.mp4 under persistent data when nothing is
 * selected. It starts the player and hands that one instance to every playback menu button, so all
 * controls drive the same player. Each frame it fades back to the Main scene once playback reaches
 * END or Escape is released.
 */
using UnityEngine;

public class RunVideo : MonoBehaviour
{
    public GameObject screen;
    public FadeTransition fadeTransition;
    public VideoPlaybackMenu videoPlaybackMenu;

    private MediaPlayerCtrl vid;

    Quaternion fix;

    void Awake()
    {

        // For 360 content the screen gets a uniform -15 scale, which mirrors it on all three axes,
        // plus the fixed rotation stored in fix.
        if (AppData.Instance.selectedContent != null && AppData.Instance.selectedContent.is360 == true)
        {
            screen.transform.localScale = new Vector3(-15, -15, -15);
            fix = Quaternion.Euler(new Vector3(0, -90, 180));
            screen.transform.localRotation = fix;
        }
        vid = this.gameObject.AddComponent<MediaPlayerCtrl>();
        vid.m_TargetMaterial = new GameObject[] { screen };
        if (AppData.Instance.selectedContent != null)
        {
            vid.m_strFileName = "file://" + AppData.Instance.ContentPath();
        }
        else
        {
            vid.m_strFileName = "file://" + Application.persistentDataPath + "/test.mp4";
        }
        vid.m_bLoop = ActionLoopVideo.loopVideo;
        vid.Play();
        videoPlaybackMenu.playButton.GetComponent<VideoPlayPauseButton>().video = vid;
        videoPlaybackMenu.audioButton.GetComponent<VideoAudioButton>().video = vid;
        videoPlaybackMenu.timeline.GetComponent<VideoTimeline>().video = vid;
        videoPlaybackMenu.loopButton.GetComponent<VideoLoopButton>().video = vid;
        videoPlaybackMenu.restartButton.GetComponent<VideoRestartButton>().video = vid;
    }

    void Update()
    {
        if(vid.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.END)
        {
            StartCoroutine(fadeTransition.FadeOut("Main"));
        }

        if(Input.GetKeyUp(KeyCode.Escape))
        {
             StartCoroutine(fadeTransition.FadeOut("Main"));
        }

    }


}
