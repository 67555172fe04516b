/*
 * Cycles through an array of textures on a timer and draws the current one with immediate-mode
 * GUI, over the screen area of the object's own GUITexture. That GUITexture is hidden so only the
 * cycled image shows.
 */
using UnityEngine;

public class AnimatedImagesGUITex : MonoBehaviour{
	
	private GUITexture guiTex;
	private Texture origionalTex;
	private Rect origionalRect;
	private int depth = 0;
	
	public Texture[] texShowing;
	private int currentIndex = 0;
		
	public float time = 1;
	public float changeTextCountdown = 1;
		
	void Awake(){
		
		// The z position becomes the GUI draw order; OnGUI negates it so a larger z draws on top.
		depth = (int)transform.position.z;
		
		guiTex = guiTexture;
		origionalTex = guiTex.texture;
		// Converts pixelInset (centre origin, y up) into a top-left-origin GUI rectangle.
		origionalRect = new Rect(guiTex.pixelInset.x + Screen.width/2f, Screen.height/2f - guiTex.pixelInset.y - guiTex.pixelInset.height, guiTex.pixelInset.width, guiTex.pixelInset.height);
		
	}
	
	// Use this for initialization
	void Start () {
		guiTexture.enabled = false;
	}
	
	void FixedUpdate () {
		
		if(changeTextCountdown > 0){
			
			changeTextCountdown -= Time.deltaTime;
			if(changeTextCountdown <= 0){
				
				currentIndex++;
				if(currentIndex >= texShowing.Length){
					currentIndex = 0;
				}
				
				// If time is zero or negative, the countdown never restarts and cycling stops.
				changeTextCountdown = time;	
				
			}					
			
		}
		
	}
	
	void OnGUI () {		
		
		GUI.depth = 0 - depth;	
		
		GUI.DrawTexture(origionalRect, texShowing[currentIndex]);
					
	}
	
}
