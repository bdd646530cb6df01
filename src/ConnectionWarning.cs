/*
 * Shows this warning for five seconds only if the first Start in the process finds no network.
 * Every later Start hides it.
 */
using UnityEngine;

public class ConnectionWarning : MonoBehaviour {
	private static bool hasWarned = false;

	private void Start () {
		if (Application.internetReachability != NetworkReachability.NotReachable || hasWarned == true) {
			gameObject.SetActive (false);
		} else {
			Invoke ("CloseWarning", 5);
		}
		hasWarned = true;
	}

	private void CloseWarning () {
		gameObject.SetActive (false);
	}
}
