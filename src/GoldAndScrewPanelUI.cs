/*
 * Draws a sliding panel that shows the player's gold and screw totals, counting the shown numbers
 * toward the totals held by GameManager. Awake stores the instance in a static field so the static
 * ShowPanel, HidePanel and IsShowing can reach it. Start then builds the layout rects before the
 * styles, because the font size is taken from a label rect. Each Update steps the displayed
 * counts, slides the panel in from the left while shown, and hides it three seconds after the
 * counts stop changing. OnGUI draws the panel only while it is shown.
 */
using UnityEngine;
using Prime31;




public class GoldAndScrewPanelUI : MonoBehaviour
{
	
	//STATIC STUFF

	static GoldAndScrewPanelUI staticScript;
	
	
	
	
	//NON-STATIC STUFF
	bool isShowing = false;
	bool isShowingRestorePurchase = false;
	
	//GUISkin
	GUISkin skin;
	
	//GUIStyle
	GUIStyle goldLabelInBuyingStyle;
	GUIStyle processingTransStyle;
	GUIStyle ownedGoldScrewStyle;
	GUIStyle restorePurchaseStyle;
	
	
	//GUIRect for panel parents
	Rect leftParentRect;


	float leftParentRectFirstX;
	
	
	//GUIRect for panel owned Gold & screw
	Rect ownedIconGoldRect;
	Rect ownedGoldRect;
	Rect ownedGoldLabelRect;
	Rect ownedSumGoldRect;
	
	Rect ownedIconScrewRect;
	Rect ownedScrewRect;
	Rect ownedScrewLabelRect;
	Rect ownedSumScrewRect;
	
	Rect restorePurchaseBGRect;
	Rect restorePurchasePlusRect;
	Rect restorePurchaseLabelRect;
	
	
	public Texture goldScrewLabelTex;
	public Texture goldScrew2LabelTex;
	
	public Texture goldIconTex;
	public Texture screwIconTex;
	
	
	int tempDisplayGold = 0;
	int tempDisplayScrew = 0;
	float goldTickInterval = 0.1f;
	/// <summary>
	/// Starts equal to the interval, so the first frame that finds a difference fires a tick at
	/// once.
	/// </summary>
	float timeSinceLastGoldTick = 0.1f;
	
	
	/// <summary>
	/// Seconds since a displayed count last differed from its total; Update hides the panel once
	/// this passes three.
	/// </summary>
	float timeSinceLastGoldScrewChange = 0f;
	
	
	/// <summary>
	/// Reads the instance stored in Awake, so it can only be used after an instance has awoken.
	/// </summary>
	public static bool IsShowing
	{
		get
		{
			return staticScript.isShowing;
		}
	}
	
	void Awake ()
	{
		staticScript = this;
	}

	void Start ()
	{
		skin = GameManager.Skin;
		
		InitRects();
		InitStyle();
	}
	
	/// <summary>
	/// Sizes everything from the screen height. On an 800-pixel screen, rows are 50 high and 200
	/// wide at x = y = 60, and the second row starts at 60+50+5 = 115. The hidden x is -(60+200) =
	/// -260, which puts the panel fully past the left edge.
	/// </summary>
	void InitRects()
	{
		//TOP PARENT
		//PANEL OWNED GOLD AND SCREW
		float parentY = Screen.height * 0.075f;
		float parentX = parentY;
		
		float parentHeight = Screen.height * 0.0625f;
		
		
		float parentWidth = parentHeight * 128f / 32f;
		
		ownedGoldRect = new Rect(parentX, parentY, parentWidth, parentHeight);
		// Offsets are relative to the row group opened in DrawUserGoldAndScrew and are fractions
		// of a 128 by 32 layout. With a 200 by 50 row, the label sits at about (93.8, 12.5) and is
		// 85.9 by 25.
		ownedGoldLabelRect = new Rect(parentWidth * 60f / 128f, parentHeight*8f/32f, parentWidth * 55f / 128f, parentHeight * 16f / 32f);

		float icongoldY = 0f;
		float icongoldHeight = parentHeight;
		float icongoldWidth = icongoldHeight;
		ownedIconGoldRect = new Rect(parentWidth *0.1f, icongoldY, icongoldWidth, icongoldHeight);
		
		
		float goldsumHeight = parentHeight;
		float gldsumWidth = parentHeight * 2f;
		// Unlike the icon and label, the sum rect is in panel coordinates. It starts at 95% of the
		// row width, so it overlaps the row's right end.
		ownedSumGoldRect = new Rect(ownedGoldRect.x+ownedGoldRect.width*0.95f, ownedGoldRect.y, gldsumWidth, goldsumHeight);
		
		float secondRowY = parentY + parentHeight + 5f;
		
		ownedScrewRect = new Rect(parentX, secondRowY, parentWidth, parentHeight);
		ownedScrewLabelRect = new Rect(parentWidth * 60f / 128f, parentHeight * 8f / 32f, parentWidth * 55f / 128f, parentHeight * 16f / 32f);
		
		float iconscrewY = 0f;
		float iconscrewHeight = parentHeight;
		float iconscrewWidth = iconscrewHeight;
		ownedIconScrewRect = new Rect(parentWidth * 0.1f, iconscrewY, iconscrewWidth, iconscrewHeight);
		
		
		float screwsumHeight = parentHeight;
		float screwsumWidth = parentHeight * 2f;
		ownedSumScrewRect = new Rect(ownedScrewRect.x+ownedScrewRect.width*0.95f, ownedScrewRect.y, screwsumWidth, screwsumHeight);
		
		// The restore-purchase rects copy the second row's size and sit one more row (plus 5 px)
		// further down.
		restorePurchaseBGRect = ownedScrewRect;
		restorePurchaseBGRect.y = secondRowY + parentHeight + 5f;
		
		restorePurchasePlusRect = ownedSumScrewRect;
		restorePurchasePlusRect.y = restorePurchaseBGRect.y;
		
		restorePurchaseLabelRect = restorePurchaseBGRect;
		restorePurchaseLabelRect.x = restorePurchaseBGRect.x + restorePurchaseBGRect.height/2f;
		
		
		leftParentRectFirstX = -(parentX + parentWidth);
		leftParentRect = new Rect(leftParentRectFirstX, 0, Screen.width, Screen.height);
	}

	void InitStyle()
	{
		ownedGoldScrewStyle = new GUIStyle(skin.GetStyle("MiddleLabelSmall"));
		ownedGoldScrewStyle.wordWrap = false;
		// The font size equals the label rect height, so InitRects must run first.
		ownedGoldScrewStyle.fontSize = Mathf.FloorToInt(ownedGoldLabelRect.height);
		
		restorePurchaseStyle = new GUIStyle(ownedGoldScrewStyle);
		restorePurchaseStyle.alignment = TextAnchor.MiddleLeft;
		restorePurchaseStyle.wordWrap = true;
		
		// Shrinks the font one step at a time until "Restore Purchase" fits below the background
		// height. The text is wrapped in the background width minus the plus-rect width.
		float labelHeight = restorePurchaseStyle.CalcHeight(new GUIContent("Restore Purchase"), restorePurchaseBGRect.width - restorePurchasePlusRect.width);
		while(labelHeight >= restorePurchaseBGRect.height)
		{
			restorePurchaseStyle.fontSize --;
			labelHeight = restorePurchaseStyle.CalcHeight(new GUIContent("Restore Purchase"), restorePurchaseBGRect.width - restorePurchasePlusRect.width);
		}
	}
	
	void Update ()
	{
		//OWNED GOLD & SCREW
		if(tempDisplayGold == 0)
		{
			// A zero display value is treated as unset, so it jumps straight to the total instead
			// of counting up.
			tempDisplayGold = GameManager.Gold;
		}
		
		if(tempDisplayScrew == 0)
		{
			tempDisplayScrew = GameManager.Screws;
		}
		
		
		timeSinceLastGoldScrewChange += Time.deltaTime;
		
		if(tempDisplayGold != GameManager.Gold)
		{
			timeSinceLastGoldTick += Time.deltaTime;
			if(timeSinceLastGoldTick >= goldTickInterval)
			{
				timeSinceLastGoldTick -= goldTickInterval;
				
				int difVal = GameManager.Gold - tempDisplayGold;
				int tickVal = 1 * (int)Mathf.Sign(difVal);
				
				// There are ten ticks per second. Gaps of up to 20 move one unit per tick, and
				// larger gaps move a tenth of the gap: a gap of 100 moves 10, a gap of 25 moves 2
				// by integer division, and a gap of -50 moves -5.
				if(Mathf.Abs(difVal) > 20)
				{
					//Tambah sekaligus untuk selisih yang besar
					float divTOperSecond = 1f/goldTickInterval;
					tickVal = difVal/Mathf.RoundToInt(divTOperSecond);
				}
				
				tempDisplayGold += tickVal;
			}
			
			// Held at zero while the display is still counting, so the three-second hide delay
			// starts only after the count catches up.
			timeSinceLastGoldScrewChange = 0f;
		}
		
		if(tempDisplayScrew != GameManager.Screws)
		{
			// Screws advance on the same tick timer as gold, using the same step rule.
			timeSinceLastGoldTick += Time.deltaTime;
			if(timeSinceLastGoldTick >= goldTickInterval)
			{
				timeSinceLastGoldTick -= goldTickInterval;
				
				int difVal = GameManager.Screws - tempDisplayScrew;
				int tickVal = 1 * (int)Mathf.Sign(difVal);
				
				if(Mathf.Abs(difVal) > 20)
				{
					//Tambah sekaligus untuk selisih yang besar
					float divTOperSecond = 1f/goldTickInterval;
					tickVal = difVal/Mathf.RoundToInt(divTOperSecond);
				}
				
				tempDisplayScrew += tickVal;
			}
			
			timeSinceLastGoldScrewChange = 0f;
		}
		
		
		//PANEL Naik Turun
		if(isShowing)
		{
			if(leftParentRect.x < 0)
			{
				// Slides right at 40% of the screen width per second and is clamped at zero. On a
				// 1280-wide screen that is 512 px/s, which covers 260 px in about half a second.
				leftParentRect.x += Screen.width * 0.4f * Time.deltaTime;
			}
			
			if(leftParentRect.x > 0)
			{
				leftParentRect.x = 0;
			}
		}
		else if(!isShowing)
		{
			// Hiding snaps the panel back off screen at once rather than sliding it out.
			if(leftParentRect.x != leftParentRectFirstX)
			{
				leftParentRect.x = leftParentRectFirstX;
			}
		}


		//Hide otomatis setelah beberapa dtk tidak ada perubahan gold screw
                if (timeSinceLastGoldScrewChange > 3.0f && isShowing)
                {
                    HidePanel();
                }
	}

	void OnGUI ()
	{
		if(isShowing)
		{
			// The group offsets every child rect by the slide position, so changing
			// leftParentRect.x moves the whole panel.
			GUI.BeginGroup(leftParentRect);
			
			DrawUserGoldAndScrew();
			
			GUI.EndGroup();
		}
	}
	
	void DrawUserGoldAndScrew()
	{
		GUI.DrawTexture(ownedGoldRect, goldScrewLabelTex);
		
		
		// This inner group makes the icon and label rects relative to the gold row.
		GUI.BeginGroup(ownedGoldRect);
		
		GUI.DrawTexture(ownedIconGoldRect, goldIconTex);
		GUI.Label(ownedGoldLabelRect, tempDisplayGold.ToString(), ownedGoldScrewStyle);
		
		GUI.EndGroup();
		
		GUI.DrawTexture(ownedSumGoldRect, goldScrew2LabelTex);
		
		
		GUI.DrawTexture(ownedScrewRect, goldScrewLabelTex);
		
		GUI.BeginGroup(ownedScrewRect);
		
		GUI.DrawTexture(ownedIconScrewRect, screwIconTex);
		GUI.Label(ownedScrewLabelRect, tempDisplayScrew.ToString(), ownedGoldScrewStyle);
		
		GUI.EndGroup();
		
		GUI.DrawTexture(ownedSumScrewRect, goldScrew2LabelTex);
	}
	
	public static void ShowPanel()
	{
		ShowPanel(false);
	}
	
	/// <summary>
	/// Both overloads only set flags; the slide-in itself happens in Update.
	/// </summary>
	public static void ShowPanel(bool _isShowingRestorePurchase)
	{
		staticScript.isShowing = true;
		staticScript.isShowingRestorePurchase = _isShowingRestorePurchase;

	}

	public static void HidePanel()
	{
		staticScript.isShowing = false;

	}



	
}
