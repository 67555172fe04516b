/*
 * Draws one tank's stat panel with IMGUI and runs a timed stat upgrade. The panel sits in a
 * 1136x640 reference frame that is scaled to fit and centred on screen. Start must run InitRects,
 * InitAtlasCoors and InitStyles before OnGUI draws anything, because sizes, atlas regions and font
 * sizes are computed once from the screen and texture sizes. ShowTankStat, reached through the
 * static instance, picks the TankStat and turns drawing on. Confirming the upgrade button calls
 * AcceptUpgrade, which restarts the upgrade timer. Update then pulses the next bar until the
 * countdown ends, applies RandomStatGain and saves the profile.
 */
using UnityEngine;
using Tilemap;

public class TankUpgradeGUI : MonoBehaviour {
	/// <summary>
	/// Set in Awake; ShowTankStat goes through it, so an instance must have woken before that
	/// static call.
	/// </summary>
	protected static TankUpgradeGUI staticScript;

	private TankStat currentTankStat;
	private bool isShowing = false;
	private bool isShowingDescription = false;
	/// <summary>
	/// Starts equal to upgradingFinishCountdown so IsUpgradingStat is false until AcceptUpgrade
	/// sets it to zero.
	/// </summary>
	private float timeSinceStartUpgrading = 2.5f;
	private float upgradingFinishCountdown = 2.5f;
	/// <summary>
	/// Opacity of the pulsing bar overlay during an upgrade, kept in the range 0 to 0.5 by Update.
	/// </summary>
	private float upgradingAlpha = 0;
	private float timeSinceLastSwitchInfo = 0;
	/// <summary>
	/// Screen pixels per reference pixel of the 1136-wide layout; stays 1 until InitRects runs.
	/// </summary>
	private float unit = 1;

    public Texture atlasTex1;
    public Texture atlasTex2;
	public Texture infoIconTex;
	
	/// <summary>
	/// One rect per bar slot; a stat is shown in tens, so a value of 100 fills all ten slots.
	/// </summary>
	protected Rect[] healthBarsRects = new Rect[10];
	protected Rect[] accelBarsRects = new Rect[10];
	protected Rect[] attackBarsRects = new Rect[10];
	protected Rect[] handlingBarsRects = new Rect[10];
	protected Rect[] cooldownBarsRects = new Rect[10];
	protected GUIStyle noBGButtonStyle;
	protected GUIStyle buttonTextStyle;
	protected GUIStyle buttonMiddleTextStyle;
	 
	private GUIStyle upgradePriceStyle;
	private GUIStyle statLabelStyle;
	private GUIStyle descriptionStyle;
	
	protected Rect parentRect;
	protected Rect statBGRect;
	protected Rect healthLabelRect;
	protected Rect accelLabelRect;
	protected Rect attackLabelRect;
	protected Rect handlingLabelRect;
	protected Rect cooldownLabelRect;
	private Rect upgradeButtonRect;
	private Rect upgradeIconRect;
	private Rect upgradeLabelRect;
	private Rect upgradePriceBGRect;
	private Rect upgradePriceIconRect;
	private Rect upgradePriceNumberRect;
	private Rect infoIconRect;
	private Rect skillDescriptionRect;
	
	/// <summary>
	/// Texture-coordinate rects passed to GUI.DrawTextureWithTexCoords, built from pixel rects
	/// inside atlasTex1 or atlasTex2.
	/// </summary>
	protected Rect statBGAtlasCoor;
	protected Rect healthBarAtlasCoor;
	protected Rect accelBarAtlasCoor;
	protected Rect attackBarAtlasCoor;
	protected Rect handlingBarAtlasCoor;
	protected Rect cooldownBarAtlasCoor;
	protected Rect upgradeAbleBarAtlasCoor;
	protected Rect unavaiableBarAtlasCoor;
	protected Rect upgradeIconAtlasCoor;
	protected Rect upgradeButtonAtlasCoor;
	protected Rect upgradePriceGoldIconAtlasCoor;
	protected Rect upgradePriceScrewIconAtlasCoor;
	
	void Awake() {
		staticScript = this;
	}
	
	/// <summary>
	/// The order matters: InitStyles scales font sizes by unit, which InitRects sets.
	/// </summary>
	void Start() {
		InitRects();
		InitAtlasCoors();
		InitStyles();
    }
	
	protected virtual void InitRects() {
		// Screens wider than 1136:640 are fitted by height, others by width, and the spare space
		// is split evenly on both sides. Example: 2400x1080 gives 1917x1080 at x 241.5, while
		// 2048x1536 gives 2048x1153.8 at y about 191.
		if(Screen.width*1.0f/Screen.height > 1136f/640f) {	//tablet or extra long wide screen
			parentRect.height = Screen.height;
			parentRect.width = parentRect.height*1136/640;
		}else {
			parentRect.width = Screen.width;
			parentRect.height = parentRect.width*640/1136;
		}	
		parentRect.x = (Screen.width - parentRect.width)/2;
		parentRect.y = (Screen.height - parentRect.height)/2;
		
		// Layout numbers below are in reference pixels and are multiplied by unit; for the
		// 1917-wide case unit is about 1.6875.
		float atlasWidth = 1136;
		float atlasHeight = 640;
		
		//real coors
		unit = parentRect.width/atlasWidth;
		
		statBGRect.height = unit*272;
		// Width follows the background's 143:106 atlas ratio, so 272 high gives about 367 wide in
		// reference pixels.
		statBGRect.width = statBGRect.height*143/106;
		statBGRect.x = unit*787;
		statBGRect.y = unit*123;
		// Slots step 25 apart but are 28 wide, so neighbours overlap by 3. Each lower row starts
		// 10 reference pixels further left, which slants the columns.
		for(int i=0;i<healthBarsRects.Length;i++) {
			healthBarsRects[i].x = (836+25*i)*unit;
			healthBarsRects[i].y = 154*unit;
			healthBarsRects[i].width = 28*unit;
			healthBarsRects[i].height = 26*unit;
			accelBarsRects[i] = healthBarsRects[i];
			accelBarsRects[i].x = healthBarsRects[i].x - 10*unit;
			accelBarsRects[i].y = 206*unit;
			attackBarsRects[i] = healthBarsRects[i];
			attackBarsRects[i].x = healthBarsRects[i].x - 20*unit;
			attackBarsRects[i].y = 258*unit;
			handlingBarsRects[i] = healthBarsRects[i];
			handlingBarsRects[i].x = healthBarsRects[i].x - 30*unit;
			handlingBarsRects[i].y = 310*unit;
			cooldownBarsRects[i] = healthBarsRects[i];
			cooldownBarsRects[i].x = healthBarsRects[i].x - 40*unit;
			cooldownBarsRects[i].y = 362*unit;
		}
		// Button, price background, price icon and price text share the area left of the stat
		// background, in reference pixels.
		upgradeButtonRect.x = 741f*unit;
		upgradeButtonRect.y = 123f*unit;
		upgradeButtonRect.width = 98f*unit;
		upgradeButtonRect.height = 109f*unit;
		upgradeIconRect.x = 766f*unit;
		upgradeIconRect.y = 135f*unit;
		upgradeIconRect.width = 50f*unit;
		upgradeIconRect.height = 58f*unit;
		upgradeLabelRect.x = 752f*unit;
		upgradeLabelRect.y = 204f*unit;
		upgradeLabelRect.width = 60f*unit;
		upgradeLabelRect.height = 15f*unit;
		upgradePriceBGRect.x = 735f*unit;
		upgradePriceBGRect.y = 152f*unit;
		upgradePriceBGRect.width = 98f*unit;
		upgradePriceBGRect.height = 109f*unit;
		upgradePriceIconRect.x = 744f*unit;
		upgradePriceIconRect.y = 235*unit;
		upgradePriceIconRect.width = 22*unit;
		upgradePriceIconRect.height = 20*unit;
		upgradePriceNumberRect.x = 771f*unit;
		upgradePriceNumberRect.y = 238*unit;
		upgradePriceNumberRect.width = 31*unit;
		upgradePriceNumberRect.height = 15*unit;
		
		healthLabelRect.x = 842f*unit;
		healthLabelRect.y = 132f*unit;
		healthLabelRect.width = 62f*unit;
		healthLabelRect.height = 20f*unit;
		accelLabelRect.x = 831f*unit;
		accelLabelRect.y = 184f*unit;
		accelLabelRect.width = 51f*unit;
		accelLabelRect.height = 20f*unit;
		attackLabelRect.x = 821f*unit;
		attackLabelRect.y = 236f*unit;
		attackLabelRect.width = 63f*unit;
		attackLabelRect.height = 20f*unit;
		handlingLabelRect.x = 812f*unit;
		handlingLabelRect.y = 288f*unit;
		handlingLabelRect.width = 74f*unit;
		handlingLabelRect.height = 20f*unit;
		cooldownLabelRect.x = 802f*unit;
		cooldownLabelRect.y = 340f*unit;
		cooldownLabelRect.width = 92f*unit;
		cooldownLabelRect.height = 20f*unit;
		
		infoIconRect.x = 842*unit;
		infoIconRect.y = 71*unit;
		infoIconRect.width = 43*unit;
		infoIconRect.height = 42*unit;
		skillDescriptionRect.x = 845*unit;
		skillDescriptionRect.y = 133*unit;
		skillDescriptionRect.width = 282*unit;
		skillDescriptionRect.height = 254*unit;
	}
	
	protected virtual void InitAtlasCoors() {
		//upgradeStatAtlasCoors
		float atlasWidth = atlasTex1.width;
		// Covers every region except the two price icons, which come from atlasTex2, so width and
		// height are reloaded before those.
		float atlasHeight = atlasTex1.height;
		
		//atlas coors
		statBGAtlasCoor = Utility.GetTexCoor(new Rect(1, 14, 143, 106),atlasWidth,atlasHeight);
		healthBarAtlasCoor = Utility.GetTexCoor(new Rect(704, 179, 28, 26),atlasWidth,atlasHeight);
		accelBarAtlasCoor = Utility.GetTexCoor(new Rect(736, 179, 28, 26),atlasWidth,atlasHeight);
		attackBarAtlasCoor = Utility.GetTexCoor(new Rect(769, 179, 28, 26),atlasWidth,atlasHeight);
		handlingBarAtlasCoor = Utility.GetTexCoor(new Rect(801, 179, 28, 26),atlasWidth,atlasHeight);
		cooldownBarAtlasCoor = Utility.GetTexCoor(new Rect(833, 179, 28, 26),atlasWidth,atlasHeight);
		upgradeAbleBarAtlasCoor = Utility.GetTexCoor(new Rect(898, 179, 28, 26),atlasWidth,atlasHeight);
		unavaiableBarAtlasCoor = Utility.GetTexCoor(new Rect(866, 179, 28, 26),atlasWidth,atlasHeight);
		upgradeIconAtlasCoor = Utility.GetTexCoor(new Rect(785, 337, 50, 58),atlasWidth,atlasHeight);
		upgradeButtonAtlasCoor = Utility.GetTexCoor(new Rect(923, 912, 104, 115),atlasWidth,atlasHeight);
		
		atlasWidth = atlasTex2.width;
		atlasHeight = atlasTex2.height;
		
		upgradePriceGoldIconAtlasCoor = Utility.GetTexCoor(new Rect(161,705,39,36),atlasWidth,atlasHeight);
		upgradePriceScrewIconAtlasCoor = Utility.GetTexCoor(new Rect(113,696,45,45),atlasWidth,atlasHeight);
	}
	
	protected virtual void InitStyles() {
		noBGButtonStyle = GameManager.Skin.GetStyle("NoBG");
		upgradePriceStyle = new GUIStyle(GameManager.Skin.GetStyle("Roboto"));
		upgradePriceStyle.wordWrap = false;
		upgradePriceStyle.normal.textColor = Color.white;
		upgradePriceStyle.fontStyle = FontStyle.BoldAndItalic;
		// Font sizes are rounded from unit; with unit 1.6875, 14 becomes 24.
		upgradePriceStyle.fontSize = Mathf.RoundToInt(14*unit);
		upgradePriceStyle.alignment = TextAnchor.MiddleCenter;
		// Copied after the price style is set up, so this style and descriptionStyle inherit white
		// bold-italic unwrapped text before overriding size, alignment and wrap.
		statLabelStyle = new GUIStyle(upgradePriceStyle);
		statLabelStyle.fontSize = Mathf.RoundToInt(18*unit);
		statLabelStyle.alignment = TextAnchor.MiddleLeft;
		descriptionStyle = new GUIStyle(upgradePriceStyle);
		descriptionStyle.fontSize = Mathf.RoundToInt(19*unit);
		descriptionStyle.fontStyle = FontStyle.Bold;
		descriptionStyle.alignment = TextAnchor.UpperLeft;
		descriptionStyle.wordWrap = true;
	}
	
	/// <summary>
	/// Only this assigns isShowing true; nothing in this class sets it back to false.
	/// </summary>
	public static void ShowTankStat(TankStat _tankStat) {
		staticScript.isShowing = true;
		staticScript.currentTankStat = _tankStat;
	}
	
	private void Update() {
		if(IsUpgradingStat()) {
			timeSinceStartUpgrading += Time.deltaTime;
			// Triangle wave on the fractional second: 0.3 s and 0.7 s both give 0.3, with a peak
			// of 0.5 at each half second.
			upgradingAlpha = timeSinceStartUpgrading%1;
			if(upgradingAlpha > 0.5f) upgradingAlpha = 1-upgradingAlpha;
			// Runs on the single frame when the timer first reaches the countdown; on the next
			// frame IsUpgradingStat is false, so the gain and save happen once per accepted
			// upgrade.
			if(timeSinceStartUpgrading >= upgradingFinishCountdown) {
				SoundManager.PlayClipEnum(SoundClipEnum.PickedCoinEcho);
				currentTankStat.RandomStatGain();
				PlayerData.SaveProfile(GameManager.ProfileID);
			}
		}
		
		timeSinceLastSwitchInfo += Time.deltaTime;
		if(timeSinceLastSwitchInfo > 3 && timeSinceStartUpgrading > 10) {
			SwitchInfoPanel();
		}
	}
	
	private bool IsUpgradingStat() {
		return timeSinceStartUpgrading < upgradingFinishCountdown;
	}
	
	private void OnGUI() {
		if(!isShowing) return;
		// Inside the group, every rect from InitRects is relative to parentRect's corner.
		GUI.BeginGroup(parentRect);
		DrawTankStat();
		GUI.EndGroup();
    }
	
	/// <summary>
	/// Passed as the confirmation callback. Zeroing the timer starts the 2.5 s pulse, and Update
	/// applies the stat gain when the pulse ends.
	/// </summary>
	private void AcceptUpgrade() {
		timeSinceStartUpgrading = 0;
		TotalProgressManager.GainProgress(100);
		SoundManager.PlayClipEnum(SoundClipEnum.power_up);
	}
	
	private void DrawTankStat() {
		GUI.DrawTextureWithTexCoords(statBGRect,atlasTex1,statBGAtlasCoor);
		if(!isShowingDescription) {
			DrawStatBars();
			
			// The bonus over base is shown in bar units; for example 70 against a base of 50 shows
			// "HEALTH + 2".
			if(currentTankStat.currentMaxHP > currentTankStat.baseMaxHP)
				GUI.Label(healthLabelRect,"HEALTH + " + (currentTankStat.currentMaxHP-currentTankStat.baseMaxHP)/10,statLabelStyle);
			else
				GUI.Label(healthLabelRect,"HEALTH",statLabelStyle);
			GUI.Label(accelLabelRect,"ACCEL",statLabelStyle);
			if(currentTankStat.currentAttack > currentTankStat.baseAttack)
				GUI.Label(attackLabelRect,"ATTACK + " + (currentTankStat.currentAttack-currentTankStat.baseAttack)/10,statLabelStyle);
			else
				GUI.Label(attackLabelRect,"ATTACK",statLabelStyle);
			GUI.Label(handlingLabelRect,"HANDLING",statLabelStyle);
			if(currentTankStat.currentCooldownReduction > currentTankStat.baseCooldownReduction)
				GUI.Label(cooldownLabelRect,"WEAPON RELOAD + " + (currentTankStat.currentCooldownReduction-currentTankStat.baseCooldownReduction)/10,statLabelStyle);
			else
				GUI.Label(cooldownLabelRect,"WEAPON RELOAD",statLabelStyle);
			
			// Upgrade controls are hidden for locked tanks and while an upgrade is still
			// animating.
			if(GameManager.IsTankUnlocked(currentTankStat.tankNumber,currentTankStat.tankUpgrade)
				&& !IsUpgradingStat()) {
				GUI.DrawTextureWithTexCoords(upgradeButtonRect,atlasTex1,upgradeButtonAtlasCoor);
				// Stays false when the stat is maxed, because it is only set when the price can be
				// paid.
				bool canUpgrade = false;
				// The price background reuses the button's atlas region.
				GUI.DrawTextureWithTexCoords(upgradePriceBGRect,atlasTex1,upgradeButtonAtlasCoor);
					
				string message = string.Empty;
				if(currentTankStat.CanGainStat()) {
					int price = currentTankStat.GetUpgradePrice();	
					if(!currentTankStat.IsRequireScrewToUpgrade()){
						message = price + " Gold";	
						if(price <= GameManager.Gold) canUpgrade = true;
						GUI.DrawTextureWithTexCoords(upgradePriceIconRect,atlasTex2,upgradePriceGoldIconAtlasCoor);						
					}else {
						message = price + " Screws";	
						if(price <= GameManager.Screws) canUpgrade = true;
						GUI.DrawTextureWithTexCoords(upgradePriceIconRect,atlasTex2,upgradePriceScrewIconAtlasCoor);						
					}
					
					GUI.Label(upgradePriceNumberRect,price.ToString(),upgradePriceStyle);
				}else {
					// No currency icon is drawn when maxed, so the label shifts left by half the
					// icon width. The shared rect is put back afterwards because it is reused
					// every frame.
					upgradePriceNumberRect.x -= upgradePriceIconRect.width/2;
					GUI.Label(upgradePriceNumberRect,"MAXED",upgradePriceStyle);
					upgradePriceNumberRect.x += upgradePriceIconRect.width/2;
				}
					
				// IMGUI paints in call order, so drawing the button again puts it over the price
				// background that was just drawn.
				GUI.DrawTextureWithTexCoords(upgradeButtonRect,atlasTex1,upgradeButtonAtlasCoor);
				GUI.DrawTextureWithTexCoords(upgradeIconRect,atlasTex1,upgradeIconAtlasCoor);
				// An invisible button over the drawn texture takes the click. The confirmation
				// text reuses message, which holds the price and currency.
				if(GUI.Button(upgradeButtonRect,string.Empty,noBGButtonStyle)) {
					if(currentTankStat.CanGainStat() && canUpgrade) {
						GameManager.ShowNotification("Do you want to upgrade tank for " + message,AcceptUpgrade,
							true);
					}else if(!currentTankStat.CanGainStat()){
							GameManager.ShowNotification("The tank can't be upgraded anymore, buy a new one. Pls!");
					}else if(!canUpgrade) {
						GameManager.ShowNotification("Not enough gold!");
					}
				}
				GUI.Label(upgradeLabelRect,"UPGRADE",upgradePriceStyle);
			}
		}else {
			// Descriptions are indexed first by tank number and then by upgrade level.
			GUI.Label(skillDescriptionRect,Common.tankSkillDescriptions[currentTankStat.tankNumber][currentTankStat.tankUpgrade],descriptionStyle);
		}
		// Both the info icon and the whole stat background toggle between bars and description.
		GUI.DrawTexture(infoIconRect,infoIconTex);
		if(GUI.Button(infoIconRect,string.Empty,noBGButtonStyle)) {
			SwitchInfoPanel();
		}
		if(GUI.Button(statBGRect,string.Empty,noBGButtonStyle)) {
			SwitchInfoPanel();
		}
	}
	
	/// <summary>
	/// Restarting timeSinceLastSwitchInfo delays Update's own call to this method by at least 3 s.
	/// </summary>
	private void SwitchInfoPanel() {
		isShowingDescription = !isShowingDescription;
		timeSinceLastSwitchInfo = 0;
	}
	
	/// <summary>
	/// Each of the ten slots is filled when i is below current/10. Health, attack and cooldown
	/// slots below max/10 show as upgradeable while CanGainStat holds, and the rest show as
	/// unavailable. Accel and handling only have filled or unavailable slots. Example: HP 40 with
	/// max 70 gives four filled slots, three upgradeable slots and three unavailable slots.
	/// </summary>
	private void DrawStatBars() {
		for(int i=0;i<10;i++) {
			if(i < currentTankStat.currentMaxHP/10)
				GUI.DrawTextureWithTexCoords(healthBarsRects[i],atlasTex1,healthBarAtlasCoor);
			else if(i < currentTankStat.maxMaxHP/10 && currentTankStat.CanGainStat()){
				GUI.DrawTextureWithTexCoords(healthBarsRects[i],atlasTex1,upgradeAbleBarAtlasCoor);
				// During an upgrade the first unfilled slot of every upgradeable stat pulses,
				// since the stat RandomStatGain picks is only known at the end.
				if(currentTankStat.currentMaxHP < currentTankStat.maxMaxHP
					&& IsUpgradingStat()
					&& i == currentTankStat.currentMaxHP/10) {
					// GUI.color tints every later draw, so it is reset to white right after the
					// overlay.
					GUI.color = new Color(1,1,1,upgradingAlpha);
					GUI.DrawTextureWithTexCoords(healthBarsRects[i],atlasTex1,healthBarAtlasCoor);	
					GUI.color = Color.white;
				}
			}else
				GUI.DrawTextureWithTexCoords(healthBarsRects[i],atlasTex1,unavaiableBarAtlasCoor);
			
			
			
			// Accel has no upgradeable or pulsing state here; handling below is the same.
			if(i < currentTankStat.currentAccel/10)
				GUI.DrawTextureWithTexCoords(accelBarsRects[i],atlasTex1,accelBarAtlasCoor);
			else
				GUI.DrawTextureWithTexCoords(accelBarsRects[i],atlasTex1,unavaiableBarAtlasCoor);
			
			if(i < currentTankStat.currentAttack/10)
				GUI.DrawTextureWithTexCoords(attackBarsRects[i],atlasTex1,attackBarAtlasCoor);
			else if(i < currentTankStat.maxAttack/10 && currentTankStat.CanGainStat()){
				GUI.DrawTextureWithTexCoords(attackBarsRects[i],atlasTex1,upgradeAbleBarAtlasCoor);
				if(currentTankStat.currentAttack < currentTankStat.maxAttack
					&& IsUpgradingStat()
					&& i == currentTankStat.currentAttack/10) {
					GUI.color = new Color(1,1,1,upgradingAlpha);
					GUI.DrawTextureWithTexCoords(attackBarsRects[i],atlasTex1,attackBarAtlasCoor);	
					GUI.color = Color.white;
				}
			}else
				GUI.DrawTextureWithTexCoords(attackBarsRects[i],atlasTex1,unavaiableBarAtlasCoor);
			
			if(i < currentTankStat.currentHandling/10)
				GUI.DrawTextureWithTexCoords(handlingBarsRects[i],atlasTex1,handlingBarAtlasCoor);
			else
				GUI.DrawTextureWithTexCoords(handlingBarsRects[i],atlasTex1,unavaiableBarAtlasCoor);
			
			if(i < currentTankStat.currentCooldownReduction/10)
				GUI.DrawTextureWithTexCoords(cooldownBarsRects[i],atlasTex1,cooldownBarAtlasCoor);	
			else if(i < currentTankStat.maxCooldownReduction/10 && currentTankStat.CanGainStat()){
				GUI.DrawTextureWithTexCoords(cooldownBarsRects[i],atlasTex1,upgradeAbleBarAtlasCoor);
				if(currentTankStat.currentCooldownReduction < currentTankStat.maxCooldownReduction
					&& IsUpgradingStat()
					&& i == currentTankStat.currentCooldownReduction/10) {
					GUI.color = new Color(1,1,1,upgradingAlpha);
					GUI.DrawTextureWithTexCoords(cooldownBarsRects[i],atlasTex1,cooldownBarAtlasCoor);	
					GUI.color = Color.white;
				}
			}else
				GUI.DrawTextureWithTexCoords(cooldownBarsRects[i],atlasTex1,unavaiableBarAtlasCoor);
		}
	}
}
