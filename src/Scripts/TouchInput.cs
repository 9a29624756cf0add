using UnityEngine;
using System.Collections;

// Reads the touch screen once a frame and keeps the gestures where everyone can ask for them:
// a one finger sideways swipe (true for the frame it ends, direction +1 right / -1 left)
// and a two finger pinch (zoomDistance > 0 when the fingers close, < 0 when they spread)
[System.Serializable]
public class TouchInput : MonoBehaviour {
	public static bool swipe = false;
	public static int swipeDirection = 0;
	public static bool waitZoom = false;
	public static bool zooming = false;
	public static float zoomDistance = 0;
	
	public float minSwipeDistance = 50;
	
	private Vector2 swipeStart;
	private bool swipeTracking = false;
	private float pinchStartDistance = 0;
	
	public virtual void Update() {
		swipe = false;
		swipeDirection = 0;
		
		if(Input.touchCount >= 2) {
			// pinch, no walking or swiping until all fingers are lifted
			Touch first = Input.touches[0];
			Touch second = Input.touches[1];
			float distance = Vector2.Distance(first.position, second.position);
			if(!zooming) {
				zooming = true;
				pinchStartDistance = distance;
			}
			zoomDistance = pinchStartDistance - distance;
			waitZoom = true;
			swipeTracking = false;
		}
		else {
			zooming = false;
			zoomDistance = 0;
			if(Input.touchCount == 0)
				waitZoom = false;
			else if(!waitZoom) {
				Touch touch = Input.touches[0];
				if(touch.phase == TouchPhase.Began) {
					swipeStart = touch.position;
					swipeTracking = true;
				}
				else if((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && swipeTracking) {
					swipeTracking = false;
					float dx = touch.position.x - swipeStart.x;
					float dy = touch.position.y - swipeStart.y;
					if(touch.phase == TouchPhase.Ended && Mathf.Abs(dx) >= minSwipeDistance && Mathf.Abs(dx) > Mathf.Abs(dy)) {
						swipe = true;
						swipeDirection = (dx > 0) ? 1 : -1;
					}
				}
			}
		}
	}
}
