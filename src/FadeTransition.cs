/*
 * Fades a full-screen black Image in when the scene starts and out before a scene change, by
 * writing the alpha of its material's _Color.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FadeTransition : MonoBehaviour {
	private Image fadeScreen;

	private void Start () {
		fadeScreen = gameObject.GetComponent<Image> ();
		fadeScreen.material.SetColor ("_Color", new Color (0, 0, 0, 1));
		// The overlay starts opaque, then after 0.67 seconds fades out over two seconds. Halfway,
		// at timer 1.0, alpha is 0.5, and the object disables itself when done.
		Invoke ("StartFadeIn", 0.67f);
	}

	private void StartFadeIn () {
		StartCoroutine (FadeIn ());
	}

	private IEnumerator FadeIn () {
		float duration = 2.0f;
		float timer = 0.0f;
		float fadeValue = 0.0f;
		while (timer < duration) {
			timer += Time.deltaTime;
			fadeValue = 1 - (timer / duration);
			fadeScreen.material.SetColor ("_Color", new Color (0, 0, 0, fadeValue));
			yield return null;
		}

		gameObject.SetActive (false);
	}

	/// <summary>
	/// Reactivates the overlay, ramps alpha from 0 to 1 over one second, then loads the named
	/// scene.
	/// </summary>
	public IEnumerator FadeOut (string scene) {
		float outDuration = 1.0f;
		float timer = 0.0f;
		float fadeOutValue = 0.0f;

		// transition
		gameObject.SetActive (true);
		while (timer < outDuration) {
			timer += Time.deltaTime;
			fadeOutValue = (timer / outDuration);
			fadeScreen.material.SetColor ("_Color", new Color (0, 0, 0, fadeOutValue));
			yield return null;
		}

		SceneManager.LoadScene (scene);
	}
}
