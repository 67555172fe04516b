/*
 * Shows a bottom-centre panel that slides up and fills a bar from the old to the new total
 * progress with a looping tank icon, then hides. GainProgress is static and works through the
 * instance set in Awake. It adds points to the saved total only while that total is below 100000,
 * saves it and starts the slide. Update runs the slide, then a 3 s hide timer during which the
 * fill and the tank icon animate. Start grants 100 points one second after the rects and atlas
 * regions are set up.
 */
using UnityEngine;
using System.Collections;
using Tilemap;

public class TotalProgressManager : MonoBehaviour {
	private static TotalProgressManager staticScript;
	
	private int oldProgress;
	private int currentProgressPoint;
	private int tankAnimationIndex;
	
	private float showFullPanelCountdown;
	private float hidePanelCountdown;
	private float timeSinceStartAnimating;
	
	private bool isShowing;
	
	private Rect parentRect;
	private Rect progressBGRect;
	private Rect progressInnerRect;
	private Rect indicatorBG;
	private Rect indicatorLabelRect;
	private Rect tankRect;
    public Texture atlasTex1;

    private GUIStyle progressPercentStyle;

	// real atlas coors
	private Rect blackBgAtlasCoor;
	/// <summary>
	/// Pixel regions in atlasTex1, turned into texture coordinates in InitAtlasCoors.
	/// </summary>
	private Rect progressBGAtlasCoor;
	private Rect progressInnerAtlasCoor;
	private Rect indicatorBGAtlasCoor;
	/// <summary>
	/// Five frames of the tank icon, cycled by Update.
	/// </summary>
	private Rect[] tankAnimationAtlasCoors = new Rect[5];
	
	void Awake() {
		staticScript = this;	
	}
	
	/// <summary>
	/// The yield lets the rects and atlas regions be set before this automatic GainProgress call.
	/// </summary>
	IEnumerator Start() {
		InitRects();
		InitAtlasCoors();
		
		yield return new WaitForSeconds(1);
		
		GainProgress(100);
	}
	
	private void InitRects() {
		// The panel is 20% of screen height wide by the 256:36 atlas ratio; at 1080 high that is
		// 216 by 1536.
		parentRect.height = Screen.height*0.2f;
		parentRect.width = parentRect.height*256/36;
		parentRect.x = (Screen.width - parentRect.width)/2;
		parentRect.y = Screen.height - parentRect.height;
		
		progressBGRect.width = parentRect.width*0.5f;
		progressBGRect.height = progressBGRect.width*30/232;
		progressBGRect.x = (parentRect.width - progressBGRect.width)/2;
		progressBGRect.y = parentRect.height-progressBGRect.height*1.1f;
				
		progressInnerRect.height = progressBGRect.height*0.33f;
		progressInnerRect.width = progressBGRect.width*0.98f;
		progressInnerRect.x = progressBGRect.x + progressBGRect.width*0.005f;
		progressInnerRect.y = progressBGRect.y + 0.5f*progressBGRect.height;

		indicatorBG.width = progressBGRect.width*41/232;
		indicatorBG.height = indicatorBG.width*85/82;
		indicatorBG.x = 0;
		indicatorBG.y = progressInnerRect.y-indicatorBG.height;
		
		indicatorLabelRect.width = indicatorBG.width*2;
		indicatorLabelRect.height = indicatorBG.height*0.4f;
		indicatorLabelRect.x = 0;
		indicatorLabelRect.y = indicatorBG.height*0.4f;
		
		tankRect.width = indicatorBG.width*0.8f;
		tankRect.height = tankRect.width*43/90;
		tankRect.x = 0;
		tankRect.y = indicatorBG.height*0.1f;

		progressPercentStyle = new GUIStyle(GameManager.Skin.label);
		progressPercentStyle.fontSize = 30;
		progressPercentStyle.alignment = TextAnchor.MiddleLeft;
		// Starts from 30 and shrinks until the text "100" fits under the label height.
		while(progressPercentStyle.CalcHeight(new GUIContent("100"),100) >= indicatorLabelRect.height)
			progressPercentStyle.fontSize--;
	}
	
	private void InitAtlasCoors() {
		float atlasWidth = atlasTex1.width;
		float atlasHeight = atlasTex1.height;
		blackBgAtlasCoor = Utility.GetTexCoor(new Rect(0, 177, 256, 36),atlasWidth,atlasHeight);
		progressBGAtlasCoor = Utility.GetTexCoor(new Rect(0, 226, 232, 30),atlasWidth,atlasHeight);
		progressInnerAtlasCoor = Utility.GetTexCoor(new Rect(0, 215, 159, 10),atlasWidth,atlasHeight);
		indicatorBGAtlasCoor = Utility.GetTexCoor(new Rect(0, 91, 82, 86),atlasWidth,atlasHeight);
		
		tankAnimationAtlasCoors[0] = Utility.GetTexCoor(new Rect(0, 0, 90, 43),atlasWidth,atlasHeight);
		tankAnimationAtlasCoors[1] = Utility.GetTexCoor(new Rect(90, 0, 90, 43),atlasWidth,atlasHeight);
		tankAnimationAtlasCoors[2] = Utility.GetTexCoor(new Rect(0, 43, 90, 43),atlasWidth,atlasHeight);
		tankAnimationAtlasCoors[3] = Utility.GetTexCoor(new Rect(90, 43, 90, 43),atlasWidth,atlasHeight);
		tankAnimationAtlasCoors[4] = Utility.GetTexCoor(new Rect(90, 91, 90, 43),atlasWidth,atlasHeight);
	}
	
	void Update() {
		if(showFullPanelCountdown > 0) {
			// The countdown falls from 1 at 2 per second, so the lerp factor runs from 0.5 to 1
			// over half a second. The panel starts half risen and ends fully shown.
			parentRect.y = Mathf.Lerp(Screen.height,Screen.height - parentRect.height,1.5f-showFullPanelCountdown);
			showFullPanelCountdown -= 2*Time.deltaTime;
			
			if(showFullPanelCountdown <= 0) {
				timeSinceStartAnimating = 0;
				// Resetting the animation time makes the bar fill start from oldProgress once the
				// slide is done.
				hidePanelCountdown = 3;
			}
		}
		
		if(hidePanelCountdown > 0) {
			hidePanelCountdown -= Time.deltaTime;
			if(hidePanelCountdown <= 0) {
				isShowing = false;
			}
		}
		
		if(isShowing && showFullPanelCountdown <= 0) {
			timeSinceStartAnimating += Time.deltaTime;
			// Ten frames per second over five frames; 0.26 s rounds to 3.
			tankAnimationIndex = Mathf.RoundToInt(timeSinceStartAnimating*10)%5;
		}
	}
	
	public static void GainProgress(int amount) {
		staticScript.oldProgress = PlayerData.LoadProgress();
		// At or above 100000 nothing is added or saved and the panel is not shown.
		if(staticScript.oldProgress < 100000) {
			staticScript.currentProgressPoint = staticScript.oldProgress + amount;
			PlayerData.SaveProgress(staticScript.currentProgressPoint);
		
			staticScript.showFullPanelCountdown = 1;
			staticScript.isShowing = true;
		}
		
		//log analytic
		for(int i=10;i<=100;i++) {
			// Logs each whole percent from 10 to 100 that this gain crosses; 9800 plus 400 crosses
			// 10% and logs 10.
			if(staticScript.oldProgress*100f/100000 < i 
				&& (staticScript.currentProgressPoint)*100f/100000 >= i) {
				Logs.LogTotalProgress(i);
			}
		}
	}
	
	private void OnGUI() {
		// A lower depth draws in front of OnGUI calls that use a higher depth.
		GUI.depth = -1;
		if(isShowing) {
			DrawPanel();
		}
	}
	
	private void DrawPanel() {
		GUI.DrawTextureWithTexCoords(parentRect,atlasTex1,blackBgAtlasCoor);
		
		GUI.BeginGroup(parentRect);
		GUI.DrawTextureWithTexCoords(progressBGRect,atlasTex1,progressBGAtlasCoor);
		
		// Mathf.Lerp clamps its factor, so the fill moves from the old to the new points over one
		// second. Percent is points divided by 1000.
		float showingProgress = Mathf.Lerp(oldProgress,currentProgressPoint,timeSinceStartAnimating);
		float showingPercent = showingProgress*100/100000;
		
		// The inner texture keeps its full width inside a group narrowed to the percent, so the
		// group clips it rather than stretching it.
		Rect progressInnerGroupRect = progressInnerRect;
		progressInnerGroupRect.width = progressInnerRect.width*showingPercent/100;
		GUI.BeginGroup(progressInnerGroupRect);
		// Coordinates inside a group are relative, so the shared rect is moved to zero for the
		// draw and then restored for the next frame.
		progressInnerRect.x = 0;
		progressInnerRect.y = 0;
		GUI.DrawTextureWithTexCoords(progressInnerRect,atlasTex1,progressInnerAtlasCoor);
		progressInnerRect.x = progressInnerGroupRect.x;
		progressInnerRect.y = progressInnerGroupRect.y;
		GUI.EndGroup();
		
		// The indicator rides on the fill's right edge, and the label sits just right of it.
		indicatorBG.x = progressInnerGroupRect.x + progressInnerGroupRect.width;
		GUI.DrawTextureWithTexCoords(indicatorBG,atlasTex1,indicatorBGAtlasCoor);
		GUI.BeginGroup(indicatorBG);
		GUI.DrawTextureWithTexCoords(tankRect,atlasTex1,tankAnimationAtlasCoors[tankAnimationIndex]);
		GUI.EndGroup();
		
		string len = showingPercent + "%";
		// Fractional percents are truncated to one decimal; 12.34 shows as "12.3%".
		if(showingPercent - Mathf.RoundToInt(showingPercent) != 0) {
			len = Mathf.FloorToInt(showingPercent) + "." + Mathf.FloorToInt((showingPercent*10))%10 + "%";
		}
		
		indicatorLabelRect.x = indicatorBG.x + indicatorBG.width;
		GUI.Label(indicatorLabelRect,len,progressPercentStyle);

		GUI.EndGroup();
	}
}
