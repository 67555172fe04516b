/*
 * Runs the map selection screen. Arrow keys, swipes and buttons move indexShowing, which slides
 * map models into place with iTween and refreshes the title, description, minimap, stars and lap
 * count. A difficulty choice and a tutorial toggle are written into GameManager and local state.
 * Play and back either load a scene or start or stop multiplayer matching. The click flags and an
 * empty next-button label block repeated or disabled actions. In multiplayer with Facebook logged
 * in, OnGUI draws an invite list whose rows are rebuilt every 10 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChooseMapManager : MonoBehaviour {
	
	//static var
	static ChooseMapManager staticScript;
	//map
	public Transform[] listMap;
	/// <summary>
	/// Indexes listMap, minimapsTex and Common's per-map title and description arrays. NextShow and
	/// PrevShow keep it between 0 and listMap.Length - 1.
	/// </summary>
	public int indexShowing = 0;
	public InputChooseManager inputManager;

	//other menu
	public Transform bgTransform, buttonsTransform, tutorialButtonTransform, difficultGroupTransform, tutorialTransform;
	public Transform playBtnTransform, backBtnTransform, arrowLeft, arrowRight;
	public UILabel[] difficultiesLabel;
	public Transform lineDifficultyTransform;
	public UILabel titleMap;
	public UILabel descriptionMap;
	public Renderer minimapRender;
	public Texture[] minimapsTex;
	public Renderer[] starsForMap;
	public Texture starGray;
	public Texture starFull;
	public UILabel lapText;
	public Renderer pointTutorial;
	public Texture activePoint;
	public Texture unactivePoint;
	// btn text
	public UILabel nextButtonText, backButtonText;
	
	/// <summary>
	/// Once set, each flag blocks back, play and tutorial actions. Only wasClickPlayBtn is cleared
	/// again, by StopMatching and by the multiplayer branch of PlayGame.
	/// </summary>
	private bool wasClickBackBtn = false, wasClickPlayBtn = false, wasClickPlayTutBtn = false;
	
	public int difficultyMap = 0;

    //background register
    private bool isHosting = false;
    private string hostIP = string.Empty, hostPort = string.Empty;
    private string playerIP;
    private int playerPort;
    private List<string> hostNames = new List<string>();

    //for scroll rect list host
    private Vector2 scrollInviteFBPosition = Vector2.zero;
    private Rect parentInviteFBBGRect, parentViewScrollInviteFBRect, viewScrollInviteFBRect, viewScrollContentInviteFBRect;
    private Rect[] groupRowInviteFBRects;
    
    private Vector2 scrollFriendFBPosition = Vector2.zero;
    private Rect parentFriendFBBGRect, parentViewScrollFriendFBRect, viewScrollFriendFBRect, viewScrollContentFriendFBRect;
    private Rect[] groupRowFriendFBRects;

    /// <summary>
    /// Counts seconds down to the next Facebook list refresh. It is set back to 10 after each
    /// refresh and pauses while the refresh conditions fail.
    /// </summary>
    private float updateFriendsListFBCountdown = 10f;

    private bool hasPlayTutorial = false;

    void Awake ()
    {
        // The static StopMatching reaches this screen through this reference, so it only works
        // after Awake has run.
        staticScript = this;
        if (GameManager.CurrentVersion <= 102)
        {
            tutorialButtonTransform.gameObject.SetActive(false);
        }

        // This runs in Awake, before Start, so GameManager.Difficulty and the label highlight
        // match the saved difficulty from the first frame.
        SetDifficulty(PlayerData.GetCurrentDifficulty());
    }
	
	// Use this for initialization
	void Start () {
        if (GameManager.IsMultiplay)
        {
            Logs.LogEnterChooseMapMultil();
        }
        else
        {
            Logs.LogEnterChooseMapSingle();
        }

        ScaleScene();
        InitRects();

        if (!inputManager)
            inputManager = gameObject.GetComponent<InputChooseManager>();

        // Swipes are wired only in single player. A swipe to the right shows the previous map, and
        // a swipe to the left shows the next one.
        if (!GameManager.IsMultiplay)
        {
            inputManager._SlideRight += PrevShow;
            inputManager._SlideLeft += NextShow;
        }

        // Places the maps instantly, with no tween and no change-map sound, for the first frame.
        UpdateSelectedMapImmediately();

        if (GameManager.IsMultiplay)
        {
            difficultGroupTransform.gameObject.SetActive(false);
            tutorialTransform.gameObject.SetActive(false);
        }

        if (GameManager.IsAdEnabled)
        {
            GameManager.CreateAdmobBanner(AdMobAndroidAd.phone320x50, AdMobAdPlacement.BottomCenter);
        }

        SetPointTutorial(hasPlayTutorial);

        if (GameManager.IsMultiplay)
        {
            arrowLeft.gameObject.SetActive(false);
            arrowRight.gameObject.SetActive(false);
            titleMap.text = "Tournament maps";
        }
        else
        {
            arrowLeft.gameObject.SetActive(true);
            arrowRight.gameObject.SetActive(true);
        }
    }

    #region Rects
    /// <summary>
    /// Both Facebook panels are squares 40% of the screen height, with the invite panel placed
    /// directly right of the friend panel. For example, a screen 1080 high gives 432 x 432 panels,
    /// with the invite panel at x = 432.
    /// </summary>
    private void InitRects()
    {
        float bgHeight = Screen.height * 0.4f;
        float bgWidth = bgHeight;

        parentFriendFBBGRect = new Rect(0, 0, bgWidth, bgHeight);
        parentInviteFBBGRect = new Rect(parentFriendFBBGRect.x + parentFriendFBBGRect.width, 0, bgWidth, bgHeight);

        InitRowsFB(0);

        InitRowsInviteFB(0);
    }

    /// <summary>
    /// The viewport takes 80% of the panel height. Each row is 15% of the panel high and 90% wide,
    /// stacked from the top. The content height is rows times row height, so the scroll range fits
    /// every row. For example, a 432 panel gives rows 64.8 high, and 3 rows make 194.4 of content.
    /// </summary>
    private void InitRowsInviteFB(int rowNumber)
    {
        parentViewScrollInviteFBRect = new Rect(0, 0, parentInviteFBBGRect.width, parentInviteFBBGRect.height * 0.8f);
        groupRowInviteFBRects = new Rect[rowNumber];

        float heightGroupRowsInviteFB = parentInviteFBBGRect.height * 0.15f;
        float widthGroupRowsInviteFB = parentInviteFBBGRect.width * 0.9f;
        viewScrollInviteFBRect = new Rect(0, 0, parentViewScrollInviteFBRect.width, heightGroupRowsInviteFB * rowNumber);
        for (int i = 0; i < groupRowInviteFBRects.Length; i++)
        {
            groupRowInviteFBRects[i] = new Rect(0, i * heightGroupRowsInviteFB, widthGroupRowsInviteFB, heightGroupRowsInviteFB);
        }
    }

    /// <summary>
    /// Builds the friend panel with the same layout as the invite rows. A rowNumber of 0 leaves an
    /// empty row array and zero content height.
    /// </summary>
    private void InitRowsFB(int rowNumber)
    {
        parentViewScrollFriendFBRect = new Rect(0, 0, parentFriendFBBGRect.width, parentFriendFBBGRect.height * 0.8f);
        groupRowFriendFBRects = new Rect[rowNumber];

        float heightGroupRowsFB = parentFriendFBBGRect.height * 0.15f;
        float widthGroupRowsFB = parentFriendFBBGRect.width * 0.9f;
        viewScrollFriendFBRect = new Rect(0, 0, parentViewScrollFriendFBRect.width, heightGroupRowsFB * rowNumber);
        for (int i = 0; i < groupRowFriendFBRects.Length; i++)
        {
            groupRowFriendFBRects[i] = new Rect(0, i * heightGroupRowsFB, widthGroupRowsFB, heightGroupRowsFB);
        }
    }
    #endregion

    // Update is called once per frame
    void Update () {
		// GetKey is true on every frame the key is held. NextShow and PrevShow ignore input while
		// an iTween runs on the current map, so a held key steps one map per 0.5 s tween.
		if (Input.GetKey (KeyCode.LeftArrow))
        {
            PrevShow();
		}
		if (Input.GetKey (KeyCode.RightArrow))
        {
            NextShow();
		}
		
		//enable/disable play Text
		if (indexShowing > 6 && Application.platform != RuntimePlatform.WindowsEditor)
        {
			// Past index 6, outside the Windows editor, the next label is cleared, and PlayGame
			// treats an empty label as disabled. The label comes back as "Next" once the index is
			// 6 or lower.
			if (nextButtonText.text != string.Empty)
            {
				HidePlayButton();
			}
		}
        else if (indexShowing <= 6 && nextButtonText.text == string.Empty)
        {
			nextButtonText.text = "Next";
		}

        if (updateFriendsListFBCountdown > 0 && GameManager.IsMultiplay && FB.IsLoggedIn)
        {
            updateFriendsListFBCountdown -= Time.deltaTime;
            // Both row sets are emptied first, so OnGUI draws no old rows. InitRowsFB and
            // InitRowsInviteFB are then handed to FacebookManager as callbacks.
            if (updateFriendsListFBCountdown <= 0)
            {
                //update friends list in group row.
                InitRowsFB(0);
                InitRowsInviteFB(0);
                FacebookManager.UpdateFriendsInstalledOnline(InitRowsFB);
                FacebookManager.GetInvitePlayMultiplay(InitRowsInviteFB);
                updateFriendsListFBCountdown = 10f;
            }
        }
    }

    void HidePlayButton ()
    {
		nextButtonText.text = string.Empty;
	}
	
	//map show
	void UpdateSelectedMapImmediately(){
		// The selected map sits at local (-0.155, 1.1, -2.55), and every other map is parked at x
		// = 11.
		for(int i = 0; i < listMap.Length; i++){
			if(i == indexShowing){
				listMap[i].transform.localPosition = new Vector3(-0.155f, 1.1f, -2.55f);
			}else{
				float x = 11f;
				listMap[i].transform.localPosition = new Vector3(x, 1.1f, -2.55f);
			}
		}
		
		UpdateInfoOfMap(indexShowing);
	}
	
	/// <summary>
	/// Uses the same target positions as UpdateSelectedMapImmediately, but each move is a 0.5 s
	/// tween followed by the change-map sound.
	/// </summary>
	void UpdateSelectedMap(){
		for(int i = 0; i < listMap.Length; i++){
			if(i == indexShowing){
				MoveMap(i, -0.155f, 1.1f, -2.55f);
			}else{
				float x = 11f;
				MoveMap(i, x, 1.1f, -2.55f);
			}
		}
		
		UpdateInfoOfMap(indexShowing);
		SoundManager.PlayClipEnum(SoundClipEnum.changeMap, 0f);
	}
	
	void UpdateInfoOfMap(int _mapIndex){
		titleMap.text = Common.titleChooseMap[_mapIndex];
		descriptionMap.text = Common.desChooseMap[_mapIndex];
		
		// Selector indices 1 to 6 translate to MapCode values, and index 0 or any other index
		// keeps 0. Stars are wins divided by wins-per-star with integer division, capped at 3.
		// With 2 wins per star, 7 wins give 3 stars and 9 wins give 4, which is capped to 3.
		int mapCode = 0;
		switch(_mapIndex){
		case 1:
			mapCode = (int)MapCode.City;
			break;
		case 2:
			mapCode = (int)MapCode.Seashore;
			break;
		case 3:
			mapCode = (int)MapCode.Mountain;
			break;
		case 4:
			mapCode = (int)MapCode.Wildness;
		    break;
		case 5:
			mapCode = (int)MapCode.Summer;
			break;
		case 6:
			mapCode = (int)MapCode.Moon;
			break;
		}
		
		// A map without a minimap texture hides the minimap, clears the lap text and grays the
		// first three stars.
		if(minimapsTex[_mapIndex] != null){
			minimapRender.enabled = true;
			int numberOfStarHave = GameManager.WinNumberOfMaps[mapCode]/Common.StarOnWinOfMap[mapCode];
			if(numberOfStarHave>3){
				numberOfStarHave = 3;
			}
			for(int i = 0; i<starsForMap.Length; i++){
				if(i<numberOfStarHave){
					starsForMap[i].material.mainTexture = starFull;
				}else{
					starsForMap[i].material.mainTexture = starGray;
				}
			}
			minimapRender.material.mainTexture = minimapsTex[_mapIndex];
			lapText.text = Common.lapNosByMap[mapCode] + " [7F7F7F]Lap";
		}else{
			lapText.text = string.Empty;
			minimapRender.enabled = false;
			for(int i = 0; i<3; i++){
				starsForMap[i].material.mainTexture = starGray;
			}
		}
	}
	
	/// <summary>
	/// iTween puts an iTween component on the object while it moves. NextShow and PrevShow check
	/// for that component to refuse input until the 0.5 s local move ends.
	/// </summary>
	void MoveMap (int _index, float _x, float _y, float _z){
		Hashtable args = new Hashtable();
		args.Add ("x", _x);
		args.Add ("y", _y);
		args.Add ("z", _z);
		args.Add ("time", 0.5f);
		args.Add ("islocal", true);
		iTween.MoveTo (listMap[_index].gameObject, args);
	}
	//end map show
	
	//switch next
	void NextShow(){
        // The map stays fixed while a multiplayer match search is running.
        if (GameManager.IsMultiplay && NetworkControllerManager.IsMatchingMultiplay)
            return;

		if(listMap[indexShowing].GetComponent<iTween>()!=null)
			return;
		
		// The index is clamped, with no wraparound. At the last map, UpdateSelectedMap still runs
		// and replays the sound.
		indexShowing++;
		if(indexShowing >= listMap.Length)
			indexShowing = listMap.Length-1;
		
		UpdateSelectedMap();
	}
	
	//switch prev
	void PrevShow(){
        if (GameManager.IsMultiplay && NetworkControllerManager.IsMatchingMultiplay)
            return;

		if(listMap[indexShowing].GetComponent<iTween>()!=null)
			return;
		
		indexShowing--;
		if(indexShowing<0)
			indexShowing = 0;
		
		UpdateSelectedMap();
	}
	//end no loop show
	
	void BackMainMenu()
    {
		// Any earlier click or an open network dialog makes a back press a no-op.
		if (wasClickBackBtn || wasClickPlayBtn || wasClickPlayTutBtn || NetworkControllerManager.IsShowingDialog())
			return;

		nextButtonText.text = string.Empty; 
		backButtonText.text = string.Empty;
		wasClickBackBtn = true;

        SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, bgTransform);

        // Multiplayer resets the game data first. It then stops an active search, or otherwise
        // clears DisconnectToServer, before loading the main menu.
        if(!GameManager.IsMultiplay)
        {
       		GameManager.LoadScene(Common.sceneMainMenu);
        }
        else
        {
            if (!NetworkControllerManager.IsMatchingMultiplay)
            {
                GameManager.SettingDataGame(false);
                NetworkControllerManager.DisconnectToServer = false;
                GameManager.LoadScene(Common.sceneMainMenu);
            }
            else
            {
                GameManager.SettingDataGame(false);
                NetworkControllerManager.StopMatching();
                GameManager.LoadScene(Common.sceneMainMenu);
            }
        }
    }
	
	//difficult chose
	private void SetDifficulty(int _number){
		// The label at _number turns white and takes the underline as a child, and the others turn
		// dark gray. A number with no label still sets GameManager.Difficulty.
		difficultyMap = _number;
		GameManager.Difficulty = difficultyMap;
		for(int i = 0; i<difficultiesLabel.Length; i++){
			if(i!=_number){
				difficultiesLabel[i].color = new Color(0.15294118f, 0.15294118f, 0.15294118f);
			}else{
				difficultiesLabel[i].color = Color.white;
				lineDifficultyTransform.parent = difficultiesLabel[i].transform;
				lineDifficultyTransform.localPosition = new Vector3(1, -20, -0.1f);
			}
		}
	}
	
	 void SetDifficultyEasy(){
		SetDifficulty(0);
	}
	
	void SetDifficultyNormal(){
		SetDifficulty(1);
	}
	
	void SetDifficultyHard(){
		SetDifficulty(2);
	}
	
	void SetDifficultyInsane(){
		SetDifficulty(3);
	}
	
	/// <summary>
	/// Lets network code give the play and back buttons back after matching ends, by clearing the
	/// play flag and restoring both labels.
	/// </summary>
	public static void StopMatching ()
    {
		staticScript.wasClickPlayBtn = false;
		staticScript.nextButtonText.text = "NEXT"; 
		staticScript.backButtonText.text = "BACK";
	}
	
	void PlayGame()
    {
		// An empty next label means play is disabled, either for maps past index 6 or after an
		// earlier click cleared it.
		if (wasClickBackBtn || wasClickPlayBtn || wasClickPlayTutBtn || nextButtonText.text == string.Empty || NetworkControllerManager.IsShowingDialog())
        {
			return;
        }

        if (hasPlayTutorial)
        {
            PlayTutorialGame();
        }
        else
        {
            nextButtonText.text = string.Empty;
            backButtonText.text = string.Empty;
            wasClickPlayBtn = true;

            SoundManager.StopLoopingClip("Theme BG");
            SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, bgTransform);

            // Single player stores the map index and loads the showroom. In multiplayer the button
            // toggles the match search, and the flag is cleared at once so the same button can
            // cancel.
            if (!GameManager.IsMultiplay)
            {
                GameManager.CurrentMapIndex = indexShowing;
                GameManager.LoadScene(Common.sceneShowroom);
            }
            else
            {
                if (!NetworkControllerManager.IsMatchingMultiplay)
                {
                    wasClickPlayBtn = false;
                    NetworkControllerManager.StartMatching(indexShowing);
                }
                else
                {
                    wasClickPlayBtn = false;
                    NetworkControllerManager.StopMatching();
                }
            }
        }
	}
	
	/// <summary>
	/// Guards only against earlier clicks, not against an open dialog or an empty label, then
	/// starts the tutorial through GameManager.
	/// </summary>
	void PlayTutorialGame ()
    {
        if (wasClickBackBtn || wasClickPlayBtn || wasClickPlayTutBtn)
			return;
		
		nextButtonText.text = string.Empty; 
		backButtonText.text = string.Empty;
		wasClickPlayTutBtn = true;
		
		SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0, bgTransform);

        GameManager.StartInGameTutorial();
    }

    //on and off to Phone Back Key Event
    void OnEnable()
    {
        // Subscribes in OnEnable and unsubscribes in OnDisable, so the phone back key reaches this
        // screen only while it is enabled.
        GameManager.ClickedPhoneBackButton += ClickedPhoneBackButton;
    }

    void OnDisable()
    {
        GameManager.ClickedPhoneBackButton -= ClickedPhoneBackButton;
    }

    /// <summary>
    /// Immediate-mode GUI runs on every GUI event, and only the invite panel is drawn.
    /// </summary>
    void OnGUI()
    {
        if (GameManager.IsMultiplay && FB.IsLoggedIn)
        {
            DrawInvitesListFB();
        }

    }

    /// <summary>
    /// Recognizes the aspect ratio by cross-multiplying width and height with a tolerance of 25,
    /// and the first match wins. For example, 960 x 640 gives 1920 against 1920, which is 3:2: the
    /// background and buttons take an x scale of 0.94, and the play and back buttons widen by 6%,
    /// so 1.0 becomes 1.06. A ratio not listed leaves every scale unchanged.
    /// </summary>
    void ScaleScene()
    {
        if (Mathf.Abs(Screen.width * 2 - Screen.height * 3) < 25)
        {
            bgTransform.localScale = new Vector3(0.94f, bgTransform.localScale.y, bgTransform.localScale.z);
            buttonsTransform.localScale = new Vector3(0.94f, bgTransform.localScale.y, bgTransform.localScale.z);

            playBtnTransform.localScale = new Vector3(playBtnTransform.localScale.x + playBtnTransform.localScale.x / 100f * 6f, playBtnTransform.localScale.y, playBtnTransform.localScale.z);
            backBtnTransform.localScale = new Vector3(backBtnTransform.localScale.x + backBtnTransform.localScale.x / 100f * 6f, backBtnTransform.localScale.y, backBtnTransform.localScale.z);
        }
        else if (Mathf.Abs(Screen.width * 9 - Screen.height * 16) < 25)
        {
            bgTransform.localScale = new Vector3(1.115f, bgTransform.localScale.y, bgTransform.localScale.z);
            buttonsTransform.localScale = new Vector3(1.115f, bgTransform.localScale.y, bgTransform.localScale.z);

            playBtnTransform.localScale = new Vector3(playBtnTransform.localScale.x - playBtnTransform.localScale.x / 100f * 11.5f, playBtnTransform.localScale.y, playBtnTransform.localScale.z);
            backBtnTransform.localScale = new Vector3(backBtnTransform.localScale.x - backBtnTransform.localScale.x / 100f * 11.5f, backBtnTransform.localScale.y, backBtnTransform.localScale.z);
        }
        else if (Mathf.Abs(Screen.width * 3 - Screen.height * 4) < 25)
        {
            bgTransform.localScale = new Vector3(0.835f, bgTransform.localScale.y, bgTransform.localScale.z);
            buttonsTransform.localScale = new Vector3(0.835f, bgTransform.localScale.y, bgTransform.localScale.z);

            playBtnTransform.localScale = new Vector3(playBtnTransform.localScale.x + playBtnTransform.localScale.x / 100f * 16.5f, playBtnTransform.localScale.y, playBtnTransform.localScale.z);
            backBtnTransform.localScale = new Vector3(backBtnTransform.localScale.x + backBtnTransform.localScale.x / 100f * 16.5f, backBtnTransform.localScale.y, backBtnTransform.localScale.z);
        }
        else if (Mathf.Abs(Screen.width * 4 - Screen.height * 5) < 25)
        {
            bgTransform.localScale = new Vector3(0.785f, bgTransform.localScale.y, bgTransform.localScale.z);
            buttonsTransform.localScale = new Vector3(0.785f, bgTransform.localScale.y, bgTransform.localScale.z);

            playBtnTransform.localScale = new Vector3(playBtnTransform.localScale.x + playBtnTransform.localScale.x / 100f * 21.5f, playBtnTransform.localScale.y, playBtnTransform.localScale.z);
            backBtnTransform.localScale = new Vector3(backBtnTransform.localScale.x + backBtnTransform.localScale.x / 100f * 21.5f, backBtnTransform.localScale.y, backBtnTransform.localScale.z);
        }
    }

    #region FunctionsForComingSoonButton
    /// <summary>
    /// Jumps straight to a fixed index without the matching, tween or range checks that NextShow
    /// applies.
    /// </summary>
    void ClickMap6ComingSoon()
    {
        indexShowing = 6;
        UpdateSelectedMap();
    }

    void ClickMap7ComingSoon()
    {
        indexShowing = 7;
        UpdateSelectedMap();
    }

    void ClickMap8ComingSoon()
    {
        indexShowing = 8;
        UpdateSelectedMap();
    }
    #endregion

    #region FacebookGUI Functions
    /// <summary>
    /// The group and scroll view must be closed in reverse order. Each button label reads
    /// FacebookManager.FriendsInviteMultiplay[i], so the row count must not exceed that list.
    /// </summary>
    private void DrawInvitesListFB()
    {
        GUI.BeginGroup(parentInviteFBBGRect);

        scrollInviteFBPosition = GUI.BeginScrollView(parentViewScrollInviteFBRect, scrollInviteFBPosition, viewScrollInviteFBRect);

        for (int i = 0; i < groupRowInviteFBRects.Length; i++)
        {
            if (GUI.Button(groupRowInviteFBRects[i], string.Empty + (FacebookUtils.GetHostNameFromEntryRequest(FacebookManager.FriendsInviteMultiplay[i]))))
            {
                print("OK Vao multiplay: " + FacebookUtils.GetHostNameFromEntryRequest(FacebookManager.FriendsInviteMultiplay[i]));
            }
        }

        GUI.EndScrollView();

        GUI.EndGroup();
    }
    #endregion

    /// <summary>
    /// Flips the tutorial choice. While it is on, PlayGame starts the tutorial instead of the
    /// selected map.
    /// </summary>
    public void ChooseTutorialGame()
    {
        hasPlayTutorial = !hasPlayTutorial;
        SetPointTutorial(hasPlayTutorial);
    }

    private void SetPointTutorial(bool isActive)
    {
        if (isActive)
        {
            pointTutorial.material.mainTexture = activePoint;
        }
        else
        {
            pointTutorial.material.mainTexture = unactivePoint;
        }
    }

    /// <summary>
    /// During a match search, the back key cancels the search instead of leaving the screen.
    /// </summary>
    private void ClickedPhoneBackButton()
    {
        if (!NetworkControllerManager.IsFindingMatch)
        {
            BackMainMenu();
        }
        else
        {
            NetworkControllerManager.ClickCancelFindingFromOutside();
        }
    }
}
