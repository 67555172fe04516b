/*
 * Blinks the GameObject's GUITexture by toggling it on and off every time seconds.
 */
using UnityEngine;

public class FlashImagesGUITex : MonoBehaviour {
	
	private GUITexture guiTex;
	private Texture origionalTex;
	private Rect origionalRect;
	private int depth;
	public float time = 1.0f;
	private float changeTextCountdown = 1.0f;
	
	void Awake()
	{
		depth = (int)transform.position.z;
		changeTextCountdown = time;
		guiTex = guiTexture;
		origionalTex = guiTex.texture;
		origionalRect = new Rect(guiTex.pixelInset.x + Screen.width/2f, Screen.height/2f - guiTex.pixelInset.y - guiTex.pixelInset.height, guiTex.pixelInset.width, guiTex.pixelInset.height);
	}
	
	void FixedUpdate()
	{
		if	(changeTextCountdown > 0)
		{
			// Inside FixedUpdate, Time.deltaTime returns the fixed step, so the countdown follows
			// physics steps. If time is zero or less, the countdown stops after the first toggle.
			changeTextCountdown -= Time.deltaTime;
			
			if	(changeTextCountdown <= 0)
			{
				guiTex.enabled = !guiTex.enabled; 
				changeTextCountdown = time;
			}
		}
	}
}
