/*
 * Connects the LevelMenu2D singleton to swipe gestures and click feedback. Awake subscribes to its
 * item-click event and to the static SwipeDetector events, and OnDestroy removes the same
 * handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VerticalDemoClicker : MonoBehaviour {
	
	void Awake()
	{
		LevelMenu2D.I.OnItemClicked += jogarPromo;
		
		SwipeDetector.OnSwipeDown += gotoBackItem;
		SwipeDetector.OnSwipeUp += gotoNextItem;
	}

	void OnDestroy()
	{
		if (LevelMenu2D.I != null)
			LevelMenu2D.I.OnItemClicked -= jogarPromo;
		
		SwipeDetector.OnSwipeDown -= gotoBackItem;
		SwipeDetector.OnSwipeUp -= gotoNextItem;
	}

	void gotoNextItem()
	{
		// Swipe up reaches this handler, which calls the menu's gotoBackItem; the handler names
		// are crossed relative to the menu calls they make.
		LevelMenu2D.I.gotoBackItem();
	}

	void gotoBackItem()
	{
		LevelMenu2D.I.gotoNextItem();
	}

    void jogarPromo(int id, GameObject btn)
    {
        // Fades the clicked button to transparent over 0.5 s, and the second tween, delayed 0.5 s,
        // brings it back to full alpha.
        iTween.FadeTo(btn, 0, 0.5f);
        iTween.FadeTo(btn, iTween.Hash("alpha", 1f, "delay", 0.5f,"time",0.5f));
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
