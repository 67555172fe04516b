/*
 * Draws a modal daily-mission window with Unity's immediate-mode GUI, letterboxed to a 1136x640
 * layout and scaled by one factor. Awake keeps a static reference to the instance and builds
 * layout rects, atlas texture coordinates and text styles once. The static ShowMissionsUI then
 * hands in a mission list and raises a flag that OnGUI checks every frame. While the flag is up,
 * OnGUI dims the screen and opens a modal window whose callback draws the frame, logo and back
 * button, then one grouped row for each of the first three missions. Progress, reward and claim
 * state are read from each DailyMission on every GUI pass, and the collect button calls
 * ClaimReward directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyMissionPresentation : MonoBehaviour {
    /// <summary>
    /// Set in Awake. The static ShowMissionsUI depends on it, so that call has to come after this
    /// component has woken.
    /// </summary>
    private static DailyMissionPresentation staticScript;

    /// <summary>
    /// Gate read by OnGUI. ShowMissionsUI sets it and the BACK button clears it.
    /// </summary>
    private bool isShowing;
    public Texture blackBackgroundTex;
    public Texture atlasTex1;//Texture atlas no.1
    public Texture atlasTex2;//Texture atlas no.2
    public Texture blueLine;
    public Texture buttonTex;
    protected GUIStyle missionNameStyle;
    protected GUIStyle progressStyle;
    protected GUIStyle descriptionStyle;
    protected GUIStyle rewardStyle;
    protected GUIStyle noBGButtonStyle;
    protected GUIStyle buttonMiddleTextStyle;
    protected Rect parentRect;
    protected Rect frameRect;
    private Rect logoRect;
    private Rect missionNameRect;
    private Rect descriptionRect;
    private Rect progressLabelRect;
    private Rect progressBGRect;
    private Rect progressBarRect;
    private Rect rewardLabelRect;
    private Rect rewardIconRect;
    private Rect collectButtonRect;
    private Rect collectedRect;
    private Rect separateLineRect;
    private Rect backButtonRect;
    /// <summary>
    /// The atlas rects from here down hold results of Utility.GetTexCoor and are passed as texture
    /// coordinates to GUI.DrawTextureWithTexCoords.
    /// </summary>
    protected Rect frameAtlasCoor;
    private Rect logoAtlasCoor;
    private Rect goldIconAtlasCoor;
    private Rect screwIconAtlasCoor;
    private Rect collectButtonAtlasCoor;
    private Rect collectInactiveAtlasCoor;
    private Rect thumbAtlasCoor;
    private Rect progressBGAtlasCoor;
    private Rect progressBarAtlasCoor;
    private Rect collectedIconAtlasCoor;

    /// <summary>
    /// Holds the list reference passed to ShowMissionsUI rather than a copy, so changes the caller
    /// makes to that list show up on the next GUI pass.
    /// </summary>
    private List<DailyMission> missions = new List<DailyMission>();
    /// <summary>
    /// Scale from the 1136-wide reference layout to the letterboxed width. Every rect and font size
    /// is multiplied by it.
    /// </summary>
    private float unit = 1;
    /// <summary>
    /// Row areas for the three mission slots, in window coordinates. The per-row rects below are
    /// relative to one of these through GUI.BeginGroup.
    /// </summary>
    private Rect[] missionParentRects = new Rect[3];

    /// <summary>
    /// Order matters because InitRects computes unit, which InitStyles uses for font sizes.
    /// InitAtlasCoors reads the sizes of atlasTex1 and atlasTex2, so both must be assigned. Layout
    /// is computed only here, so later screen-size changes are not picked up.
    /// </summary>
    private void Awake() {
        staticScript = this;
        InitRects();
        InitAtlasCoors();
        InitStyles();
    }

    void Start () {
    
    }

    /// <summary>
    /// Turns pixel rectangles in each atlas into texture coordinates by passing the atlas width and
    /// height to Utility.GetTexCoor. Each rectangle has to be measured on the atlas it is later
    /// drawn from: atlas 1 for the frame, icons and buttons, and atlas 2 for the progress bar and
    /// the collected icon.
    /// </summary>
    protected virtual void InitAtlasCoors()
    {
        //Texture atlas no.1
        float atlasWidth = atlasTex1.width;
        float atlasHeight = atlasTex1.height;
        frameAtlasCoor = Utility.GetTexCoor(new Rect(113, 184, 807, 494), atlasWidth, atlasHeight);
        logoAtlasCoor = Utility.GetTexCoor(new Rect(601, 924, 170, 100), atlasWidth, atlasHeight);
        goldIconAtlasCoor = Utility.GetTexCoor(new Rect(161, 705, 39, 36), atlasWidth, atlasHeight);
        screwIconAtlasCoor = Utility.GetTexCoor(new Rect(113, 696, 45, 45), atlasWidth, atlasHeight);
        collectButtonAtlasCoor = Utility.GetTexCoor(new Rect(644, 712, 104, 54), atlasWidth, atlasHeight);
        collectInactiveAtlasCoor = Utility.GetTexCoor(new Rect(751, 712, 104, 54), atlasWidth, atlasHeight);
        thumbAtlasCoor = Utility.GetTexCoor(new Rect(205, 710, 12, 31), atlasWidth, atlasHeight);

        //Texture atlas no.2
        atlasWidth = atlasTex2.width;
        atlasHeight = atlasTex2.height;
        // From here on, coordinates are measured on atlasTex2, so its size replaces that of atlas
        // 1.
        progressBarAtlasCoor = Utility.GetTexCoor(new Rect(0, 516, 760, 4), atlasWidth, atlasHeight);
        progressBGAtlasCoor = Utility.GetTexCoor(new Rect(0, 524, 760, 4), atlasWidth, atlasHeight);
        collectedIconAtlasCoor = Utility.GetTexCoor(new Rect(942, 285, 53, 44), atlasWidth, atlasHeight);
    }

    /// <summary>
    /// Fits a 1136:640 box inside the screen, centres it and derives unit from its width. At
    /// 1920x1080 the screen ratio is above 1.775, so height rules: the box is 1080 high and 1917
    /// wide, x is 1.5 and unit is 1917/1136 = 1.6875. At 1024x768 width rules: the box is about
    /// 576.9 high, y is about 95.5 and unit is about 0.901.
    /// </summary>
    protected virtual void InitRects()
    {
        //base rect
        if (Screen.width * 1.0f / Screen.height > (1136.0f / 640.0f))
        {
            parentRect.height = Screen.height;
            parentRect.width = parentRect.height * (1136.0f / 640.0f);
        }
        else
        {
            parentRect.width = Screen.width;
            parentRect.height = parentRect.width * (640.0f / 1136.0f);
        }

        parentRect.x = (Screen.width - parentRect.width) / 2.0f;
        parentRect.y = (Screen.height - parentRect.height) / 2.0f;
        float originalParentWidth = 1136.0f;
        float originalParentHeight = 640.0f;

        unit = (parentRect.width / originalParentWidth);

		frameRect.width = unit * 807.0f;
		frameRect.height = unit * 494.0f;
        // x is relative to parentRect because the frame is drawn inside the modal window, so the
        // frame is centred within the window rather than the screen.
        frameRect.x = (parentRect.width - frameRect.width)/2.0f;
		frameRect.y = 39 * unit;
        logoRect.x = 481.0f * unit;
        logoRect.y = 8.0f * unit;
        logoRect.width = 174.0f * unit;
        logoRect.height = 100 * unit;

        missionParentRects = new Rect[3];
        for (int i = 0; i < 3; i++)
        {
            missionParentRects[i].x = 205.0f * unit;
            // Rows start at 122 and step by 129, the same as each row's height, so they touch
            // without overlapping: y is 122, 251 and 380 units.
            missionParentRects[i].y = (122.0f + i * 129.0f) * unit;
            missionParentRects[i].width = 725.0f * unit;
            missionParentRects[i].height = 129.0f * unit;
        }

        // The rects from here to separateLineRect are relative to a mission row's top-left corner,
        // since they are drawn inside GUI.BeginGroup.
        missionNameRect.x = 0;
        missionNameRect.y = 0;
        missionNameRect.width = missionParentRects[0].width;
        missionNameRect.height = 20.0f * unit;

        descriptionRect.x = 0;
        descriptionRect.y = 30.0f * unit;
        descriptionRect.width = 450.0f * unit;
        descriptionRect.height = 24.0f * unit;

        progressLabelRect.x = 0;
        progressLabelRect.y = 60.0f * unit;
        progressLabelRect.width = 140.0f * unit;
        progressLabelRect.height = 20.0f * unit;

        progressBGRect.x = 148.0f * unit;
        progressBGRect.y = 71.0f * unit;
        progressBGRect.width = 440.0f * unit;
        progressBGRect.height = 4.0f * unit;

        rewardLabelRect.x = 505.0f * unit;
        rewardLabelRect.y = 21.0f * unit;
        rewardLabelRect.width = 40.0f * unit;
        rewardLabelRect.height = 27.0f *unit;

        rewardIconRect.x = 551.0f * unit;
        rewardIconRect.y = 8.0f * unit;
        rewardIconRect.width = 45.0f * unit;
        rewardIconRect.height = 45.0f * unit;

        collectButtonRect.x = 618.0f * unit;
        collectButtonRect.y = 6.0f * unit;
        collectButtonRect.width = 104.0f * unit;
        collectButtonRect.height = 54.0f * unit;

        collectedRect = collectButtonRect;
        // Keeps the 53:44 proportions the collected icon has in the atlas, using the button's
        // height. At unit 1 the width is 54 × 53/44, about 65.
        collectedRect.width = collectedRect.height * (53.0f / 44.0f);

        separateLineRect.x = 0 * unit;
        separateLineRect.y = 110.0f * unit;
        separateLineRect.width = missionParentRects[0].width;
        separateLineRect.height = 2.0f * unit;

        backButtonRect.width = 200 * unit;
        // Height follows width by 56/196. At unit 1, a width of 200 gives a height of about 57.1.
        backButtonRect.height = backButtonRect.width * 56.0f / 196.0f;
        backButtonRect.x = (Screen.width - backButtonRect.width) / 2;
        // Places the back button half its own height below the frame's bottom edge.
        backButtonRect.y = frameRect.y + frameRect.height + (backButtonRect.height * 0.5f);

    }

    /// <summary>
    /// These styles are copies made with the GUIStyle copy constructor, so changing them leaves
    /// GameManager.Skin alone. noBGButtonStyle is used as the skin returns it. Font sizes scale
    /// with unit and are rounded: 22 × 1.6875 = 37.125 becomes 37.
    /// </summary>
    protected virtual void InitStyles() {
        missionNameStyle = new GUIStyle(GameManager.Skin.GetStyle("Roboto"));
        missionNameStyle.fontSize = Mathf.RoundToInt(22.0f * unit);
        missionNameStyle.fontStyle = FontStyle.Bold;
        missionNameStyle.alignment = TextAnchor.UpperLeft;
        missionNameStyle.normal.textColor = new Color(1.0f, 228f / 255f, 0);

        progressStyle = new GUIStyle(GameManager.Skin.GetStyle("Roboto"));
        progressStyle.fontSize = Mathf.RoundToInt(18.0f * unit);
        progressStyle.fontStyle = FontStyle.Normal;
        progressStyle.alignment = TextAnchor.MiddleLeft;
        progressStyle.normal.textColor = Color.white;

        descriptionStyle = new GUIStyle(GameManager.Skin.GetStyle("Roboto"));
        descriptionStyle.fontSize = Mathf.RoundToInt(18.0f * unit);
        descriptionStyle.fontStyle = FontStyle.Normal;
        descriptionStyle.alignment = TextAnchor.MiddleLeft;
        descriptionStyle.wordWrap = false;
        descriptionStyle.clipping = TextClipping.Clip;
        descriptionStyle.normal.textColor = new Color(114f/255f, 114f / 255f, 114f / 255f);

        rewardStyle = new GUIStyle(GameManager.Skin.GetStyle("Roboto"));
        rewardStyle.fontSize = Mathf.RoundToInt(24.0f * unit);
        rewardStyle.fontStyle = FontStyle.Normal;
        rewardStyle.alignment = TextAnchor.MiddleRight;
        rewardStyle.normal.textColor = Color.white;

        noBGButtonStyle = GameManager.Skin.GetStyle("NoBG");

        // Backgrounds are removed so the button shows only its white, centred text over buttonTex,
        // which DrawButtons draws first.
        buttonMiddleTextStyle = new GUIStyle(GameManager.Skin.button);
        buttonMiddleTextStyle.normal.background = null;
        buttonMiddleTextStyle.hover.background = null;
        buttonMiddleTextStyle.active.background = null;
        buttonMiddleTextStyle.normal.textColor = Color.white;
        buttonMiddleTextStyle.alignment = TextAnchor.MiddleCenter;
    }

    void Update() {
    
    }

    //Pass the Daily Mission to display on Daily Mission Window
    public static void ShowMissionsUI(List<DailyMission> _mission) {
        // Needs staticScript from Awake. The window appears from the next OnGUI pass on.
        staticScript.missions = _mission;
        staticScript.isShowing = true;
    }

    void OnGUI() {
        if (isShowing) {
            // Full-screen dimming drawn behind the window on each pass.
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackBackgroundTex);

            // Assigning the result back keeps parentRect in step with the rect that ModalWindow
            // returns.
            parentRect = GUI.ModalWindow(0, parentRect, DrawDailyMissions, string.Empty, GameManager.Skin.GetStyle("NoBG"));
        }
    }

    //Draw button inside the Daily Mission UI
    private void DrawButtons() {
        // The texture is drawn first, then a button with no background on the same rect catches
        // the click. BACK hides the window and sets the main menu state back to main.
        GUI.DrawTexture(backButtonRect, buttonTex);
        if (GUI.Button(backButtonRect, "BACK", buttonMiddleTextStyle))
        {
            isShowing = false;
			MainMenuManager.ShowState=MainMenuState.main;
        }
    }

    //Draw the Daily Mission
    void DrawDailyMissions(int _windowID) {
        // Window callback run by GUI.ModalWindow. Drawing order puts the back button and frame
        // underneath the mission rows.
        DrawButtons();
        //draw frame
		GUI.DrawTextureWithTexCoords(frameRect, atlasTex1, frameAtlasCoor);
        GUI.DrawTextureWithTexCoords(logoRect, atlasTex1, logoAtlasCoor);

        // Indexes missions 0 to 2, so the list given to ShowMissionsUI needs at least three
        // entries. Any extra entries are not drawn.
        for (int i = 0; i < 3; i++)
        {
            GUI.BeginGroup(missionParentRects[i]);
            
            DrawMissionDetail(missions[i]);
            GUI.EndGroup();
        }
    }

    //Draw the Daily Mission Detail
    private void DrawMissionDetail(DailyMission mission)
    {
        // Builds one row on each GUI pass: the name with a numeral, the description, the progress
        // text and bar, the reward amount with a gold or screw icon, and the collect area in one
        // of three states.
        string[] difficultyStar = { "I", "II", "III", "IV" };
        // difficulty is cast to int and used as an index, so only values 0 to 3 have a numeral: 0
        // gives "I" and 3 gives "IV".
        GUI.Label(missionNameRect, mission.missionName + " " + difficultyStar[(int)mission.difficulty], missionNameStyle);
        GUI.Label(descriptionRect, mission.MissionDescription, descriptionStyle);
        GUI.Label(progressLabelRect, mission.GetProgressLabel(), progressStyle);

        GUI.DrawTextureWithTexCoords(progressBGRect, atlasTex2, progressBGAtlasCoor);

        // The bar starts as a copy of the background rect, and its width is scaled by
        // GetProgressPercent read as 0 to 100. At 25 percent and unit 1, the width is 440 × 0.25 =
        // 110.
        progressBarRect = progressBGRect;
        progressBarRect.width = (progressBGRect.width)*(mission.GetProgressPercent()/100.0f);
        GUI.DrawTextureWithTexCoords(progressBarRect, atlasTex2, progressBarAtlasCoor);

        GUI.Label(rewardLabelRect, mission.GetRewardValue().ToString(), rewardStyle);
        if (!mission.IsScrewReward())
            GUI.DrawTextureWithTexCoords(rewardIconRect, atlasTex1, goldIconAtlasCoor);
        else
            GUI.DrawTextureWithTexCoords(rewardIconRect, atlasTex1, screwIconAtlasCoor);

        // Three states. A claimable mission shows an active button that calls ClaimReward. A
        // mission that is not yet claimable and not claimed shows the inactive button. An already
        // claimed mission shows the collected icon from atlas 2.
        if (mission.CanClaimedReward())
        {
            // The button with no background comes first to take the click, and the texture is then
            // drawn over the same rect to give it its look.
            if (GUI.Button(collectButtonRect, string.Empty, noBGButtonStyle))
            {
                mission.ClaimReward();
            }
            GUI.DrawTextureWithTexCoords(collectButtonRect, atlasTex1, collectButtonAtlasCoor);
        }
        else if(!mission.HasClaimedReward)
        {
            GUI.DrawTextureWithTexCoords(collectButtonRect, atlasTex1, collectInactiveAtlasCoor);
        }
        else
        {
            GUI.DrawTextureWithTexCoords(collectedRect, atlasTex2, collectedIconAtlasCoor);
        }
        GUI.DrawTexture(separateLineRect, blueLine);
    }
}
