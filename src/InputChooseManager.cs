/*
 * Turns a sideways touch swipe on mobile platforms into one call of the _SlideLeft or _SlideRight
 * delegate, which must be assigned before a swipe happens. Input is ignored while an achievement
 * shows, and a touch that begins on a collider tagged DetectIgnoreTouch never starts a drag.
 */
using UnityEngine;

public class InputChooseManager : MonoBehaviour {

	public delegate void SlideLeft();
	public delegate void SlideRight();

	private static InputChooseManager staticScript;
	
	public Camera _viewCamera;
	
	private int currentFingerID = 0;
	private Vector2 origional = new Vector2();
	private Vector2 destination = new Vector2();
	private bool isDragging = false;
	
	public SlideLeft _SlideLeft;
	public SlideRight _SlideRight;
	
	private void Start () {
		staticScript = this;
	}
	
	private void Update(){
		if(AchievementHandler.IsShowingAchievement){
			return;
		}
		switch(Application.platform){
	    case RuntimePlatform.IPhonePlayer :
	    case RuntimePlatform.Android :
	    case RuntimePlatform.WP8Player :
		{
			if (Input.touchCount > 0){
				// All touches share one start point and one drag flag, so a second finger's Began
				// replaces the first finger's start point.
				for(int i = 0; i < Input.touchCount; i++){
					if(Input.touches[i].phase == TouchPhase.Began){
						isDragging = true;
						origional = Input.touches[i].position;
						
						if(DetectIgnoreSlide(origional)){
							isDragging = false;
							origional = Vector2.zero;
						}
					}
					else if(Input.touches[i].phase == TouchPhase.Moved && isDragging){
						destination = Input.touches[i].position;
						// A swipe counts only if it stays within 30 pixels vertically. Past 20
						// pixels sideways it fires once and ends the drag, so one long swipe
						// calls the delegate once.
						if(Mathf.Abs(origional.y - destination.y) < 30){
							if(origional.x + 20 < destination.x){
								isDragging = false;
								_SlideRight();
							}
							else if(origional.x - 20 > destination.x){
								isDragging = false;
								_SlideLeft();
							}
						}
					}
					else if(Input.touches[i].phase == TouchPhase.Ended){
						isDragging = false;
						origional = Vector2.zero;
					}
				}
			}
		}
		break;
		}
	}
	
	/// <summary>
	/// Casts a ray from _viewCamera through the screen point. It returns true only when the closest
	/// hit has the DetectIgnoreTouch tag; with no hit the touch starts a normal drag.
	/// </summary>
	private bool DetectIgnoreSlide(Vector2 _position){
		RaycastHit hit;
		Ray ray = _viewCamera.ScreenPointToRay(_position);
		
		if(Physics.Raycast(ray, out hit)){
			if(hit.collider.tag == "DetectIgnoreTouch"){
				return true;
			}
		}
		return false;
	}
}
