/*
 * Turns a camera around its vertical axis while a single finger drags across the screen, and
 * ignores touches while a mouse press that began on a collider is held. The resulting yaw is kept
 * in a static field, and MyStart reapplies it when a new instance starts.
 */
using UnityEngine;

public class RotateView : MonoBehaviour {

	public GameObject camera;
	private float rotationRate = -0.4f;
	private bool wasRotating = false;
	private bool isInteracting = false;
	public static float persistantOrientation;

	// Use this for initialization
	void Start () {
		MyStart ();
	}
	
	void Update () {
		//Mouse input
		if (Input.GetMouseButtonDown (0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 50))
				isInteracting = true;
		}

		if (Input.GetMouseButtonUp (0))
			isInteracting = false;


		//Touchscreen input
		if (Input.touchCount > 0 && !isInteracting) {

			Touch touch = Input.GetTouch (0);

			if (Input.touchCount == 1) {

				if (touch.phase == TouchPhase.Began) {
					wasRotating = false; //if was rotating, reset 
				} else if (touch.phase == TouchPhase.Moved) {
					// For example, a 50-pixel drag to the right gives 50 × -0.4 = -20 degrees of
					// yaw.
					camera.transform.Rotate (0.0f, touch.deltaPosition.x * rotationRate, 0.0f);
					persistantOrientation = camera.transform.rotation.eulerAngles.y;
					wasRotating = true;
				}
			}
		}
	}


	public void MyStart()
	{
		camera.transform.Rotate (new Vector3(0f, persistantOrientation, 0f));
	}

}
