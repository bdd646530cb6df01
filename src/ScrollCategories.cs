/*
 * Pages a horizontal row of buttons by fixed steps, with one instance per direction, each linked
 * to the other through otherScrollCategories. SetScrollButtons sizes the row to its active
 * children, moves it back to the left edge and sets a scroll limit. Each selection animates the
 * row by one step and re-enables the opposite button. SetColliders then enables only the children
 * inside the visible area, and a button that reaches its limit disables itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using VRStandardAssets.Utils;


public class ScrollCategories : MonoBehaviour {

	SelectionRadial sRadial;
	VRInteractiveItem interactiveItem;
	public ScrollCategories otherScrollCategories;
	public GenerateMainUI generateMainUI;
	[HideInInspector] public Button thisButton;
	public ScrollDirection scrollDirection;
	public enum ScrollDirection{Forward, Back};
	public RectTransform scrollGroup;
	float maxScrollAmount;
	float amountScrolled;
	/// <summary>
	/// This is -1 for Forward (the row moves left) and +1 for Back, so amountScrolled ×
	/// directionMultiplier grows toward maxScrollAmount in both directions.
	/// </summary>
	float directionMultiplier;
	float spacing;
	float scrollDuration = 0.2f;
	float scrollAmount = 91f;
	GameObject lastButton;

	void Awake()
	{
		thisButton = gameObject.GetComponent<Button>(); //touch
		thisButton.onClick.AddListener (() => {HandleOnSelected();}); //touch
		
		interactiveItem = gameObject.AddComponent<VRInteractiveItem> ();
		interactiveItem.OnOver += HandleOnOver;
		interactiveItem.OnOut += HandleOnOut;
		sRadial = GameObject.Find ("Camera").GetComponent<SelectionRadial> ();
	}

	void Start () 
	{
	}

	void DelayedStart()
	{
		if (AppData.Instance.isInitialized == false) 
		{
			AppData.Instance.onAppDataReady += SetScrollButtons;
		} 
		else 
		{
			SetScrollButtons ();
		}
	}



	public void SetScrollButtons()
	{
		float viewWidth = scrollGroup.parent.GetComponent<RectTransform> ().rect.width;
		float spacing = scrollGroup.gameObject.GetComponent<HorizontalLayoutGroup>().spacing;
		float rectWidth = scrollGroup.transform.GetChild (0).GetComponent<RectTransform> ().rect.width;
		float activeChildCount = GetActiveChildCount (scrollGroup.transform);
		// For example, three active children 80 wide with a spacing of 11 give (11 + 80) × 3 =
		// 273.
		float fullSpacing = (spacing + rectWidth) * activeChildCount;
		
		// A newly set row starts at its left edge.
		scrollGroup.localPosition =	new Vector3(0, scrollGroup.localPosition.y, scrollGroup.localPosition.z);
		
		scrollGroup.sizeDelta = new Vector2 (fullSpacing , 100);
		float scrollWidth = scrollGroup.rect.width;
			
		switch (scrollDirection) 
		{
			case ScrollDirection.Back:
				directionMultiplier = 1;
				thisButton.interactable = false;
				gameObject.GetComponent<Collider>().enabled = false;
				// The row starts at x = 0, so Back begins at its limit and stays off until the
				// forward button re-enables it.
				maxScrollAmount = 0;
				break;
			case ScrollDirection.Forward:
				directionMultiplier = -1;
				// For example, a 273-wide row in a 200-wide view can scroll 73 units; a row
				// narrower than the view gives a negative limit.
				maxScrollAmount = (scrollWidth - viewWidth);
				Invoke("SetColliders", 0.1f);
				break;
		}
	}

	void HandleOnOver()
	{
		sRadial.OnSelectionComplete += HandleOnSelected;
	}


	void HandleOnOut()
	{
		sRadial.OnSelectionComplete -= HandleOnSelected;
	}

	void HandleOnSelected()
	{
		sRadial.StopRadial ();
		otherScrollCategories.thisButton.interactable = true;
		otherScrollCategories.gameObject.GetComponent<Collider>().enabled = true;
		StartCoroutine (MoveMenu ());
	}
		


	IEnumerator MoveMenu()
	{
		Vector3 currentPosition = scrollGroup.localPosition;
		amountScrolled = currentPosition.x;
		float targetPositionX = amountScrolled + scrollAmount * directionMultiplier;
		Vector3 targetPosition = new Vector3(targetPositionX, 0, 0);
		float scrollTimer = 0;


		// The loop stops after scrollDuration, or sooner once progress reaches the limit; in both
		// cases the row is then snapped to the full step target.
		while (scrollTimer / scrollDuration <= 1 && amountScrolled * directionMultiplier < maxScrollAmount) 
		{
			scrollTimer += Time.deltaTime; //smooth out timer
			// This adds the part of one 91-unit step covered in this frame, so the total reaches
			// about one step after 0.2 seconds.
			amountScrolled += scrollAmount * directionMultiplier / scrollDuration * Time.deltaTime;
			scrollGroup.localPosition = (Vector3.Lerp(currentPosition, targetPosition, scrollTimer / scrollDuration));
			yield return null;
		}

		scrollGroup.localPosition = targetPosition;
		SetColliders ();

		if (amountScrolled * directionMultiplier >= maxScrollAmount) 
		{
			thisButton.interactable = false;
			gameObject.GetComponent<Collider>().enabled = false;

			switch (scrollDirection) 
			{
				case ScrollDirection.Back:
					lastButton = scrollGroup.transform.GetChild (0).gameObject;
					break;
				case ScrollDirection.Forward:
					int childNum = scrollGroup.childCount - 1; //child index start at 0
					lastButton = scrollGroup.transform.GetChild (childNum).gameObject;
					break;
			}
			// This runs after SetColliders, so the first or last child stays selectable even when
			// its position tests as outside the view.
			lastButton.GetComponent<Collider>().enabled = true;
			Debug.Log ("Fixing collider on: " + lastButton.name);

		}
	}

	static int GetActiveChildCount( Transform parent )
	{
		int count = 0;

		for( int i = 0; i < parent.childCount; i++ )
			if( parent.GetChild( i ).gameObject.activeInHierarchy )
				count++;

		return count;
	}

	public void SetColliders()
	{

		//Width of the visible area around the scroll group
		float dist = scrollGroup.transform.parent.GetComponent<RectTransform>().rect.width;

		//Bounds of the visible area relative to the scroll group
		float posX = scrollGroup.transform.localPosition.x;
		// These bound the visible window in the row's coordinates; for example, a row at x = -91
		// in a 200-wide view shows children from 91 up to 291.
		float negX = posX * -1.0f;
		float maxDist = dist - posX;

		//Loop through children in the scroll group and set colliders (if they are in the bounds specified)
		for (int i = 0; i < scrollGroup.childCount; i++) 
		{
			bool inBounds = false;

			float childLocalPosX = scrollGroup.GetChild (i).localPosition.x;

			if (childLocalPosX >= negX && childLocalPosX < maxDist) 
				inBounds = true;
			// When the row is no wider than the view, everything is visible and scrolling is
			// disabled.
			if(dist >= scrollGroup.sizeDelta.x)
					inBounds = true;
				
			scrollGroup.GetChild (i).GetComponent<Collider>().enabled = inBounds;

		} 

		// SetColliders runs after every step and can re-enable a button that sits at its limit, so
		// MoveMenu's limit check must come afterwards.
		if (dist >= scrollGroup.sizeDelta.x) 
		{
			gameObject.GetComponent<Collider>().enabled = false;
			thisButton.interactable = false;
		} 
		else 
		{
			gameObject.GetComponent<Collider>().enabled = true;
			thisButton.interactable = true;
		}
	}
}
