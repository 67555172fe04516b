/*
 * Animates screen-space GUI rectangles and a single number over time, and uses them to play a
 * reward popup. RectAnim keeps a current rect and number plus a destination for each. Each starter
 * method moves the destination, stores per-second rates and queues an AnimInfo; its Update
 * advances every queued entry by Time.deltaTime and snaps to the destination once all entries are
 * finished. RewardRanking is created from a resource by ShowPopup and lays out its pieces relative
 * to the screen in InitRect. It advances three RectAnim instances in its own Update, sequences
 * them in a coroutine, and draws a modal window in OnGUI. The rates veclocMoveBy and veclocZoom
 * are fields of RectAnim, so every queued move or zoom on one instance reads the same values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RectAnim
{
	/// <summary>
	/// Active animations; an entry stays here after it finishes until the end of the Update that
	/// marks it done.
	/// </summary>
	List<AnimInfo> listAction = new List<AnimInfo> ();
	/// <summary>
	/// Finished entries are collected here during iteration, because removing from listAction
	/// inside its own foreach would throw.
	/// </summary>
	List<AnimInfo> listActionRemove = new List<AnimInfo> ();
	
	/// <summary>
	/// Where rect and animNumber land once every queued animation is done; each starter adds its
	/// change to this rather than to the current value, so chained calls accumulate.
	/// </summary>
	private Rect destRect;
	private float destNumber;
	
	private Rect rect;
	private float animNumber;

	/// <summary>
	/// Per-second rates written by the starter methods and read by the matching update steps.
	/// </summary>
	private Vector2 veclocMoveBy;
	private Vector2 veclocZoom;
	private float tmpAnimNumber;
	
	/// <summary>
	/// Either +1 or -1; UpdateChangeNumberAround flips it at each bound.
	/// </summary>
	private int changeDirection;
	/// <summary>
	/// Duration marker for entries that never expire; ChangeNumberAround is the only starter that
	/// uses it.
	/// </summary>
	public static int DURATION_FOREVER = -1;

	/// <summary>
	/// The current and destination rects start as separate, equal rects, so later edits to one
	/// leave the other alone.
	/// </summary>
	public RectAnim(float left, float top, float width, float height)
	{
		rect = new Rect(left, top, width, height);
		destRect = new Rect(left, top, width, height);
	}
	
	public RectAnim(Rect _rect)
	{
		rect = new Rect(_rect.x, _rect.y, _rect.width, _rect.height);
		destRect = new Rect(_rect.x, _rect.y, _rect.width, _rect.height);
	}
	
	/// <summary>
	/// Number-only animator; its rect keeps the default value.
	/// </summary>
	public RectAnim (float animNumber)
	{
		this.animNumber = animNumber;
		destNumber = animNumber;
	}
	
	public Rect Rect
	{
		get
		{	
			return rect;
		}
		set
		{
			rect = value;
		}
	}
	
	public float AnimNumber
	{
		get
		{
			return animNumber;
		}
	}

	/// <summary>
	/// Each entry gets the frame time added and runs its step while tick is within duration; the
	/// first frame past duration marks it done instead of stepping, so the snap below supplies the
	/// last bit of movement.
	/// </summary>
	public void Update()
	{
		if(listAction.Count == 0) //If no anim, no update
			return;
		
		foreach(AnimInfo anim in listAction)
		{
			if(anim.doneAction)
				continue;
			
			anim.tick += Time.deltaTime;
			
			if(anim.tick <= anim.duration || anim.duration == DURATION_FOREVER)
			{
				if(anim.actionName == "MoveBy")
				{
					UpdateMoveBy(anim);
				}
				else if(anim.actionName == "Zoom")
				{
					UpdateZoom(anim);
				}
				else if(anim.actionName == "ChangeNumberInt")
				{
					UpdateChangeNumberInt(anim);
				}
				else if(anim.actionName == "ChangeNumber")
				{
					UpdateChangeNumber(anim);
				}
				else if(anim.actionName == "RotateZ")
				{
					UpdateRotateZ(anim);
				}
				else if(anim.actionName == "MoveAndZoom")
				{
					UpdateMoveAndZoom(anim);
				}
				else if(anim.actionName == "ChangeNumberAround")
				{
					// This kind passes its stored bounds and step instead of the entry itself.
					UpdateChangeNumberAround(anim.numberMin, anim.numberMax, anim.numberStep);
				}
			}
			else
			{
				anim.doneAction = true;
				listActionRemove.Add(anim);
			}
		}
		
		// The snap happens only when every entry is done; an endless entry keeps it from ever
		// happening.
		if(checkDoneAllAction())
		{
			rect = destRect;
			animNumber = destNumber;
		}
		
		// Done entries are removed only after the loop has finished iterating.
		foreach(AnimInfo ai in listActionRemove)
		{
			listAction.Remove(ai);
		}
	}
	
	private bool checkDoneAllAction()
	{
		foreach(AnimInfo anim in listAction)
		{
			if(!anim.doneAction)
				return false;
		}
		return true;
	}
	
	/// <summary>
	/// Example: delta (100, 0) over 1 s gives a rate of 100 px/s; after about a second the entry
	/// expires and rect.x is set to exactly destRect.x.
	/// </summary>
	public void MoveBy(Vector2 delta, float duration)
	{
		AnimInfo anim = new AnimInfo ();
		anim.actionName = "MoveBy";
		
		destRect.x = destRect.x + delta.x;
		destRect.y = destRect.y + delta.y;
		
		veclocMoveBy = new Vector2 (delta.x / duration, delta.y / duration);
		
		anim.tick = 0;
		anim.duration = duration;
		anim.doneAction = false;
		listAction.Add(anim);
	}
	private void UpdateMoveBy(AnimInfo anim)
	{	
		rect.x += (veclocMoveBy.x * Time.deltaTime);
		rect.y += (veclocMoveBy.y * Time.deltaTime);
	}
	
	/// <summary>
	/// Zoom multiplies the destination size and deltaCenter shifts its center; the size rate is the
	/// gap between destination and current size spread over duration.
	/// </summary>
	public void MoveAndZoom(Vector2 deltaCenter, Vector2 zoom, float duration)
	{
		AnimInfo anim = new AnimInfo ();
		anim.actionName = "MoveAndZoom";
		
		float width = destRect.width * zoom.x;
		float height = destRect.height * zoom.y;
		
		destRect.x = destRect.center.x + deltaCenter.x - width / 2;
		destRect.y = destRect.center.y + deltaCenter.y - height / 2;
		destRect.width = width;
		destRect.height = height;
		
		veclocMoveBy = new Vector2 (deltaCenter.x / duration, deltaCenter.y / duration);
		veclocZoom = new Vector2 ((destRect.width - rect.width) / duration, (destRect.height - rect.height) / duration);
		
		anim.tick = 0;
		anim.duration = duration;
		anim.doneAction = false;
		listAction.Add(anim);
	}
	/// <summary>
	/// The new x and y come from the moved center, so the size change stays centered on it.
	/// </summary>
	private void UpdateMoveAndZoom(AnimInfo anim)
	{	
		Vector2 center = rect.center + (veclocMoveBy * Time.deltaTime);
		rect.width += (veclocZoom.x * Time.deltaTime);
		rect.height += (veclocZoom.y * Time.deltaTime);
		
		rect.x = center.x - rect.width / 2;
		rect.y = center.y - rect.height / 2;
	}

	/// <summary>
	/// Example: width 300 with delta.x 1/3 over 1 s gives a destination width of 100 and a rate of
	/// -200 px/s, with the center unchanged.
	/// </summary>
	public void Zoom(Vector2 delta, float duration)
	{
		AnimInfo anim = new AnimInfo ();
		anim.actionName = "Zoom";
		
		Vector2 center = destRect.center;
		destRect.width = destRect.width * delta.x;
		destRect.height = destRect.height * delta.y;
		destRect.center = center;
		
		
		veclocZoom = new Vector2 ((destRect.width - rect.width) / duration, (destRect.height - rect.height) / duration);
		
		anim.tick = 0;
		anim.duration = duration;
		anim.doneAction = false;
		listAction.Add(anim);
	}
	/// <summary>
	/// Restoring the saved center after the size change makes the rect grow or shrink evenly on
	/// both sides.
	/// </summary>
	private void UpdateZoom(AnimInfo anim)
	{
		Vector2 center = rect.center;
		rect.width += (veclocZoom.x * Time.deltaTime);
		rect.height += (veclocZoom.y * Time.deltaTime);
		rect.center = center;
	}

	/// <summary>
	/// Change number from current to current + increasedNum (duration second) and return int
	/// </summary>
	public void ChangeNumberInt(int increaseNum, float duration)
	{
		AnimInfo anim = new AnimInfo ();
		anim.actionName = "ChangeNumberInt";

		destNumber = animNumber + increaseNum;

		// The rate is half of increaseNum per duration; for example, increaseNum 10 over 2 s gives
		// 2.5 per second.
		anim.veloc = new Vector2 (increaseNum / duration / 2, 0);
		tmpAnimNumber = animNumber;
		
		anim.tick = 0;
		anim.duration = duration;
		anim.doneAction = false;
		listAction.Add(anim);
	}
	/// <summary>
	/// tmpAnimNumber collects fractional progress; when its rounded value differs from animNumber,
	/// animNumber moves by exactly one in the rate's sign and the accumulator restarts there.
	/// Example: from 0 at 2.5/s, tmp reaches 0.5 after 0.2 s, so animNumber becomes 1; each later
	/// step needs a full unit, 0.4 s.
	/// </summary>
	private void UpdateChangeNumberInt(AnimInfo anim)
	{
		// Stepping stops once the accumulator has reached destNumber in the direction of travel.
		if((anim.veloc.x > 0 && tmpAnimNumber >= destNumber) || 
			(anim.veloc.x < 0 && tmpAnimNumber <= destNumber))
			return;

		tmpAnimNumber += anim.veloc.x * Time.deltaTime;
		if(Mathf.Round(tmpAnimNumber) != animNumber)
		{
			animNumber += anim.veloc.x / Mathf.Abs(anim.veloc.x);
			tmpAnimNumber = animNumber;
		}
	}

	/// <summary>
	/// Change number from current to current + increasedNum (duration second) and return float
	/// </summary>
	public void ChangeNumber(float increaseNum, float duration)
	{
		AnimInfo anim = new AnimInfo ();
		anim.actionName = "ChangeNumber";
		
		// Example: from 0, ChangeNumber(1, 0.5) moves 2 per second and reaches 1 as the entry
		// expires and snaps.
		destNumber = animNumber + increaseNum;
		
		anim.veloc = new Vector2 (increaseNum / duration, 0);

		anim.tick = 0;
		anim.duration = duration;
		anim.doneAction = false;
		listAction.Add(anim);
	}
	private void UpdateChangeNumber(AnimInfo anim)
	{
		animNumber += anim.veloc.x * Time.deltaTime;
	}

	/// <summary>
	/// Change number around minNum-maxNum with step number. Infinity loop
	/// </summary>
	public void ChangeNumberAround(float minNum, float maxNum, float step)
	{
		AnimInfo anim = new AnimInfo ();
		anim.actionName = "ChangeNumberAround";

		anim.numberMin = minNum;
		anim.numberMax = maxNum;
		anim.numberStep = step;
		changeDirection = 1; //right

		anim.tick = 0;
		anim.duration = DURATION_FOREVER;
		anim.doneAction = false;
		listAction.Add(anim);
	}
	/// <summary>
	/// Example: min 0, max 1 and step 2 rise 2 per second, clamp at 1, fall back to 0 and repeat;
	/// the entry never expires.
	/// </summary>
	private void UpdateChangeNumberAround(float minNum, float maxNum, float step)
	{
		animNumber += step * changeDirection * Time.deltaTime;
		if(animNumber > maxNum)
		{
			animNumber = maxNum;
			changeDirection *= -1;
		}
		else if(animNumber < minNum)
		{
			animNumber = minNum;
			changeDirection *= -1;
		}
	}

	/// <summary>
	/// Just a simple rotate show on Y-axit. I don't know why I named this function RotateZ
	/// </summary>
	public void RotateZ(float duration)
	{
		AnimInfo anim = new AnimInfo ();
		anim.actionName = "RotateZ";
		// The rate shrinks the width to 1 over half the duration, measured from the destRect
		// width; for example, width 201 over 2 s gives -200 px/s.
		anim.veloc = new Vector2 ((1.0f - destRect.width) / (duration / 2), 0);
		
		anim.tick = 0;
		anim.duration = duration;
		anim.doneAction = false;
		listAction.Add(anim);
	}
	/// <summary>
	/// x shifts by half the width change, so the horizontal center stays fixed; once the width
	/// drops below 1 while shrinking, the rate flips and the width grows back, and the final snap
	/// restores destRect.
	/// </summary>
	private void UpdateRotateZ(AnimInfo anim)
	{
		float newWidth = rect.width + (anim.veloc.x * Time.deltaTime);
		rect.x += (rect.width - newWidth) / 2;
		rect.width = newWidth;

		if(rect.width < 1.0f && anim.veloc.x < 0)
		{
			anim.veloc.x *= -1;
		}
	}
}

/// <summary>
/// One queued animation; the fields other than tick, duration and actionName are read only by the
/// kinds that use them.
/// </summary>
internal class AnimInfo
{
	public float tick;
	public float duration;
	public string actionName;
	
	public Vector2 veloc;
	public float numberMin;
	public float numberMax;
	public float numberStep;
	
	/// <summary>
	/// Starters set this to false when they queue an entry.
	/// </summary>
	public bool doneAction = true;
}

public class RewardRanking : MonoBehaviour
{
	/// <summary>
	/// The last instance to run Awake; ShowPopup and Start reach the popup through it.
	/// </summary>
	public static RewardRanking staticScript;

	public Texture bangxephang01Tex;
	public Texture bangxephang02Tex;
	public GUISkin skin;
	
	private Rect parentRect;

	protected Rect bgRect;
	protected Rect bgRectAtlat;

	private RectAnim redSilkRect;
	protected Rect redSilkStartRect;
	protected Rect redSilkEnd1Rect;
	protected Rect redSilkEndRect;
	protected Rect redSilkRectAtlat;

	protected Rect treasureRectEnd;
	protected Rect treasureRectStart;
	private RectAnim treasureRectAnim;
	protected Rect treasureRectAtlat;

	protected Rect rewardTypeRect;
	protected Rect rewardNumberRectAtlat;

	private RectAnim rewardNumberAnim;

	protected Rect topRewardRect;
	protected Rect topRewardRectAtlat;

	protected Rect textLine1Rect;
	protected Rect textLine2Rect;

	protected GUIStyle textLine1Style;
	private GUIStyle textLine2Style;

	/// <summary>
	/// ShowPopup sets this right after instantiation, when Awake has run but Start has not, so
	/// InitRect sees this value when it picks the atlas region.
	/// </summary>
	protected int rewardPoint;
	
	private bool isShowPopup;

	private bool isAnimRedBarDone;
	private bool isAnimTreasureDone;
	/// <summary>
	/// True until the coroutine starts, then false until the sequence ends; it decides whether the
	/// full-screen button closes the popup.
	/// </summary>
	private bool isDoneAnimation = true;
	
	private void Awake()
	{
		_Awake();
	}
	/// <summary>
	/// Overrides should call the base method, since this is the only place staticScript is
	/// assigned.
	/// </summary>
	protected virtual void _Awake()
	{
		staticScript = this;
	}

	void Start()
	{
		// The layout must exist before the coroutine starts, because the coroutine reads the red
		// silk and treasure rects.
		InitRect();

		staticScript.isShowPopup = true;
		staticScript.StartCoroutine(staticScript.IERunAnim());
		_Start ();
	}
	protected virtual void _Start()
	{

	}

	protected virtual void InitRect()
	{
		float alatWidth = bangxephang01Tex.width;
		float alatHeight = bangxephang01Tex.height;
		float alat2Width = bangxephang02Tex.width;
		float alat2Height = bangxephang02Tex.height;

		parentRect = new Rect(0, 
							  0, 
							  Screen.width, 
							  Screen.height);

		// The background is 65% of the screen width, takes its height from the 567 by 450
		// proportion of its atlas region, and is centered.
		float bgWidth = Screen.width * 0.65f;
		float bgHeight = bgWidth * 450f / 567f;
		bgRect = new Rect((Screen.width - bgWidth) / 2, 
						  (Screen.height - bgHeight) / 2, 
						  bgWidth, 
						  bgHeight);
		bgRectAtlat = Utility.GetTexCoor (new Rect (0, 
													0, 
													567, 
													450), 
										  alat2Width, 
										  alat2Height);

		//Red silk
		float redSilkWidth = bgWidth * 655f / 540f;
		float redSilkHeight = redSilkWidth * 104f / 655f;
		float redSilkY = bgRect.y + 0.647482014388489f * bgRect.height;
		redSilkEndRect = new Rect((Screen.width - redSilkWidth) / 2, 
							   redSilkY, 
							   redSilkWidth, 
							   redSilkHeight);
		// The red silk starts fully off the left edge, runs to redSilkEnd1Rect one width past its
		// final spot, then moves back.
		redSilkStartRect = new Rect(-redSilkWidth, 
							   redSilkEndRect.y,
							   redSilkWidth,
							   redSilkHeight);
		redSilkEnd1Rect = new Rect (redSilkEndRect.x + redSilkWidth, 
									redSilkEndRect.y,
									redSilkWidth,
									redSilkHeight);
		redSilkRect = new RectAnim (redSilkStartRect);
		redSilkRectAtlat = Utility.GetTexCoor (new Rect (369, 
														 773, 
														 655, 
														 104), 
											   alatWidth, 
											   alatHeight);

		//Treasure end
		float treasureWidth = bgRect.x + 0.174074074074074f * bgWidth;
		float treasureHeight = bgRect.y + 0.601918465227817f * bgHeight;
		float tSouvenirWidth = bgRect.width * 140f / 540;
		float tSouvenirHeight = tSouvenirWidth * 138f / 140;
		treasureRectEnd = new Rect(treasureWidth, 
								   treasureHeight, 
								   tSouvenirWidth, 
								   tSouvenirHeight);
		// The start rect comes from Utility.CalRectZoom with 3; IERunAnim zooms by the
		// end-to-start size ratios, so the treasure reaches treasureRectEnd's size around the
		// start rect's center.
		treasureRectStart = Utility.CalRectZoom (treasureRectEnd, 3.0f);
		treasureRectAtlat = Utility.GetTexCoor ( new Rect (776, 
															880,
														   146,
														   144), 
												alatWidth,
												alatHeight);
		treasureRectAnim = new RectAnim (treasureRectStart);

		//reward type
		float rewardTypeWidth = bgRect.x + 0.512962962962963f * bgRect.width;
		float rewardTypeHeight = bgRect.y + 0.671462829736212f * bgRect.height;
		float rewardTypeRectWidth = bgRect.width * 158f / 540f;
		float rewardTypeRectHeight = rewardTypeRectWidth * 84f / 137;
		rewardTypeRect = new Rect (rewardTypeWidth, 
							rewardTypeHeight, 
							rewardTypeRectWidth, 
							rewardTypeRectHeight);
		rewardNumberRectAtlat = GetScrewTypeRewardAtlatRect(rewardPoint, alat2Width, alat2Height);
		// A number animator whose value is used as the alpha of the reward region, starting at 0.
		rewardNumberAnim = new RectAnim (0);

		//top reward
		float topRewardWidth = bgRect.x + 0.364814814814815f * bgWidth;
		float topRewardHeight = bgRect.y - 0.0743405275779376f * bgHeight;
		float topRewardRectWidth = bgRect.width * 146f / 540f;
		float topRewardRectHeight = topRewardRectWidth * 137f / 146f;
		topRewardRect = new Rect (topRewardWidth, 
								  topRewardHeight, 
								  topRewardRectWidth, 
								  topRewardRectHeight);
		topRewardRectAtlat = Utility.GetTexCoor (new Rect (0, 
														   879,
														   152,
														   143), 
												alatWidth,
												alatHeight);
		

		//Reward text
		//Line 1 - "Congratulation!"
		float line1Width = bgRect.x;
		float line1Height = bgRect.y + 0.285371702637889f * bgHeight;
		textLine1Rect = new Rect (line1Width, 
							  line1Height, 
							  bgRect.width, 
							  bgRect.height);
		textLine1Style = new GUIStyle(skin.GetStyle("PackageDownload"));
		// Steps the font size down from 80 until the text fits the background width; the size is
		// assigned before each test, so the last size assigned is the one that fit.
		int fontSizeIndex = 80;
		do{
			textLine1Style.fontSize = fontSizeIndex;
			fontSizeIndex--;
		}while(textLine1Style.CalcSize(new GUIContent("Congratulation!")).x > bgWidth);
		textLine1Style.alignment = TextAnchor.UpperCenter;

		float testHeight = textLine1Style.CalcSize (new GUIContent ("Congratulation!")).y;
		float line2Width = bgRect.x;
		float line2Height = line1Height + testHeight;
		textLine2Rect = new Rect (line2Width, 
								  line2Height, 
								  bgRect.width, 
								  bgRect.height);

		textLine2Style = new GUIStyle(skin.GetStyle("RewardPopupText"));
		fontSizeIndex = 80;
		do{
			textLine2Style.fontSize = fontSizeIndex;
			fontSizeIndex--;
		}while(textLine2Style.CalcSize(new GUIContent("You have been rewarded")).x > bgWidth * 0.5f);
		textLine2Style.alignment = TextAnchor.UpperCenter;
	}

	/// <summary>
	/// Maps the listed reward values to atlas regions; any other value gets the default region.
	/// </summary>
	protected virtual Rect GetScrewTypeRewardAtlatRect(int reward, float alatWidth, float alatHeight)
	{
		switch (reward) {
		case 100:
			return Utility.GetTexCoor (new Rect (835, 
														 325, 
														 153,
														 93), 
											   alatWidth, 
											   alatHeight);
		case 200:
			return Utility.GetTexCoor (new Rect (444, 
												 782, 
												 167,
												 94), 
									   alatWidth, 
									   alatHeight);
		case 300:
			return Utility.GetTexCoor (new Rect (834, 
												 670, 
												 167,
												 94), 
									   alatWidth, 
									   alatHeight);
		case 150:
			return Utility.GetTexCoor (new Rect (834, 
												 564, 
												 152,
												 93), 
									   alatWidth, 
									   alatHeight);
		case 250:
			return Utility.GetTexCoor (new Rect (627, 
												 783, 
												 168,
												 94), 
									   alatWidth, 
									   alatHeight);
		case 350:
			return Utility.GetTexCoor (new Rect (834, 
												 879, 
												 167,
												 94), 
									   alatWidth, 
									   alatHeight);
		case 400:
			return Utility.GetTexCoor (new Rect (29, 
												 780, 
												 168,
												 94), 
									   alatWidth, 
									   alatHeight);
		case 450:
			return Utility.GetTexCoor (new Rect (834, 
												 777, 
												 168,
												 94), 
									   alatWidth, 
									   alatHeight);
		default:
			return Utility.GetTexCoor (new Rect (840, 
												 984, 
												 137,
												 30), 
									   alatWidth, 
									   alatHeight);
		}
	}

	/// <summary>
	/// RectAnim instances advance only from here, once per frame.
	/// </summary>
	void Update()
	{
		redSilkRect.Update ();
		treasureRectAnim.Update ();
		rewardNumberAnim.Update ();
	}

	void OnGUI()
	{
		if (isShowPopup) {
			// Window id 1 covers the full screen; the rect that GUI.ModalWindow returns is stored
			// back.
			parentRect = GUI.ModalWindow (1, 
			                              parentRect, 
			                              DrawRewardWindow, 
			                              string.Empty, 
			                              GameManager.Skin.GetStyle("NoBG"));
		}
	}

	/// <summary>
	/// Draw order sets the layering: background, top badge and text first, then silk, treasure and
	/// reward on top as each stage finishes.
	/// </summary>
	private void DrawRewardWindow(int windowID)
	{
		//Draw Background
		GUI.DrawTextureWithTexCoords(bgRect, bangxephang02Tex, bgRectAtlat);
		//Draw top reward
		GUI.DrawTextureWithTexCoords (topRewardRect, bangxephang01Tex, topRewardRectAtlat);

		DrawFirstLine();
		GUI.Label(textLine2Rect, "You have been rewarded", textLine2Style);

		//Draw animation
		GUI.DrawTextureWithTexCoords(redSilkRect.Rect, bangxephang01Tex, redSilkRectAtlat);
		if (isAnimRedBarDone) {
			GUI.DrawTextureWithTexCoords (treasureRectAnim.Rect, bangxephang01Tex, treasureRectAtlat);

			if(isAnimTreasureDone)
			{
				// The alpha comes from rewardNumberAnim as it rises from 0 to 1; the color is
				// reset afterwards so later GUI calls draw opaque.
				GUI.color = new Color(1, 1, 1, rewardNumberAnim.AnimNumber);
				DrawRewardTypeAndNumber ();
				GUI.color = new Color (1, 1, 1);
			}
		}

		//Draw button
		if (GUI.Button (parentRect, string.Empty, GameManager.Skin.GetStyle("NoBG"))) {
			if(isDoneAnimation)
			{
				ClosePopup();
			}
		}
	}

	/// <summary>
	/// Closes the popup.
	/// </summary>
	protected virtual void ClosePopup()
	{
		Debug.Log ("Close popup");
		isShowPopup = false;
        Destroy(this.gameObject);
	}

	protected virtual void DrawFirstLine()
	{
		GUI.Label(textLine1Rect, "Congratulation!", textLine1Style);
	}
	protected virtual void DrawRewardTypeAndNumber()
	{
		GUI.DrawTextureWithTexCoords (rewardTypeRect, bangxephang02Tex, rewardNumberRectAtlat);
	}
	public static void ShowPopup(int reward)
	{
        // Instantiate runs Awake at once, which points staticScript at the new instance, so the
        // next line writes to that instance.
        Instantiate(Resources.Load("Atlas/RewardRanking"));
		staticScript.rewardPoint = reward;
	}

	/// <summary>
	/// Timeline: the silk overshoots in 1 s and returns in 0.5 s, the treasure shrinks for 1 s, and
	/// the reward fades in for 0.5 s; each wait matches its duration, so the flags flip as stages
	/// end.
	/// </summary>
	IEnumerator IERunAnim()
	{
		float timeRunRedBar1 = 1.0f;
		float timeRunRedBar2 = 0.5f;
		float timeZoomTreasure = 1f;
		float timeFadeInNumber = 0.5f;

		isDoneAnimation = false;
		isAnimRedBarDone = false;
		isAnimTreasureDone = false;

		//Red Silk
		redSilkRect.MoveBy (new Vector2 (redSilkEnd1Rect.x - redSilkStartRect.x, 0), timeRunRedBar1);
		yield return new WaitForSeconds (timeRunRedBar1);
		redSilkRect.MoveBy (new Vector2 (redSilkEndRect.x - redSilkEnd1Rect.x, 0), timeRunRedBar2);
		yield return new WaitForSeconds (timeRunRedBar2);
		isAnimRedBarDone = true;

		//Treasure
		treasureRectAnim.Zoom (new Vector2 (treasureRectEnd.width / treasureRectStart.width,
										   treasureRectEnd.height / treasureRectStart.height), timeZoomTreasure);
		yield return new WaitForSeconds (timeZoomTreasure);
		isAnimTreasureDone = true;

		//Reward type and number
		rewardNumberAnim.ChangeNumber (1, timeFadeInNumber);
		yield return new WaitForSeconds (timeFadeInNumber);

		staticScript.isDoneAnimation = true;
	}
}
