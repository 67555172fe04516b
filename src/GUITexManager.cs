/*
 * Draws a GUITexture's image through OnGUI, optionally rotated around a pivot, instead of showing
 * the component itself. Awake turns the pixel inset into a top-left screen rect, and FixedUpdate
 * turns the angle after a delay, stopping at endDegree unless looping.
 */
using UnityEngine;

public class GUITexManager : MonoBehaviour {
	
	private GUITexture guiTex;
	
	private Texture origionalTex;
	private Rect origionalRect;
	public Vector2 pivot;
	
	public float startDegree;
	public float rotateDelay;
	public float rotateSpeed;
	public float endDegree;
	
	public bool isLoop;
	public bool isClockwise = true;
	private float currentDegree;
	public bool haveRotate;
	
	private int depth;
	void Awake(){
		depth = (int)transform.position.z;
		
		if(guiTexture != null){
			guiTex = guiTexture;
			origionalTex = guiTex.texture;
			// The inset is measured from screen centre with y up; GUI rects start top-left with y
			// down. For example, inset y -50 and height 100 on a 600-high screen give y
			// 300+50-100=250.
			origionalRect = new Rect((guiTex.pixelInset.x + Screen.width/2f) , (Screen.height/2f)- guiTex.pixelInset.y -  guiTex.pixelInset.height, guiTex.pixelInset.width, guiTex.pixelInset.height);
		}
		
		if(startDegree<0) startDegree+= 360;
		if(endDegree<=0) endDegree+=360;
		
		currentDegree = startDegree;
	}
	void Start(){
		guiTexture.enabled = false;	
	}	
	void FixedUpdate(){
		if(rotateDelay <= 0) {
			if(isClockwise){
				currentDegree += (rotateSpeed*Time.fixedDeltaTime);
				// When endDegree is below startDegree, the angle is clamped only after it has
				// wrapped past 360.
				if(!isLoop) if(currentDegree > endDegree && (endDegree >= startDegree || currentDegree < startDegree)) currentDegree = endDegree;
				if(currentDegree > 360) currentDegree -= 360;
			}else{
				currentDegree -= (rotateSpeed*Time.fixedDeltaTime);
				if(currentDegree < 0) currentDegree += 360;
				if(!isLoop) if(currentDegree < endDegree && (endDegree <= startDegree || currentDegree > startDegree)) currentDegree = endDegree;
			}
		}
		else	rotateDelay -= Time.fixedDeltaTime;
		
		
		
	}
	
	void OnGUI(){
		GUI.depth =  0-depth;
		if(!haveRotate){
			GUI.DrawTexture(origionalRect, origionalTex);	
		}else{
			GUIUtility.RotateAroundPivot(currentDegree, pivot + new Vector2(origionalRect.x, origionalRect.y));
			GUI.DrawTexture(origionalRect, origionalTex);
			
			// Undoes the rotation so later GUI drawing is unrotated.
			GUIUtility.RotateAroundPivot(-currentDegree, pivot + new Vector2(origionalRect.x, origionalRect.y));
		}
	}
}
