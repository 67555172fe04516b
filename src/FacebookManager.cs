/*
 * Connects the game to Facebook through the Facebook Unity SDK. It logs the player in, loads the
 * profile, avatar, friends and scores, posts scores and feed stories, and sends app requests. It
 * also draws a login button and a sliding info panel with Logout, Challenge and Invite buttons.
 * The static accessors all go through the one instance stored in Awake. Start calls FB.Init, and
 * SetInit then runs OnLoggedIn, which starts several Graph calls whose callbacks fill the cached
 * fields. Callers either poll the IsLoading/IsUpdating flags or pass a delegate that is called
 * once and then cleared. UpdateHighscore builds on whatever object GetObjectHighscorePerMap loaded
 * last, so that call should finish first for the same map.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Facebook;

using Facebook.MiniJSON;

public class FacebookManager : MonoBehaviour
{
	
	#region Internal Variable

	/// <summary>
	/// Instance of FacebookManager
	/// </summary>
	private static FacebookManager staticScript;

	/// <summary>
	/// Cached transform, passed to SoundManager as the position of button-click sounds.
	/// </summary>
	private Transform myTransform;
	
	#region Profile Data
	private string _userName;
	private Dictionary< string, string> _profile;
	/// <summary>
	/// Replaced by APICallback with the friends parsed from the /me response.
	/// </summary>
	private List<object> _friends;
	/// <summary>
	/// Filled in two stages: GetFriendInstalledCallback first stores the friend entries that carry
	/// an "installed" key, then QueryUserOnlineCallback refills the same list with the FQL rows
	/// (name, uid) of the friends who are online.
	/// </summary>
	private List<object> _friendsInstalled;
	private List<object> _friendsInviteMultiplay;
	private Texture _avatarFB;
	/// <summary>
	/// Per-map highscore objects, sorted by ScoresPerMapCallback from highest to lowest
	/// highscorepoint.
	/// </summary>
	private List<object> _highscoreMaps;
	private List<object> _highScores;
	#endregion
	
	/// <summary>
	/// Is initializing done
	/// </summary>
	private bool isInited;

	/// <summary>
	/// Is loading score done
	/// </summary>
	private bool isLoadingScore;

	/// <summary>
	/// Is loading object highscore per map done
	/// </summary>
	private bool isLoadingObjectHighscorePerMap;

	/// <summary>
	/// Is updating 
	/// </summary>
	private bool isUpdatingScoreMyself;

	/// <summary>
	/// Object entry of friend that were installed
	/// </summary>
	private object objectHighscorePerMapPlayer;

	/// <summary>
	/// Call back when query friend was installed
	/// </summary>
	private QueryFriendOnlineDelegate QueryFriendOnlineCallback;

	/// <summary>
	/// Call back when query user not installed
	/// </summary>
	private QueryFriendOnlineDelegate QueryInviteOnlineCallback;

	private LoginFacebookDelegate LoginFacebookCallback;
	
	#region FB Variable
	
	#region Profile data components
	/// <summary>
	/// Multiplay score. It is read from the Graph scores endpoint after login and pushed back
	/// through the ScorePlayer setter.
	/// </summary>
	private int scorePlayer;
	#endregion

	/// <summary>
	/// Background of the info panel. It is placed mostly off the right edge of the screen and is
	/// brought into view by moving the whole GUI group.
	/// </summary>
	private Rect infoBGRect;
	private Rect hideBGRect;
	/// <summary>
	/// Target x offsets of the GUI group: xMaximumInfoBG (0) is the resting position, and
	/// xMinimumInfoBG is how far the group slides left to reveal the panel.
	/// </summary>
	private float xMaximumInfoBG;
	private float xMinimumInfoBG;
	private Rect fbBGBtnRect;
	private Rect fbTextInfoRect;
	private Rect fbPublishScoreRect;
	private Rect fbViewScoreRect;
	private Rect fbInviteRect;
	private Rect fbLogoutRect;
	private Rect fbChallengeRect;
	/// <summary>
	/// Area of the GUI group that holds the panel and its buttons. FixedUpdate changes its x to
	/// slide that content.
	/// </summary>
	private Rect fullScreenRect;

	public Texture infoBGTex;
	public Texture fbBGBtnTex;
	
	private GUIStyle noBGStyle;
	private GUIStyle noBGLogoutStyle;
	private GUIStyle noBGChallengeStyle;
	private GUIStyle noBGInviteStyle;

	private GUIStyle fbTextInfoStyle;

	private float durationAppear = 1;
	/// <summary>
	/// Progress of the slide animation. It runs from 1 down to 0 at a rate of 1/durationAppear per
	/// second.
	/// </summary>
	private float timerShowHide = 1;

	private bool startingShowInfoFB;
	private bool startingHideInfoFB;
	/// <summary>
	/// Stays true while the panel is open and during the whole hide animation. It becomes false
	/// only when the hide animation ends.
	/// </summary>
	private bool isShowingInfoFB;

	private int defaultFontSize = 16;
	private int biggerFontsize = 24;
	/// <summary>
	/// Seconds left before the enlarged button font shrinks back to defaultFontSize. Update counts
	/// it down.
	/// </summary>
	private float timeScaleFontsize;
	
	#endregion
	
	#endregion
	
	#region Properties
	
	/// <summary>
	/// Access username
	/// </summary>
	public static string UserName
	{
		// Like every accessor below, this reads or writes the instance field of staticScript.
		set
		{
			staticScript._userName = value;
		}
	
		get
		{
			return staticScript._userName;
		}
	}
	
	/// <summary>
	/// Access user profile
	/// </summary>
	public static Dictionary< string, string> Profile
	{
		set
		{
			staticScript._profile = value;
		}
	
		get
		{
			return staticScript._profile;
		}
	}
	
	/// <summary>
	/// Access user friend
	/// </summary>
	public static List<object> Friends
	{
		set
		{
			staticScript._friends = value;
		}
	
		get
		{
			return staticScript._friends;
		}
	}
	
	/// <summary>
	/// Access list of friend were installed
	/// </summary>
	public static List<object> FriendsInstalled
	{
		set
		{
			staticScript._friendsInstalled = value;
		}
	
		get
		{
			return staticScript._friendsInstalled;
		}
	}
	
	/// <summary>
	/// Access list of friend were not installed
	/// </summary>
	public static List<object> FriendsInviteMultiplay
	{
		set
		{
			staticScript._friendsInviteMultiplay = value;
		}
	
		get
		{
			return staticScript._friendsInviteMultiplay;
		}
	}
	
	/// <summary>
	/// Acess Avatar of user
	/// </summary>
	public static Texture AvatarFB
	{
		set
		{
			staticScript._avatarFB = value;
		}
	
		get
		{
			return staticScript._avatarFB;
		}
	}
	
	/// <summary>
	/// Acess Highscore everyWeek
	/// </summary>
	public static List<object> HighscoreMaps
	{
		set
		{
			staticScript._highscoreMaps = value;
		}
	
		get
		{
			return staticScript._highscoreMaps;
		}
	}
	
	/// <summary>
	/// Acess all highscore per map
	/// </summary>
	public static List<object> HighScores
	{
		set
		{
			staticScript._highScores = value;
		}
	
		get
		{
			return staticScript._highScores;
		}
	}
	
	/// <summary>
	/// Access init done or not
	/// </summary>
	public static bool IsInited
	{
		get
		{
			return staticScript.isInited;
		}
	}
	
	/// <summary>
	/// Access is loading done or not
	/// </summary>
	public static bool IsLoadingScore
	{
		set
		{
			staticScript.isLoadingScore = value;
		}
	
		get
		{
			return staticScript.isLoadingScore;
		}
	}

	/// <summary>
	/// Access is loading score per map done or not
	/// </summary>
	public static bool IsLoadingObjectHighscorePerMap
	{
		set
		{
			staticScript.isLoadingObjectHighscorePerMap = value;
		}
	
		get
		{
			return staticScript.isLoadingObjectHighscorePerMap;
		}
	}

	/// <summary>
	/// Access is updating score player
	/// </summary>
	public static bool IsUpdatingScoreMyself
	{
		set
		{
			staticScript.isUpdatingScoreMyself = value;
		}
	
		get
		{
			return staticScript.isUpdatingScoreMyself;
		}
	}
	
	/// <summary>
	/// Acess object of exceed problem per map
	/// </summary>
	public static object ObjectHighscorePerMapPlayer
	{
		set
		{
			staticScript.objectHighscorePerMapPlayer = value;
		}
	
		get
		{
			return staticScript.objectHighscorePerMapPlayer;
		}
	}
	
	public static int ScorePlayer
	{
		set
		{
			// The score is stored locally even when no one is logged in. It is posted to Facebook
			// only while logged in.
			staticScript.scorePlayer = value;
			if(FB.IsLoggedIn) {
				staticScript.UpdateScorePlayerMultiplay(value);
			}
		}
	
		get
		{
			return staticScript.scorePlayer;
		}
	}

	public static bool IsShowingInfoFB
	{
		set
		{
			staticScript.isShowingInfoFB = value;
		}
	
		get
		{
			return staticScript.isShowingInfoFB;
		}
	}
	#endregion
	
	
	/// <summary>
	/// Maps a map index to the suffix of the tankhero object type used by the per-map query, load
	/// and update calls. Index 20 is the grand prix entry, which matches the mapID 20 branch in
	/// FeedHighscoreFacebook.
	/// </summary>
	private string[] queryStringObj = { "highscoremapdock", "highscoremapdesert", "highscoremapcity", "highscoremapforest", 
		"highscoremapisland", "highscoremaphg", "", "", "", "", "", "", "", "", "", 
		"", "", "", "", "", "highscoregrandprix"};

	#region Init Method
	void Awake()
	{
		// Last instance to run Awake wins; every static member then acts on it.
		staticScript = this;
		myTransform = transform;
	}
	
	// Use this for initialization
	void Start() {
		// InitRects must come first because InitStyles sizes fonts from fbLogoutRect.height.
		InitRects();
		InitStyles();

		// While disabled, Unity does not call Update, FixedUpdate or OnGUI, so neither the login
		// button nor the panel appears before SetInit turns the component back on.
		enabled = false;
		// Init on Start(), because Update() and LateUpdate() may be delayed.
		FB.Init(SetInit, OnHideUnity);
	}

	public void InitStyles()
	{
		// Init font size basing on height of icon multiplay
		defaultFontSize = (int)(fbLogoutRect.height / 3.5f);
		biggerFontsize = (int)(fbLogoutRect.height / 1.5f);

		// Each style gets its own copy so that a click can enlarge one button's font without
		// changing the shared skin style.
		noBGStyle = new GUIStyle(GameManager.Skin.GetStyle("NoBGChangeColor"));
		noBGStyle.fontSize = defaultFontSize;
		
		noBGLogoutStyle = new GUIStyle(GameManager.Skin.GetStyle("NoBGChangeColor"));
		noBGLogoutStyle.fontSize = defaultFontSize;
	
		noBGInviteStyle = new GUIStyle(GameManager.Skin.GetStyle("NoBGChangeColor"));
		noBGInviteStyle.fontSize = defaultFontSize;
		
		noBGChallengeStyle = new GUIStyle(GameManager.Skin.GetStyle("NoBGChangeColor"));
		noBGChallengeStyle.fontSize = defaultFontSize;
		
		
		fbTextInfoStyle = new GUIStyle(GameManager.Skin.GetStyle("FBTextInfo"));
		fbTextInfoStyle.alignment = TextAnchor.UpperLeft;
	}

	/// <summary>
	/// Every size is derived from the screen height. Example at 720 px: the panel is 108 high and
	/// 552.96 wide (ratio 512:100), the buttons are 37.8 high and about 140.6 wide, and the login
	/// icon is 54 by about 117.4.
	/// </summary>
	public void InitRects()
	{
		float fbBGBtnHeight = Screen.height * 0.15f;
		float fbBGBtnWidth = fbBGBtnHeight * 512 / 100;

		float fbInfoBtnHeight = fbBGBtnHeight * 0.35f;
		float fbInviteWidth = fbInfoBtnHeight * 372 / 100;

		float fbIconMultiplayHeight = fbBGBtnHeight * 0.5f;
		float fbIconMultiplayWidth = fbIconMultiplayHeight * 100 / 46;

		// Only 10% of the panel width (about 55 px in the example) stays on screen at the right
		// edge.
		float fbInfoBGPosX = Screen.width - fbBGBtnWidth * 0.1f;
		float fbBGBtnPosX = Screen.width - fbIconMultiplayWidth;
		float fbBGBtnPosY = 0;

		xMaximumInfoBG = 0;
		// Sliding the group left by 90% of the panel width (about 497.7 px in the example) brings
		// the whole panel onto the screen.
		xMinimumInfoBG = fbBGBtnWidth * 0.9f;
		infoBGRect = new Rect(
			fbInfoBGPosX,
			fbBGBtnPosY, 
			fbBGBtnWidth, 
			fbBGBtnHeight);

		// Covers everything below the panel row. OnGUI uses it as an invisible button that closes
		// the open panel.
		hideBGRect = new Rect(0, fbBGBtnPosY + fbBGBtnHeight, Screen.width, Screen.height - (fbBGBtnPosY + fbBGBtnHeight));

		fullScreenRect = new Rect(0, 0, Screen.width, Screen.height);

		fbBGBtnRect = new Rect(
			fbBGBtnPosX, 
			fbBGBtnPosY, 
			fbIconMultiplayWidth, 
			fbIconMultiplayHeight);

		fbTextInfoRect = new Rect(
			infoBGRect.x + fbBGBtnWidth * 0.12f, 
			infoBGRect.y + fbBGBtnHeight * 0.15f, 
			fbBGBtnWidth * 0.8f, 
			fbBGBtnHeight * 0.5f);

		// The Logout, Challenge and Invite buttons share one row and one size. They differ only in
		// their x fraction of the panel width (0.715, 0.4225 and 0.14).
		fbLogoutRect = new Rect(
			infoBGRect.x + infoBGRect.width * 0.715f, 
			infoBGRect.y + fbBGBtnHeight * 0.525f - fbInfoBtnHeight * 0.25f, 
			fbInviteWidth, 
			fbInfoBtnHeight * 1.5f);

		fbChallengeRect = new Rect(
			infoBGRect.x + infoBGRect.width * 0.4225f, 
			infoBGRect.y + fbBGBtnHeight * 0.525f - fbInfoBtnHeight * 0.25f, 
			fbInviteWidth, 
			fbInfoBtnHeight * 1.5f);

		fbInviteRect = new Rect(
			infoBGRect.x + infoBGRect.width * 0.14f, 
			infoBGRect.y + fbBGBtnHeight * 0.525f - fbInfoBtnHeight * 0.25f, 
			fbInviteWidth, 
			fbInfoBtnHeight * 1.5f);
	}
	#endregion
	
	#region OnGUI() Events
	/// <summary>
	/// The guards keep the Facebook UI hidden while a network dialog or an achievement is showing,
	/// outside scene indexes 2 and 3, and while a level is loading.
	/// </summary>
	void OnGUI() {
		if (NetworkControllerManager.IsShowingDialog()) {
			return;
		}
		
		if (AchievementHandler.IsShowingAchievement) {
			return;
		}

		if (GameManager.CurrentSceneIndex != 2 && GameManager.CurrentSceneIndex != 3) {
			return;
		}

		if (GameManager.IsLoadingLevel) {
			return;
		}

		if (!FB.IsLoggedIn) {
			GUI.DrawTexture(fbBGBtnRect, fbBGBtnTex);
			// An empty-label button drawn over the icon texture makes the whole icon clickable. No
			// callback is passed, so LoginCallback only runs OnLoggedIn.
			if (GUI.Button(fbBGBtnRect, "", noBGStyle)) {
				LoginFacebook(null);
			}
		}

		if (!FB.IsLoggedIn) {
			return;
		}

		// Everything until EndGroup is positioned relative to fullScreenRect, so moving that
		// rect's x slides the panel and its buttons together.
		GUI.BeginGroup(fullScreenRect);
		GUI.DrawTexture(infoBGRect, infoBGTex);
		GUI.Label(fbTextInfoRect, "Welcome " + _userName, fbTextInfoStyle);

		if (GUI.Button(fbLogoutRect, "Logout", noBGLogoutStyle)) {
			SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, myTransform);
			// Each click enlarges that button's font for half a second; Update restores it.
			noBGLogoutStyle.fontSize = biggerFontsize;
			timeScaleFontsize = 0.5f;
			FB.Logout();
		}
		if (GUI.Button(fbChallengeRect, "Challenge", noBGChallengeStyle)) {
			SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, myTransform);
			noBGChallengeStyle.fontSize = biggerFontsize;
			timeScaleFontsize = 0.5f;
			OnChallengedClicked("TankAutoMatching");
		}
		if (GUI.Button(fbInviteRect, "Invite", noBGInviteStyle)) {
			SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, myTransform);
			noBGInviteStyle.fontSize = biggerFontsize;
			timeScaleFontsize = 0.5f;
			OnInviteClicked();
		}

		// Handle UI Info FB Interact
		if (!isShowingInfoFB && !startingHideInfoFB && !startingShowInfoFB) {
			if (GUI.Button(infoBGRect, "", noBGStyle)) {
				SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, myTransform);
				LaunchShowInfoFB();
			}
		}
		GUI.EndGroup();

		// For hide interacting 
		if (isShowingInfoFB && !startingHideInfoFB && !startingShowInfoFB) {
			if (GUI.Button(hideBGRect, "", noBGStyle)) {
				SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, myTransform);
				LaunchHideInfoFB();
			}	
		}		
	}
	#endregion
	
	#region Public method
	/// <summary>
	/// Time.deltaTime here is the fixed step, and fixed updates stop while the time scale is 0 (see
	/// OnHideUnity), so the slide freezes then. Mathf.Lerp clamps its t, so once the timer goes
	/// below 0 the offsets settle at their end values.
	/// </summary>
	void FixedUpdate() {
		if (startingShowInfoFB) {
			timerShowHide -= Time.deltaTime / durationAppear;
			// decreasing speed functions use lerp
			float movingRatio = Mathf.Lerp(2f, 0, timerShowHide);
			float moveX = Mathf.Lerp(xMinimumInfoBG, xMaximumInfoBG, timerShowHide);
			// The show offset is xMin·(1−t)·(2t−1). It is 0 at t=1 and again at t=0.5, rises
			// slightly right to +0.125·xMin at t=0.75, and ends at −xMin at t=0, so the panel
			// eases fully into view.
			moveX -= moveX * movingRatio;
			fullScreenRect = new Rect(moveX, 0, Screen.width + xMinimumInfoBG, Screen.height);
			if (timerShowHide <= 0)
				startingShowInfoFB = false;
		}

		if (startingHideInfoFB) {
			timerShowHide -= Time.deltaTime / durationAppear;
			float movingRatio = Mathf.Lerp(2f, 0, timerShowHide);
			float moveX = Mathf.Lerp(xMaximumInfoBG, -xMinimumInfoBG, timerShowHide);
			// The hide offset is −xMin·t·(3−2t). It starts at −xMin at t=1, overshoots to
			// −1.125·xMin at t=0.75, is back at −xMin at t=0.5 and ends at 0, which returns the
			// panel to its resting place.
			moveX += moveX * movingRatio;
			fullScreenRect = new Rect(moveX, 0, Screen.width + xMinimumInfoBG, Screen.height);
			if (timerShowHide <= 0) {
				startingHideInfoFB = false;
				isShowingInfoFB = false;
			}
		}
	}
	#endregion
	
	#region FB Event
	/// <summary>
	/// Handles the result of FB.Login. The profile requests start only when the login succeeded,
	/// but a waiting delegate is called either way with the current login state.
	/// </summary>
	void LoginCallback(FBResult result) {
		Debug.Log ("LoginCallback");
		Debug.Log(result.Error);
		if (FB.IsLoggedIn) {
			OnLoggedIn();
		}
				
		if(LoginFacebookCallback != null) {
			LoginFacebookCallback(FB.IsLoggedIn);
			// Cleared after one call so a later login made from the GUI button does not fire an
			// old caller's delegate.
			LoginFacebookCallback = null;
		}
	}

	/// <summary>
	/// Starts four independent requests: profile and friends, the 128x128 avatar, the stored
	/// multiplay score, and the installed-and-online friend check. Their callbacks may arrive in
	/// any order.
	/// </summary>
	void OnLoggedIn() {
		Debug.Log("Logged in. ID: " + FB.UserId);
		FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", HttpMethod.GET, APICallback);
		FB.API(FacebookUtils.GetPictureURL("me", 128, 128), HttpMethod.GET, MyPictureCallback);
		QueryScorePlayerMultiplay();
		UpdateFriendsInstalledOnline(null);
	}

	void GetFriendInstalledCallback(FBResult result) {
		Debug.Log ("GetFriendInstalledCallback");
		if (result.Error != null) {
			Debug.Log(result.Error);
			return;
		}
		var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
		object rawScores;
		if (dict.TryGetValue("data", out rawScores)) {
			//Grab the scores from the dictionary and assign it to our scores list
			_friendsInstalled = new List<object>();
			var listFriends = (List<object>)(rawScores);
			string uidStr = "";
			foreach(object row in listFriends) {
				Dictionary<string, object> dicFriendData = (Dictionary<string, object>)row;
				if(dicFriendData.ContainsKey("installed")) {
					// Builds a comma-separated id list. Example: friends 11 and 22 with
					// "installed" give "11,22".
					uidStr += ((string.IsNullOrEmpty(uidStr)) ? "" : ",") + dicFriendData["id"];
					_friendsInstalled.Add(row);
				}
			}
			
			// When no friend has the app installed, the FQL query is skipped and the delegate
			// receives 0.
			if (string.IsNullOrEmpty(uidStr)) {
				if(QueryFriendOnlineCallback != null) {
					QueryFriendOnlineCallback(0);
					QueryFriendOnlineCallback = null;
				}
				return;
			}
			
			// Restricts the installed friends to those whose online presence is active or idle.
			// The result goes to QueryUserOnlineCallback.
			FB.API("/fql?q=SELECT+name,uid+FROM+user+WHERE+online_presence+IN+('active','idle')+AND+uid+IN+(" + uidStr + ")", HttpMethod.GET, QueryUserOnlineCallback);
		}
	}

	void QueryUserOnlineCallback(FBResult result) {
		if (result.Error != null) {
			Debug.Log(result.Error);
			return;
		}
		
		var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
		object rawScores;
		if (dict.TryGetValue("data", out rawScores)) {
			//Grab the scores from the dictionary and assign it to our scores list
			FriendsInstalled.Clear();
			var scoresList = (List<object>)(rawScores);
			for(int i =0; i < scoresList.Count; i++) {
				FriendsInstalled.Add(scoresList[i]);
			}
			
			// Check if we have callback
			if(QueryFriendOnlineCallback != null) {
				// The delegate receives the number of online installed friends.
				QueryFriendOnlineCallback(FriendsInstalled.Count);
				QueryFriendOnlineCallback = null;
			}
		}
	}
	
	void APICallback(FBResult result) {
		Debug.Log ("APICallback");
		if (result.Error != null) {
			// On error the request is logged; it is sent again on the next login.
			Debug.LogError(result.Error);
		}
		else {
			_profile = FacebookUtils.DeserializeJSONProfile(result.Text);
			// Assumes the deserialized profile contains "first_name", which the fields list of the
			// /me request asks for.
			_userName = _profile["first_name"];
			_friends = FacebookUtils.DeserializeJSONFriends(result.Text);
		}
	}

	void MyPictureCallback(FBResult result) {
		Debug.Log ("MyPictureCallback");
		if (result.Error != null) {
			Debug.LogError(result.Error);
			// A failed avatar request is sent again on the next login.
			return;
		}

		// The avatar is taken directly as the texture the SDK decoded from the picture response.
		_avatarFB = result.Texture;
	}

	void SetInit() {
		Debug.Log ("SetInit");
		// From here on OnGUI shows the login button or the panel.
		enabled = true; // "enabled" generally means that the update methods will be called
		if (FB.IsLoggedIn) {
			Debug.Log("Already logged in");
			OnLoggedIn();
		}

		// Set only after the already-logged-in path has started its requests.
		isInited = true;
	}

	void OnHideUnity(bool isGameShown) {
		Debug.Log ("OnHideUnity");
		// Facebook overlays hide the game, so the time scale is set to 0 while it is hidden and
		// back to 1 when it returns.
		if (!isGameShown) {
			// pause the game - we will need to hide
			Utility.ChangeTimeScale(0);
		} else {
			// start the game back up - we're getting focus again
			Utility.ChangeTimeScale(1);
		}
	}

	/// <summary>
	/// Posts the per-map highscore object, and never posts a value lower than the stored one.
	/// Example: stored 500 and curScore 300 post 500, while stored 500 and curScore 800 post 800.
	/// </summary>
	void UpdateScoresFBPerMap (int curScore, int mapIndex) {
		Debug.Log ("UpdateScoresFBPerMap");
		isUpdatingScoreMyself = true;
		int _score = curScore;
		
		string updateStr = "/" + FB.UserId + "/objects/tankhero:" + queryStringObj[mapIndex];
		
		// With a previously loaded object the POST goes to that object's id and updates it.
		// Without one it goes to the user's object collection for that type. This depends on
		// GetObjectHighscorePerMap having loaded the same map beforehand.
		if(objectHighscorePerMapPlayer != null) {
			if(FacebookUtils.GetPointFromEntryHighscorePerMap(objectHighscorePerMapPlayer) > _score) {
				_score = FacebookUtils.GetPointFromEntryHighscorePerMap(objectHighscorePerMapPlayer);
			}
			
			updateStr = "/" + FacebookUtils.GetIDFromEntryHighscorePermap(objectHighscorePerMapPlayer);
		}
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		// The object JSON is built by string concatenation, and the score sits in
		// data.highscorepoint, which GetHighscoreFromEntry reads back.
		parameters["object"] = "{\"app_id\":\""+FB.AppId+"\",\"type\":\"tankhero:" + queryStringObj[mapIndex] + "\",\"title\":\""+queryStringObj[mapIndex]+"\",\"description\":\"Score of map city\",\"profile_id\":"+FB.UserId+",\"data\":{\"highscorepoint\":"+_score+"}}";
		
		FB.API(updateStr, HttpMethod.POST, UpdateScoresFBPerMapCallback, parameters);
	}

	void UpdateScoresFBPerMapCallback (FBResult result) {
		if (result.Error != null) {
			Debug.Log ("ERROR: " + result.Error);
			isUpdatingScoreMyself = false;
			return;
		}
		
		// The updating flag is cleared on success and on error.
		isUpdatingScoreMyself = false;
	}

	/// <summary>
	/// Posts the multiplay score to the user's Graph scores endpoint. The ScorePlayer setter is the
	/// only caller here.
	/// </summary>
	void UpdateScorePlayerMultiplay(int scoreValue) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters["score"] = scoreValue.ToString();
		FB.API("/" + FB.UserId + "/scores", HttpMethod.POST, UpdateScorePlayerMultiplayCallback, parameters);
	}

	void UpdateScorePlayerMultiplayCallback(FBResult results) {
		Debug.Log ("UpdateScorePlayerMultiplayCallback");
		if (results.Error != null) {
			Debug.Log(results.Error);
			return;
		}
		Debug.Log(results.Text);
	}

	void QueryScorePlayerMultiplay() {
		FB.API("/" + FB.UserId + "/scores", HttpMethod.GET, QueryScorePlayerMultiplayCallback);
	}

	void QueryScorePlayerMultiplayCallback(FBResult results) {
		Debug.Log ("QueryScorePlayerMultiplayCallback");
		if (results.Error != null) {
			Debug.Log(results.Error);
			return;
		}
		
		var scoreList = FacebookUtils.DeserializeJSONScores(results.Text);
		
		foreach (object result in scoreList) {
			var entry = (Dictionary<string, object>)result;
			// When several entries come back, the last one parsed is kept. int.Parse throws if the
			// score text is not an integer.
			scorePlayer = int.Parse(entry["score"].ToString());
		}
	}

	void QueryScoresPerMap(int mapID) {
		Debug.Log ("QueryScorePerMap");
		// Callers poll IsLoadingScore. Both the success and the error callback reset it.
		isLoadingScore = true;
		// Reads the map's objects from the app's collection, which holds entries for many players,
		// rather than from the user's own collection.
		FB.API("/" + FB.AppId + "/objects/tankhero:" + queryStringObj[mapID], HttpMethod.GET, ScoresPerMapCallback);
	}

	void ScoresPerMapCallback(FBResult results) {
		Debug.Log ("ScoresCallback");
		if (results.Error != null) {
			Debug.LogError(results.Error);
			isLoadingScore = false;
			return;
		}
		
		var dict = Json.Deserialize(results.Text) as Dictionary<string, object>;
		object rawObject;
		if (dict.TryGetValue("data", out rawObject)) {
			//Grab the scores from the dictionary and assign it to our scores list
			_highscoreMaps = new List<object>();
			var scoresList = (List<object>)(rawObject);
			foreach(object row in scoresList) {
				_highscoreMaps.Add(row);
			}
			
			_highscoreMaps.Sort(delegate(object obj1, object obj2)
			{ 
			     // The negated comparison sorts in descending order of highscorepoint. Entries
			     // without that key count as 0.
			     return -GetHighscoreFromEntry(obj1).CompareTo(GetHighscoreFromEntry(obj2));
			});
		}
		isLoadingScore = false;
	}

	/// <summary>
	/// Returns at most five of the sorted HighscoreMaps entries. Only entries that carry a
	/// profile_id are counted and copied, and each entry is re-sorted into the result in descending
	/// order as it is added. HighscoreMaps must already be loaded, or the foreach throws.
	/// </summary>
	public static List<object> GetTop5EntryScrore() {
		bool IsHavePlayer = false;
		int count = 0;
		List<object> firstEntryList = new List<object>();
		foreach (object row in HighscoreMaps) {
			if (count >= 5)
				return firstEntryList;
			
			var dicData = (Dictionary<string, object>)row;
			object profile;
			if(dicData.TryGetValue("profile_id", out profile)) {
				var profileData = (Dictionary<string, object>)profile;
				string id = (string)profileData["id"];
				// Check player is in 5 first or not
				if(id == FB.UserId)
					IsHavePlayer = true;
				// All control list
				if(count > 3 && IsHavePlayer) {
					count++;
					firstEntryList.Add(dicData);
				}
				else {
					count++;
					firstEntryList.Add(dicData);
				}
				// Sorting
				firstEntryList.Sort(delegate(object obj1, object obj2)
				{ 
					return -staticScript.GetHighscoreFromEntry(obj1).CompareTo(staticScript.GetHighscoreFromEntry(obj2));
				});
			}				
		}
		return firstEntryList;
	}

	/// <summary>
	/// Expects every entry to have a "data" dictionary. The casts throw if it is missing, and only
	/// a missing "highscorepoint" key falls back to 0.
	/// </summary>
	private int GetHighscoreFromEntry(object obj) {
		var entry = (Dictionary<string, object>)obj;
		var dataArr = (Dictionary<string, object>)entry["data"];
		object data;
		if(dataArr.TryGetValue( "highscorepoint", out data)) {
			return System.Convert.ToInt32(data);
		}
		return 0;
	}
	
	/// <summary>
	/// Reads the "score" field through FacebookUtils and converts it with Convert.ToInt32.
	/// </summary>
	private int GetScoreFromEntry(object obj) {
		return System.Convert.ToInt32(FacebookUtils.GetObjectFromEntry(obj, "score"));
	}
	
	private void OnInviteClicked() {
        // Opens the request dialog with no preset recipients, so the player picks who to invite.
        FB.AppRequest(
        	"Tank Hero! Check it out."
,			null,
            null, 
            null, 
            null, 
            "Tank Hero! Check it out.",
            "Play Tank Hero with me!",
            InviteClickedCallback
        );
    }
	
	void InviteClickedCallback(FBResult result) {
		Debug.Log ("InviteClickedCallback");
		if (result != null) {
			// Tells a cancelled dialog from a sent request by which key the response JSON
			// contains.
			var responseObject = Json.Deserialize(result.Text) as Dictionary<string, object>;
				object obj = 0;
				if (responseObject.TryGetValue ("cancelled", out obj)) {
					Debug.Log ("Request cancelled");
				} else if (responseObject.TryGetValue ("request", out obj)) {
				Debug.Log (result.Text);
				Debug.Log ("Request sent");
				}
			}
	}

	private void OnChallengedClicked(string hostName) {
		Debug.Log("HostName: " + hostName);
		string strFriendID = "";
		for(int i = 0; _friendsInstalled != null && i < _friendsInstalled.Count; i++) {
			// Joins the installed friends' ids with commas and adds no trailing comma after the
			// last one. With no installed friends the result is empty.
			strFriendID += FacebookUtils.GetIDFromEntryFriend(_friendsInstalled[i]) + ((i < _friendsInstalled.Count - 1) ? "," : "");
		}
		string strData = "{$name$: $Playing$, $user_ids$: [" + strFriendID + "]}, $app_users$]";
		strData = strData.Replace('$'.ToString(), '"'.ToString());
		
		// After % is replaced with quotes this becomes
		// {"Host_Name":"TankAutoMatching","Action_Code":"100"} for the button's call. It travels
		// as the request's data, where a receiving client can read the host and action code.
		string strCustomData = "{%Host_Name%:%" + hostName + "%,%Action_Code%:%100%}";
		strCustomData = strCustomData.Replace('%'.ToString(), '"'.ToString());
		Debug.Log(strCustomData);
		FB.AppRequest("Can you play with me?", null, null, null, 100, strCustomData, "Racing Tank Challenge!", ChallengedClickedCallback);
    }

	void ChallengedClickedCallback(FBResult results) {
		Debug.Log ("ChallengedClickedCallback");
		if (results.Error != null) {
			Debug.LogError(results.Error);
			return;
		}
		
		if (results != null) {
			var responseObject = Json.Deserialize(results.Text) as Dictionary<string, object>;
				object obj = 0;
				if (responseObject.TryGetValue ("cancelled", out obj)) {
					Debug.Log ("Challenge cancelled");
				} else if (responseObject.TryGetValue ("request", out obj)) {
				Debug.Log (results.Text);
				Debug.Log ("Challenge sent");
			}
		}
	}

	void GetAppRequestInviteMultiplay() {
		// FQL query for app requests sent to this user by this app within the last 3600 seconds.
		FB.API("/fql?q=SELECT+created_time,data,sender_uid+FROM+apprequest+WHERE+recipient_uid=" 
			+ FB.UserId + "+AND+app_id=" + FB.AppId + "+AND+created_time>(now()-3600)", HttpMethod.GET, GetAppRequestInviteMultiplayCallback);
	}

	void GetAppRequestInviteMultiplayCallback(FBResult results) {
		Debug.Log("GetAppRequestInviteMultiplayCallback");
		if (results.Error != null) {
			Debug.Log(results.Error);
			return;
		}
		Debug.Log(results.Text);
		var dict = Json.Deserialize(results.Text) as Dictionary<string, object>;
		object rawObject;
		if (dict.TryGetValue("data", out rawObject)) {
			_friendsInviteMultiplay = new List<object>();
			var listScores = (List<object>) rawObject;
			foreach (object row in listScores) {
				// Keeps only requests whose data carries the multiplay invite code, so other
				// request kinds are left out of the count.
				if(Common.FBRequestInviteMultiplayCode == FacebookUtils.GetRequestCodeFromEntryRequest(row))
					_friendsInviteMultiplay.Add(row);
			}
			
			// Check if we have callback
			if(QueryInviteOnlineCallback != null) {
				// The delegate receives the number of matching invites.
				QueryInviteOnlineCallback(_friendsInviteMultiplay.Count);
				QueryInviteOnlineCallback = null;
			}
		}
	}

	/// <summary>
	/// Posts a tankhero:exceed action for the given profile id. The callback only logs the response
	/// text.
	/// </summary>
	void _ShareHighscoreFacebook(string friendID) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters["profile"] = friendID;
		FB.API("/" + FB.UserId + "/tankhero:exceed", HttpMethod.POST, _ShareHighscoreFacebookCallback, parameters);
	}

	void _ShareHighscoreFacebookCallback(FBResult r) {
		Debug.Log("Result: " + r.Text);
	}

	void FeedHighscoreFacebook(int scoreValue, int mapID) {
		Debug.Log ("FeedHighscoreFacebook");
		string messageFB;
		
		// Map index 20 is the grand prix and gets its own message. Any other index is looked up in
		// Common.mapFacebookNames.
		if(mapID != 20) {
			messageFB = "I have achieved " + scoreValue + " points in " + Common.mapFacebookNames[mapID] + " map!!! Can you defeat it?";
			FB.Feed("", "http://www.game-site.example/", "Checkout my awesome score!!!!!!!!!!!", 
				messageFB, "", "http://media.example/pictures/tank_icon_1024_wp2.png", "", "", "", "", null, null);			
		} else {
			messageFB = "I have achieved " + scoreValue + " points in grandprix!!! Can you defeat it?";
			FB.Feed("", "http://www.game-site.example/", "Checkout my awesome score!!!!!!!!!!!", 
				messageFB, "", "http://media.example/pictures/tank_icon_1024_wp2.png", "", "", "", "", null, null);					
		}
	}

	/// <summary>
	/// Publishes a feed story with the text built by ShareHighscoreFacebookMultiplay and a fixed
	/// title and picture.
	/// </summary>
	void FeedHighscoreFacebookMultiplay(string feedStr) {
		Debug.Log ("FeedHighscoreFacebookMultiplay");
		string messageFB = feedStr;
		
		FB.Feed("", "http://www.game-site.example/", "Can anyone defeat me?", 
			messageFB, "", "http://media.example/pictures/image-face-book-multi.jpg", "", "", "", "", null, null);
	}

	/// <summary>
	/// Callers poll IsLoadingObjectHighscorePerMap before they call UpdateHighscore for the same
	/// map.
	/// </summary>
	void _GetObjectHighscorePerMap(int _mapIndex) {
		Debug.Log ("_GetObjectHighscorePerMap");
		isLoadingObjectHighscorePerMap = true;
		// The previous object is cleared first so a stale map entry is never reused. The loading
		// flag is cleared when the request completes, even if it fails.
		objectHighscorePerMapPlayer = null;
		FB.API("/" + FB.UserId + "/objects/tankhero:" + queryStringObj[_mapIndex] , HttpMethod.GET, _GetObjectHighscorePerMapCallback);
	}

	void _GetObjectHighscorePerMapCallback(FBResult results) {
		Debug.Log("_GetObjectHighscorePerMapCallback");
		if (results.Error != null) {
			Debug.LogError(results.Error);
			isLoadingObjectHighscorePerMap = false;
			return;
		}
		Debug.Log(results.Text);
		
		var dict = Json.Deserialize(results.Text) as Dictionary<string, object>;
		object rawScores;
		if (dict.TryGetValue("data", out rawScores)) {
			//Grab the scores from the dictionary and assign it to our scores list
			var scoreslist = (List<object>) rawScores;
			if (scoreslist != null) {
				if (scoreslist.Count > 0) {
					// Only the first returned object is kept. An empty list leaves the field null,
					// so the next update creates a new object.
					objectHighscorePerMapPlayer = scoreslist[0];
				}
			}
		}
		isLoadingObjectHighscorePerMap = false;
	}
	
	#region Static Public Access Method
	/// <summary>
	/// The delegate replaces any earlier one that has not fired yet. The permission string asks for
	/// email, online presence and request reading.
	/// </summary>
	public static void LoginFacebook(LoginFacebookDelegate _loginCallback) {
		staticScript.LoginFacebookCallback = _loginCallback;
		FB.Login("email,user_online_presence,friends_online_presence,read_requests", staticScript.LoginCallback);
	}
	
	/// <summary>
	/// Starts the async load. The result appears in HighscoreMaps once IsLoadingScore is false
	/// again.
	/// </summary>
	public static void QueryHighscore(int mapID) {
		staticScript.QueryScoresPerMap(mapID);
	}
	
	public static void UpdateHighscore(int score, int mapID) {
		staticScript.UpdateScoresFBPerMap(score, mapID);
	}

	public static void GetInvitePlayMultiplay(QueryFriendOnlineDelegate callback) {
		staticScript.QueryInviteOnlineCallback = callback;
		staticScript.GetAppRequestInviteMultiplay();
	}

	/// <summary>
	/// A null callback, as OnLoggedIn passes, just refreshes FriendsInstalled.
	/// </summary>
	public static void UpdateFriendsInstalledOnline(QueryFriendOnlineDelegate callback) {
		staticScript.QueryFriendOnlineCallback = callback;
		FB.API("/me/friends?fields=installed", HttpMethod.GET, staticScript.GetFriendInstalledCallback);
	}

	public static void ShareHighscoreFacebook(int _scoreValue, int _mapID) {
		staticScript.FeedHighscoreFacebook(_scoreValue, _mapID);
	}

	/// <summary>
	/// Rank r is the player's 0-based place. The message names the cars after it, ResultCar[r+1] to
	/// ResultCar[4]; for example rank 2 names entries 3 and 4. This needs at least five ResultCar
	/// entries. Rank 4 and any other value give the loss message.
	/// </summary>
	public static void ShareHighscoreFacebookMultiplay(int rankValue) {
		string resultStr;
		switch(rankValue) {
			case 0:
				resultStr = string.Format("I have defeated {0},{1},{2},{3} in multiplay match. A great feeling!!!!!!!!!",
					GameModel.ResultCar[1].carName, GameModel.ResultCar[2].carName, GameModel.ResultCar[3].carName, GameModel.ResultCar[4].carName );
				break;
			case 1:
				resultStr = string.Format("I have defeated {0},{1},{2} in multiplay match. A great feeling!!!!!!!!!",
					GameModel.ResultCar[2].carName, GameModel.ResultCar[3].carName, GameModel.ResultCar[4].carName);
				break;
			case 2:
				resultStr = string.Format("I have defeated {0},{1} in multiplay match. A great feeling!!!!!!!!!", GameModel.ResultCar[3].carName, GameModel.ResultCar[4].carName);
				break;
			case 3:
				resultStr = string.Format("I have defeated {0} in multiplay match. A great feeling!!!!!!!!!", GameModel.ResultCar[4].carName);
				break;
			case 4:
				resultStr = string.Format("Horrible match. I'll have my vengence!!!!!!!!!");
				break;
			default:
				resultStr = string.Format("Horrible match. I'll have my vengence!!!!!!!!!");
				break;
		}
		staticScript.FeedHighscoreFacebookMultiplay(resultStr);
	}

	public static void GetObjectHighscorePerMap(int _mapIndex) {
		staticScript._GetObjectHighscorePerMap(_mapIndex);
	}
	#endregion
	
    /* UI On Turning */
    void LaunchShowInfoFB()
    {
    	// Ignored while a slide is already running, so the timer and rect are never reset
    	// mid-animation.
    	if (startingHideInfoFB || startingShowInfoFB)
    		return;
    	
    	isShowingInfoFB = true;
        timerShowHide = 1f;
		// FixedUpdate replaces this rect on its first step. The offset formula starts at 0 when
		// the timer is 1.
		fullScreenRect = new Rect(xMinimumInfoBG, 0, Screen.width, Screen.height);
		startingShowInfoFB = true;
    }
    
    void LaunchHideInfoFB()
    {
    	if (startingHideInfoFB || startingShowInfoFB)
    		return;
    	
    	// The panel counts as showing until FixedUpdate ends the hide slide and clears this flag.
    	isShowingInfoFB = true;
        timerShowHide = 1f;
		fullScreenRect = new Rect(xMaximumInfoBG, 0, Screen.width, Screen.height);
        startingHideInfoFB = true;
    }

	#endregion
	
	/// <summary>
	/// Runs the half-second font pulse started by a button click, then resets the fonts of all
	/// three buttons together, whichever one was clicked.
	/// </summary>
	void Update () {
		if (timeScaleFontsize > 0)  {
			timeScaleFontsize -= Time.deltaTime;
			if (timeScaleFontsize <= 0) {
				noBGLogoutStyle.fontSize = defaultFontSize;
				noBGInviteStyle.fontSize = defaultFontSize;
				noBGChallengeStyle.fontSize = defaultFontSize;
			}
		}
	}
	
	/// <summary>
	/// Receives FB.IsLoggedIn after a login attempt.
	/// </summary>
	public delegate void LoginFacebookDelegate(bool _isLoggedIn);
	/// <summary>
	/// Receives a count: online installed friends, or recent multiplay invites.
	/// </summary>
	public delegate void QueryFriendOnlineDelegate(int rowNumber);
}
