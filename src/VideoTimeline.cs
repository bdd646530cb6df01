using UnityEngine;
using UnityEngine.UI;
using System;

public class VideoTimeline : MonoBehaviour {
	
	//The text that shows the current time and time of total video
	private Text timeText;
	// The actual image with a marker
	private Image timeLine;
	// The marker on the timeline
	private RectTransform timeLineMarker;
	
	[HideInInspector]
	public MediaPlayerCtrl video;

	//The total duration of the video
	private TimeSpan duration;
	private string niceDuration;
	// The videos current position
	private TimeSpan position;
	private string nicePosition;

	//Counter for refresh rate
	private int counter;
	private int refreshRate = 30;

	//Calculate the position of the marker
	private float markerPosition;

	//Get video playback duration
	public int mil;
	private int seconds;

	void Awake(){
		
		timeLine = gameObject.GetComponent<Image> ();
		
		timeLineMarker = transform.GetChild (0).GetComponent<RectTransform> ();
		timeText = timeLineMarker.GetChild (0).GetComponentInChildren<Text> ();
		
		timeText.text = string.Empty;
	}

	// Use this for initialization
	void Start () {
		// Reads the duration half a second after Start. Until then niceDuration is null, and the
		// text shows the position followed by an empty total.
		Invoke("LateStart", 0.5f);
	}
	
	void LateStart(){
		mil = GameObject.Find ("_SceneController").GetComponent<MediaPlayerCtrl> ().GetDuration ();

		duration = TimeSpan.FromMilliseconds(mil);
		// Only minutes and seconds are kept, so hours drop out. For example, 3,725,000 ms shows as
		// "02:05".
		niceDuration = string.Format("{0:D2}:{1:D2}", duration.Minutes, duration.Seconds);		
	}
	
	// Update is called once per frame
	void Update () {
		counter++;

		if (video.GetCurrentState () == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING) {
			// The marker's x runs from 0 to 1000 over the video. For example, 30,000 ms of 120,000
			// ms gives 250.
			markerPosition = (float)video.GetSeekPosition() / video.GetDuration() * 1000;

			timeLineMarker.anchoredPosition = new Vector2(markerPosition, 0);
			
			// The marker moves every playing frame, but the text refreshes only when counter
			// exceeds 30, which is every 31 frames.
			if(counter > refreshRate){
				counter = 0;
				
				position = TimeSpan.FromMilliseconds(video.GetSeekPosition());
				nicePosition = string.Format("{0:D2}:{1:D2}", position.Minutes, position.Seconds);
				
				timeText.text = nicePosition + " / " + niceDuration;
			}
		}
	}
}
