/*
 * Runs the game's main menu: a button layer drawn in OnGUI over a 1136x640 design, plus
 * camera-based panels for new game, continue, settings and help. Each panel is switched on or off
 * as the shared showState moves between MainMenuState values. Update checks mouse presses and
 * releases against button rectangles built in Awake. A release goes by index through
 * OpenChooseMenu to a Click handler, which checks showState and the popup flag before opening its
 * panel. Start finds the panels, may download and size a popup image, then requests the update
 * version; the success event may raise an update popup. Profile lists are rebuilt from PlayerData
 * into the NGUI grid, and rows call back into SelectLoadGame to mark the row used by load and
 * delete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Awake must run before anything reads the static ShowState property, because that property goes
/// through the instance stored in staticScript. Awake also reads atlasTex1 and atlasTex2, so both
/// must be assigned in the Inspector.
/// </summary>
public class MainMenuManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake; the last instance to wake owns the static ShowState.
	/// </summary>
	private static MainMenuManager staticScript;
	/// <summary>
	/// Current menu screen. DrawMenu and clicks on the drawn buttons run only in main, and most
	/// Click handlers do nothing outside it.
	/// </summary>
	private MainMenuState showState = MainMenuState.main;
	/// <summary>
	/// Panel roots. If they are not assigned in the Inspector, Start looks them up by scene object
	/// name and then deactivates them.
	/// </summary>
	private GameObject startGameCamera;
	private GameObject settingCamera;
	private GameObject helpCamera;
	private GameObject continueCamera;
	private GameObject listLoadCamera;
	/// <summary>
	/// Highlighted row of the profile list. Its GameObject name is the profile id used by
	/// LoadContinue and DeleteContinue.
	/// </summary>
	private GameObject SelectedItemLoad;
	private GameObject listAboutCamera;
	
	/// <summary>
	/// Hidden in Start when the build version is 102 or lower.
	/// </summary>
	public GameObject hideObjectFor102;
	private float TIMERESETLOGO = 1f;
	
	public UIGrid _grid;
	
	public UIInput userName;
	
	public UITexture logoTex;
	
	public Transform uiTransform;
	
	/// <summary>
	/// Reads and writes the state of the instance in staticScript, so some instance must have run
	/// Awake first.
	/// </summary>
	public static MainMenuState ShowState
	{
		get{ return staticScript.showState;}
		set{ staticScript.showState = value;}
	}
	
	public UISlider bgmSlider;
	public UISlider sfxSlider;
	public Transform _thumbBGM;
	public Transform _thumbSFX;
	
	
	public ButtonControl deleteContinueBtn;
	public ButtonControl loadContunueBtn;
	
	/// <summary>
	/// Set by NewContinue so that CancelStartGame returns to the continue list instead of the main
	/// menu.
	/// </summary>
	private bool isNewContinue = false;
	
	IEnumerator Start()
	{
		// The dark overlay is on only while a panel is open over the menu.
		backgroundBlack.enabled = false;
		ScaleScene();
		// A reference assigned in the Inspector takes priority; lookup by name is only the
		// fallback.
		if(!startGameCamera)
			startGameCamera = GameObject.Find("StartGameCamera");
		if(!settingCamera)
			settingCamera = GameObject.Find("SettingCamera");
		if(!helpCamera)
			helpCamera = GameObject.Find("HelpCamera");
		if(!continueCamera)
			continueCamera = GameObject.Find("ContinueCamera");
		if(!listLoadCamera)
			listLoadCamera = GameObject.Find("ListLoadCamera");
		if(!listAboutCamera)
			listAboutCamera = GameObject.Find("ListAbout");
		
		// All panels start hidden, so the OnGUI main menu is the only visible screen.
		startGameCamera.SetActive(false);
		settingCamera.SetActive(false);
		helpCamera.SetActive(false);
		continueCamera.SetActive(false);
		listLoadCamera.SetActive(false);
		listAboutCamera.SetActive(false);
		GameManager.IsDeathMap = false;
		
		if(GameManager.CurrentVersion <= 109)
		{
			bgLeft.material.mainTexture = TankTextureManager.GetGUITexByName("menu1");
			bgRight.material.mainTexture = TankTextureManager.GetGUITexByName("menu2");
		}

		if(GameManager.CurrentVersion <= 102)
		{
			hideObjectFor102.SetActive(false);
		}
		
		// The texture is cached in TankTextureManager, so after one successful download later
		// visits skip this step. After a failure, the next Start tries again.
		if(TankTextureManager.PopupTexture == null)
		{
			WWW textureWWW = new WWW("http://popup-host.example/popup.png");
			// Suspends this coroutine until the download ends. Everything after this point,
			// including the update-version request, waits for it.
			yield return textureWWW;
			if(string.IsNullOrEmpty(textureWWW.error))
			{
				TankTextureManager.PopupTexture = textureWWW.texture;
				
				//Setup popup
				isShowingPopup = true;
				int textureWidth = TankTextureManager.PopupTexture.width;
				int textureHeight = TankTextureManager.PopupTexture.height;
				// Fits the popup to 90% of screen height, keeps the image aspect and centers it.
				// For example, on 1136x640 with an 800x600 image: height 576, width 768, x 184, y
				// 32.
				popupRect.height = Screen.height*0.9f;
				popupRect.width = popupRect.height*textureWidth / textureHeight;
				popupRect.x = (Screen.width-popupRect.width)/2;
				popupRect.y = (Screen.height-popupRect.height)/2;
				
				// Square close area one fifth of the popup width, placed in the popup's top-right
				// corner. Its position is relative to popupRect because OnGUI draws it inside
				// GUI.BeginGroup. With the example above it is 153.6 wide at x 614.4, y 0.
				closePopupRect.width = popupRect.width/5;
				closePopupRect.height = closePopupRect.width;
				closePopupRect.x = popupRect.width - closePopupRect.width;
				closePopupRect.y = 0;
				
			}
			
			else
				Debug.LogError("textureWWW.error: " + textureWWW.error);
		}
		
		// The reply arrives through OnGetUpdateVersionSuccess or OnGetUpdateVersionFail, which are
		// subscribed in OnEnable.
		PHPHandler.GetUpdateVersion();
		PhotonNetwork.Disconnect();
		
		
	}
	
	private bool isShowingPopup = false;
	/// <summary>
	/// Set to 0.5 by the close button. While it is positive the popup is no longer drawn, but
	/// isShowingPopup stays true, so menu clicks stay blocked until Update counts it down.
	/// </summary>
	private float closePopupCountdown = 0;//Count after clicking close button
	
	/// <summary>
	/// Set by the phone back button; OnGUI treats it like a press of the popup close button.
	/// </summary>
	bool justClickedPhoneBack = false;
	Rect popupRect;
	Rect closePopupRect;
	
	private bool isQueringDBProfile = false;
	
	private void Awake()
	{
		// Rectangles and atlas coordinates are built here, before Start and the first OnGUI, using
		// the screen size at wake time.
		staticScript = this;
		InitRects();
		InitStyles();
		InitAtlasCoors();
	}
	
	private void Update()
	{
		// Counts down the half-second close delay; isShowingPopup is cleared only when it crosses
		// zero.
		if(isShowingPopup && closePopupCountdown > 0)
		{
			closePopupCountdown -= Time.deltaTime;
			if(closePopupCountdown <= 0)
				isShowingPopup = false;
		}
		// Checks the mouse against the OnGUI buttons every frame and advances the pulse animation
		// read by DrawButtonEvent.
		EventMouseClickMenu();
		animBtnEventScale.Update();
	}
	
	private void ClickPractice()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform);
		// The click sound plays even when the click is ignored because a panel or the popup is
		// open.
		if(showState != MainMenuState.main || isShowingPopup)
			return;
		
		Debug.Log("ClickStartGame");
		
		// Ads are tried only on mobile player platforms.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player)
		{
			GameManager.TryToDisplayAd(0);
		}
		
		GameManager.SettingDataGame(false);
		backgroundBlack.enabled = true;
		startGameCamera.SetActive(true);
		detectIntegrateMenu.SetActive(true);
		showState = MainMenuState.startgame;
	}
	
	
	private void ClickContinue()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform);
		if(showState != MainMenuState.main || isShowingPopup)
			return;
		
		GameManager.SettingDataGame(false);
		// Rows are built before the panel opens. CancelContinue destroys them, so reopening the
		// panel does not duplicate rows.
		LoadListProfile();
		
		backgroundBlack.enabled = true;
		continueCamera.SetActive(true);
		listLoadCamera.SetActive(true);
		detectIntegrateMenu.SetActive(true);
		showState = MainMenuState._continue;  
		
	}
	
	private void ClickSetting()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform);
		if(showState != MainMenuState.main || isShowingPopup)
			return;
		
		backgroundBlack.enabled = true;
		settingCamera.SetActive(true);
		detectIntegrateMenu.SetActive(true);
		
		// Volumes are kept on a 0–10 scale and sliders on 0–1, so a bgmVolume of 7 shows as 0.7.
		bgmSlider.sliderValue = SoundManager.bgmVolume/10;
		sfxSlider.sliderValue = SoundManager.sfxVolume/10;
		showState = MainMenuState.setting;
		// With no saved choice, control type 2 is used. UpdateSelectedOptionController then
		// borders optionLists[TypeController].
		if(!PlayerPrefs.HasKey("TypeController"))
		{
			GameManager.TypeController = 2;
		}
		else
		{
			GameManager.TypeController = PlayerPrefs.GetInt("TypeController");
		}
		if(GameManager.CurrentVersion > 102)
		{
			UpdateSelectedOptionController();
		}
	}
	
	private void ClickLeaderBoard()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform);
		// Unlike the other Click handlers, this one has no state or popup guard. It leaves main,
		// so the drawn menu is hidden while the ranking table is up.
		RankingTableGUI.ShowRankingTable();
		showState = MainMenuState.rank;
	}
	
	private void ClickHelp()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform);
		if(showState != MainMenuState.main || isShowingPopup)
			return;
		
		backgroundBlack.enabled = true;
		helpCamera.SetActive(true);
		listAboutCamera.SetActive(true);
		detectIntegrateMenu.SetActive(true);
		showState = MainMenuState.help;
	}
	
	private void SubmitStartGame()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform);
		if(showState != MainMenuState.startgame)
			return;
		
		// An empty or already used name only plays the error sound. A name with characters other
		// than letters and digits also shows a notification. In both cases the name panel stays
		// open.
		if(PlayerData.IsProfileExisted(userName.text)||string.IsNullOrEmpty(userName.text))
		{
			SoundManager.PlayClipEnum(SoundClipEnum.bad,0f,uiTransform);
			return;
		}
		else if(!Utility.IsOnlyNumbersAndLetters(userName.text))
		{
			SoundManager.PlayClipEnum(SoundClipEnum.bad,0f,uiTransform);
			GameManager.ShowNotification("Name can only contains numbers and letters");
		}
		else
		{
			// Offline play goes to scene 2 and online play to scene 3. A death map in either mode
			// forces map index 12 and scene 2.
			if(!GameManager.IsMultiplay)
			{
				// Offline starts reset the showroom to tank index 2 at angle 136.
				ShowRoomManager.selectedTankIndex = 2;
				ShowRoomManager.zAngleShowing = 136;
				GameManager.StaticSript.CreateNewProfile(userName.text);
				if(!GameManager.IsDeathMap)
				{
					GameManager.LoadScene(2);
				}
				else
				{
					GameManager.CurrentMapIndex = 12;
					GameManager.LoadScene(2);
				}
			}
			else
			{
				GameManager.StaticSript.CreateNewProfile(userName.text);
				if(!GameManager.IsDeathMap)
				{
					GameManager.LoadScene(3);
				}
				else
				{
					GameManager.CurrentMapIndex = 12;
					GameManager.LoadScene(2);
				}
			}
		}
	}
	
	
	private bool CheckProfileExistOnDB(string profileName)
	{
		bool result = false;
		
		
		
		return result;
		
	}
	
	private void SaveProfieToDB()
	{
		
	}
	
	void OnEnable()
	{
		// Each subscription is removed in OnDisable, so the static events do not call into a
		// disabled or destroyed menu.
		PHPHandler.OnGetUpdateVersionSuccess += OnGetUpdateVersionSuccess;
		PHPHandler.OnGetUpdateVersionFail += OnGetUpdateVersionFail;
		GameManager.ClickedPhoneBackButton += ClickedPhoneBackButton;
	}
	
	void OnDisable()
	{
		PHPHandler.OnGetUpdateVersionSuccess -= OnGetUpdateVersionSuccess;
		PHPHandler.OnGetUpdateVersionFail -= OnGetUpdateVersionFail;
		GameManager.ClickedPhoneBackButton -= ClickedPhoneBackButton;
	}
	
	void OnGetUpdateVersionSuccess(string content)
	{
		// The reply is expected as three fields separated by ';': server version, link and text.
		// Any other field count is ignored. A first field that is not an integer makes int.Parse
		// throw.
		string[] data = content.Split(';');
		if(data.Length != 3)
			return;
		
		int currentVersion = int.Parse(data[0]);
		string downloadLink = data[1];
		string updateContent = data[2];
		
		//Load Current Version Update
		int updateVersion = PlayerPrefs.GetInt("CurrentVersionUpdate");
		// PlayerPrefs.GetInt returns 0 when the key is missing, so the build's own version is used
		// instead.
		if(updateVersion == 0)
		{
			updateVersion = GameManager.CurrentVersion;
		}
		//Check need to update or not
		if(updateVersion < currentVersion)
		{
			PlayerPrefs.SetInt("CurrentVersionUpdate",currentVersion);
			GameManager.StaticSript.PopupUpdateVersionContent = updateContent;
			
			GameManager.ShowPopupUpdateVersion();
			
			// Also hides the downloaded popup and releases the menu clicks it was blocking.
			isShowingPopup = false;
		}
	}
	
	void OnGetUpdateVersionFail()
	{
		Debug.LogError("Get update version error");
	}
	
	private void CheckProfileSuccess(bool isExist)
	{
	}
	
	private void CheckProfileFail()
	{
	}
	
	private void CancelStartGame()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform);
		if(showState != MainMenuState.startgame)
			return;
		
		// Coming from NewContinue, the name panel was opened over the continue list. Cancel
		// therefore returns to that list and leaves the overlay and detect object enabled.
		if(!isNewContinue)
		{
			startGameCamera.SetActive(false);
			detectIntegrateMenu.SetActive(false);
			backgroundBlack.enabled = false;
			showState = MainMenuState.main;
		}
		else
		{
			isNewContinue = false;
			startGameCamera.SetActive(false);
			if(!GameManager.IsMultiplay)
			{
				continueCamera.SetActive(true);
				listLoadCamera.SetActive(true);
				showState = MainMenuState._continue;
			}
			else
			{
				continueCamera.SetActive(true);
				listLoadCamera.SetActive(true);
				showState = MainMenuState._continue; 
			}

		}
	}
	
	private void LoadContinue()
	{
		
		SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform);
		if(showState != MainMenuState._continue)
			return;
		
		// Nothing happens until a row is selected; LoadListProfile preselects the current
		// profile's row when one exists.
		if(!SelectedItemLoad)
			return;
		
		if(!GameManager.IsMultiplay)
		{
			ShowRoomManager.selectedTankIndex = 2;
			ShowRoomManager.zAngleShowing = 136;
			// The old profile is cleared and the chosen one, named by the row, is loaded before
			// the scene change.
			GameManager.ClearProfile();
			GameManager.ProfileID = SelectedItemLoad.name;
			PlayerData.LoadProfile(SelectedItemLoad.name);
			GameManager.SettingDataGame(false);
			GameManager.LoadScene(3);
		}
		else
		{
			GameManager.ClearProfile();
			GameManager.ProfileID = SelectedItemLoad.name;
			PlayerData.LoadProfile(SelectedItemLoad.name);
			if(!GameManager.IsDeathMap)
			{
				GameManager.LoadScene(3);
			}
			else
			{
				GameManager.CurrentMapIndex = 12;
				GameManager.LoadScene(2);
			}
		}
	}
	
	private void NewContinue()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform);
		if(showState != MainMenuState._continue)
			return;
		isNewContinue = true;
		backgroundBlack.enabled = true;
		continueCamera.SetActive(false);
		listLoadCamera.SetActive(false);
		startGameCamera.SetActive(true);
		detectIntegrateMenu.SetActive(true);
		showState = MainMenuState.startgame;
		
	}
	
	private void CancelContinue()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform);
		// Reset before the state check, so the flag is cleared even when the continue panel is not
		// open.
		GameManager.IsDeathMap = false;
		if(showState == MainMenuState._continue || showState == MainMenuState.multiplay)
		{
			backgroundBlack.enabled = false;
			continueCamera.SetActive(false);
			listLoadCamera.SetActive(false);
			detectIntegrateMenu.SetActive(false);
			ClearListProfile();
			showState = MainMenuState.main;
		}
	}
	
	private void DeleteContinue()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform);
		
		if(showState != MainMenuState._continue)
			return;
		
		if(!SelectedItemLoad)
			return;
		
		// The saved profile is deleted first, then the list is rebuilt in a coroutine.
		PlayerData.DeleteProfile(SelectedItemLoad.name);
		
		StartCoroutine(IEDeleteContinue());
	}
	
	private IEnumerator IEDeleteContinue()
	{
		// Destroy removes rows only at the end of the frame, so the rebuild waits before adding
		// rows and repositioning the grid. The destroyed SelectedItemLoad then tests false.
		ClearListProfile();
		yield return new WaitForSeconds(0f);
		LoadListProfile();
	}
	
	private void ClearListProfile()
	{
		// Indexing forward reaches every child because Destroy is deferred, so the child count and
		// order do not change during the loop.
		for(int i=0;i<_grid.transform.GetChildCount();i++)
		{
			Destroy(_grid.transform.GetChild(i).gameObject);
		}
	}
	
	private void LoadListProfile()
	{
		List<string> list = PlayerData.GetListProfile();
		for(int i=0;i<list.Count;i++)
		{
			// Each row gets an NGUI UIButtonMessage that sends SelectLoadGame to this object. The
			// row is named after its profile so the name doubles as the id.
			GameObject g = (GameObject)Instantiate(Resources.Load("Prefabs/ItemLoadRow"));
			// Lets dragging a row scroll the list camera.
			g.GetComponent<UIDragCamera>().draggableCamera = listLoadCamera.GetComponent<UIDraggableCamera>();
			UIButtonMessage u = g.AddComponent<UIButtonMessage>();
			u.target = gameObject;
			u.functionName = "SelectLoadGame";
			g.name = list[i];
			g.transform.FindChild("Label").GetComponent<UILabel>().text = list[i];
			g.transform.parent = _grid.transform;
			// The current profile's row is preselected, which also plays the click sound.
			if(PlayerData.GetCurrentProfile() == list[i])
			{
				SelectLoadGame(g);
			}
		}
		
		// Load and delete buttons are shown only when at least one profile exists.
		if(list.Count > 0)
		{
			deleteContinueBtn.VisibleButton();
			loadContunueBtn.VisibleButton();
		}
		else
		{
			deleteContinueBtn.InvisibleButton();
			loadContunueBtn.InvisibleButton();
		}
		// Lays out the newly parented rows.
		_grid.Reposition();
	}
	
	/// <summary>
	/// Filled by LoadMultiplayProfiles, which has to run before LoadListProfileMultiplay.
	/// </summary>
	private List<string> listMPProfiles = new List<string>();
	
	private void LoadListProfileMultiplay()
	{
		// Builds rows the same way as LoadListProfile, but from the cached listMPProfiles.
		List<string> list = listMPProfiles;
		for(int i=0;i<list.Count;i++)
		{
			GameObject g = (GameObject)Instantiate(Resources.Load("Prefabs/ItemLoadRow"));
			g.GetComponent<UIDragCamera>().draggableCamera = listLoadCamera.GetComponent<UIDraggableCamera>();
			UIButtonMessage u = g.AddComponent<UIButtonMessage>();
			u.target = gameObject;
			u.functionName = "SelectLoadGame";
			g.name = list[i];
			g.transform.FindChild("Label").GetComponent<UILabel>().text = list[i];
			g.transform.parent = _grid.transform;
			if(PlayerData.GetCurrentProfile() == list[i])
			{
				SelectLoadGame(g);
			}
		}
		
		if(list.Count > 0)
		{
			deleteContinueBtn.VisibleButton();
			loadContunueBtn.VisibleButton();
		}
		else
		{
			deleteContinueBtn.InvisibleButton();
			loadContunueBtn.InvisibleButton();
		}
		_grid.Reposition();
	}
	
	private void SelectLoadGame(GameObject obj)
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform);
		// The previous row goes back to white with its background hidden before the new row is
		// highlighted.
		if(SelectedItemLoad)
		{
			SelectedItemLoad.transform.FindChild("Label").GetComponent<UILabel>().color = Color.white;
			SelectedItemLoad.transform.FindChild("BG").gameObject.SetActive(false);
		}
		// Highlight color given as 0–255 RGB components divided by 255.
		obj.transform.FindChild("Label").GetComponent<UILabel>().color = new Color(	14/255.0f,191/255.0f,230/255.0f);
		obj.transform.FindChild("BG").gameObject.SetActive(true);
		SelectedItemLoad = obj;
	}
	
	private void CancelHelp()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform,1f);
		
		if(showState != MainMenuState.help)
			return;

		backgroundBlack.enabled = false;
		helpCamera.SetActive(false);
		listAboutCamera.SetActive(false);
		detectIntegrateMenu.SetActive(false);
		showState = MainMenuState.main;
	}
	
	private void SaveSetting()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform,1f);
		if(showState != MainMenuState.setting)
			return;
		
		// Slider values of 0–1 become volumes of 0–10; for example, 0.45 gives 4.5.
		SoundManager.bgmVolume = bgmSlider.sliderValue * 10;
		SoundManager.sfxVolume = sfxSlider.sliderValue * 10;
		SoundManager.UpdateVolume();
		
		PlayerPrefs.SetFloat("sfxSoundVolume",SoundManager.sfxVolume);
		PlayerPrefs.SetFloat("bgmSoundVolume",SoundManager.bgmVolume);
		settingCamera.SetActive(false);
		detectIntegrateMenu.SetActive(false);
		backgroundBlack.enabled = false;
		// The control type is saved only here.
		PlayerPrefs.SetInt("TypeController",GameManager.TypeController);
		showState = MainMenuState.main;
		
	}
	
	private void CancelSetting()
	{
		
		SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform,1f);
		
		if(showState != MainMenuState.setting)
			return;
		
		// GameManager.TypeController is not restored here; the next ClickSetting reloads it from
		// PlayerPrefs.
		settingCamera.SetActive(false);
		detectIntegrateMenu.SetActive(false);
		backgroundBlack.enabled = false;
		showState = MainMenuState.main;
	}
	
	void UpdateSelectedOptionController()
	{
		// The optionLists index equals the TypeController value; SelectedController1 to 3 set it
		// to 0, 1 and 2.
		for(int i = 0; i < optionLists.Length; i++)
		{
			if(i == GameManager.TypeController)
			{
				optionLists[i].ShowBorder();
			}
			else
			{
				optionLists[i].HideBorder();
			}
		}
	}
	
	void SelectedController1()
	{
		GameManager.TypeController = 0;
		UpdateSelectedOptionController();
	}
	
	void SelectedController2()
	{
		GameManager.TypeController = 1;
		UpdateSelectedOptionController();
	}
	
	void SelectedController3()
	{
		GameManager.TypeController = 2;
		UpdateSelectedOptionController();
	}
	
	void ScaleScene()
	{
		// Matches the screen to 3:2, 8:5, 4:3, 5:4 or 16:9 by comparing cross-multiplied sides
		// within 25, first match wins; 3:2 also scales height. For example, 1136x640 gives 10224
		// against 10240, a difference of 16, so it is 16:9 and x becomes 1.115. Other ratios keep
		// the current scale.
		if(Mathf.Abs(Screen.width*2 - Screen.height*3) < 25)
		{
			uiTransform.localScale = new Vector3(0.94f, 0.9f, uiTransform.localScale.z);
		}
		else if(Mathf.Abs(Screen.width*5 - Screen.height*8) < 25)
		{
			uiTransform.localScale = new Vector3(1f, uiTransform.localScale.y, uiTransform.localScale.z);
		}
		else if(Mathf.Abs(Screen.width*3 - Screen.height*4) < 25)
		{
			uiTransform.localScale = new Vector3(0.835f, uiTransform.localScale.y, uiTransform.localScale.z);
		}
		else if(Mathf.Abs(Screen.width*4 - Screen.height*5) < 25)
		{
			uiTransform.localScale = new Vector3(0.783f, uiTransform.localScale.y, uiTransform.localScale.z);
		}
		else if(Mathf.Abs(Screen.width*9 - Screen.height*16) < 25)
		{
			uiTransform.localScale = new Vector3(1.115f, uiTransform.localScale.y, uiTransform.localScale.z);
		}

	}
	
	public void OnSliderChangeBGM(float _value)
	{
		// Moves the thumb along x from -1.6 at 0 to 95.9 at 1; 0.5 puts it at 47.15.
		_thumbBGM.localPosition = new Vector3(-1.6f + (97.5f) * _value, _thumbBGM.localPosition.y, _thumbBGM.localPosition.z);
	}
	
	public void OnSliderChangeSFX(float _value)
	{
		_thumbSFX.localPosition = new Vector3(-1.6f + (97.5f) * _value, _thumbSFX.localPosition.y, _thumbSFX.localPosition.z);
	}
	
	/// <summary>
	/// Control type choices, indexed by GameManager.TypeController.
	/// </summary>
	public UISelectedOption[] optionLists;
	
	public UITexture backgroundBlack;
	public UnityEngine.Renderer bgLeft;
	public UnityEngine.Renderer bgRight;
	
	/// <summary>
	/// Enabled when a panel opens from the main menu and disabled when it closes back to main.
	/// </summary>
	public GameObject detectIntegrateMenu;
	
	void OnGUI()
	{
		// The atlas buttons are drawn only on the main screen.
		if(showState == MainMenuState.main)
		{
			DrawMenu();
		}
			
		// During the close delay the popup is no longer drawn, although isShowingPopup is still
		// true.
		if (isShowingPopup && closePopupCountdown <= 0)
		{
			GUI.DrawTexture(popupRect,TankTextureManager.PopupTexture);
			GUI.BeginGroup(popupRect);
			// Empty label with the NoBG style, so the button is an invisible hit area over the
			// corner of the image.
			if(GUI.Button(closePopupRect,string.Empty,GameManager.Skin.GetStyle("NoBG")) || justClickedPhoneBack)//Close call back
			{
				closePopupCountdown = 0.5f;
			}
			
			GUI.EndGroup();
		}
	}
	
	
	private void DrawMenuButtons()
	{
	}
	
	private void LoadMultiplayProfiles()
	{
		// The online list uses the same PlayerData profiles as the offline list.
		listMPProfiles = PlayerData.GetListProfile();
	}
	
	private void ClickMultiplay()
	{
		// Here the blocked case plays the error sound, and the click sound plays only when the
		// panel opens.
		if(showState != MainMenuState.main || isShowingPopup)
		{
			SoundManager.PlayClipEnum(SoundClipEnum.bad,0f,uiTransform);
			return;
		}
		
		if(GameManager.CurrentVersion > 102)
		{
			// For builds above 102, the tutorial runs instead when it has never been played (a
			// missing key reads as 0) or when ShowTutorial is 1.
			if(PlayerPrefs.GetInt("hasPlayedNewTutorial") == 0 || PlayerPrefs.GetInt("ShowTutorial") == 1)
			{
				GameManager.StartInGameTutorial();
			}
			else
			{
				// Without a connection only a popup is shown and the state stays main.
				if(!GameManager.CheckInternetConnection())
				{
					GameManager.ShowPopup("Main play mode require internet connection to compete with other drivers. Please select Practice mode if you can't connect to the internet at the moment.");
				}
				else
				{
					GameManager.IsDeathMap = false;
					SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform);
					GameManager.SettingDataGame(true);
					LoadMultiplayProfiles();
					LoadListProfileMultiplay();
					backgroundBlack.enabled = true;
					continueCamera.SetActive(true);
					listLoadCamera.SetActive(true);
					detectIntegrateMenu.SetActive(true);
					// Reuses the continue state, so LoadContinue, NewContinue and CancelContinue
					// handle the profile choice.
					showState = MainMenuState._continue;
					Debug.Log("-------Dang vao trong day----------");
				}
			}
		}
		else
		{
			if(!GameManager.CheckInternetConnection())
				{
					GameManager.ShowPopup("Main play mode require internet connection to compete with other drivers. Please select Practice mode if you can't connect to the internet at the moment.");
				}
				else
				{
					GameManager.IsDeathMap = false;
					SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform);
					GameManager.SettingDataGame(true);
					LoadMultiplayProfiles();
					LoadListProfileMultiplay();
					backgroundBlack.enabled = true;
					continueCamera.SetActive(true);
					listLoadCamera.SetActive(true);
					detectIntegrateMenu.SetActive(true);
					showState = MainMenuState._continue;
					Debug.Log("-------Dang vao trong day----------");
				}
		}
	}
	
	private void ClickDeathmatch()
	{
		if(showState != MainMenuState.main || isShowingPopup)
		{
			SoundManager.PlayClipEnum(SoundClipEnum.bad,0f,uiTransform);
			return;
		}
		if(GameManager.CurrentVersion > 102)
		{
			if(PlayerPrefs.GetInt("hasPlayedNewTutorial") == 0 || PlayerPrefs.GetInt("ShowTutorial") == 1)
			{
				GameManager.StartInGameTutorial();
			}
			else
			{
				SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform);
				GameManager.SettingDataGame(true);
				Debug.Log("ClickDeathmatch: " + GameManager.CheckInternetConnection());
				// No connection check blocks deathmatch; IsMultiplay simply follows the connection
				// result. Setting IsDeathMap afterwards makes LoadContinue and SubmitStartGame use
				// map 12.
				GameManager.IsMultiplay = GameManager.CheckInternetConnection();
				LoadMultiplayProfiles();
				LoadListProfileMultiplay();
				backgroundBlack.enabled = true;
				continueCamera.SetActive(true);
				listLoadCamera.SetActive(true);
				detectIntegrateMenu.SetActive(true);
				showState = MainMenuState._continue;
				GameManager.IsDeathMap = true;
			}
		}
		else
		{
			SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform);
			GameManager.SettingDataGame(true);
			Debug.Log("ClickDeathmatch: " + GameManager.CheckInternetConnection());
			GameManager.IsMultiplay = GameManager.CheckInternetConnection();
			LoadMultiplayProfiles();
			LoadListProfileMultiplay();
			backgroundBlack.enabled = true;
			continueCamera.SetActive(true);
			listLoadCamera.SetActive(true);
			detectIntegrateMenu.SetActive(true);
			showState = MainMenuState._continue;
			GameManager.IsDeathMap = true;
		}
		
	}
	
	private void _LoginFacebookCallBack(bool isLogged)
	{
		// Receives the login result; true loads scene 3.
		if(isLogged)
		{
			GameManager.LoadScene(3);
		}
		else
		{
			Debug.Log("Chua Dang Nhap Facebook");
		}

	}

	/// <summary>
	/// The setting, help, continue and startgame panels are closed by their cancel handlers; in
	/// any other state Application.Quit is called.
	/// </summary>
	private void ClickedPhoneBackButton()
	{
		// Recorded even while the popup is up, in which case OnGUI treats it as a close press and
		// the panel handling below is skipped.
		justClickedPhoneBack = true;
		if(!isShowingPopup)
		{
			if(showState == MainMenuState.setting)
				CancelSetting();
			else if(showState == MainMenuState.help)
				CancelHelp();
			else if(showState == MainMenuState._continue)
				CancelContinue();
			else if(showState == MainMenuState.startgame)
				CancelStartGame();
			else
				Application.Quit();
		}
	}
	
	private void ClickedQuitButton()
	{
		Application.Quit();
	}

	#region Rect
	protected Rect dailyMissionMenuCoor;
	protected Rect dailyMissionChooseMenuCoor;
	protected Rect eventMenuCoor;
	protected Rect eventChooseMenuCoor;
	protected Rect abountMenuCoor;
	protected Rect abountChooseMenuCoor;
	protected Rect rankingMenuCoor;
	protected Rect rankingChooseMenuCoor;
	protected Rect playMenuCoor;
	protected Rect playChooseMenuCoor;
	protected Rect deathmathMenuCoor;
	protected Rect deathmathChooseMenuCoor;
	protected Rect praticeMenuCoor;
	protected Rect praticeChooseMenuCoor;
	protected Rect settingMenuCoor;
	protected Rect settingChooseMenuCoor;
	protected Rect rectFacebook;
	protected Rect rectFacebookClick;
	public Texture atlasTex1;
	public Texture atlasTex2;
	protected Rect dailyMissionMenuAtlasCoor;
	protected Rect eventMenuAtlasCoor;
	protected Rect abountMenuAtlasCoor;
	protected Rect rankingMenuAtlasCoor;
	protected Rect playMenuAtlasCoor;
	protected Rect deathmathMenuAtlasCoor;
	protected Rect praticeMenuAtlasCoor;
	protected Rect settingMenuAtlasCoor;
	protected Rect dailyMissionChooseMenuAtlasCoor;
	protected Rect eventChooseMenuAtlasCoor;
	protected Rect abountChooseMenuAtlasCoor;
	protected Rect rankingChooseMenuAtlasCoor;
	protected Rect playChooseMenuAtlasCoor;
	protected Rect deathmathChooseMenuAtlasCoor;
	protected Rect praticeChooseMenuAtlasCoor;
	protected Rect settingChooseMenuAtlasCoor;
	protected Rect rectFacebookAtlasCoor;
	protected Rect parentRect;
	#endregion
	
	
	/// <summary>
	/// Pressed-highlight flag for each button, parallel to listMenuRect: 8 menu buttons plus the
	/// Facebook button.
	/// </summary>
	private bool[] MenuArray = new bool[9];
	/// <summary>
	/// Screen pixels per design pixel, set in InitRects.
	/// </summary>
	private float unit = 1f;
	/// <summary>
	/// listMenuRect holds the hit and draw areas and listRectChoose the larger highlight areas.
	/// Both share indices 0–8 in the order InitRects adds them: event, daily mission, about,
	/// ranking, play, deathmatch, practice, setting, Facebook.
	/// </summary>
	private List<Rect> listMenuRect = new List<Rect>();
	private List<Rect> listRectChoose = new List<Rect>();
	/// <summary>
	/// Atlas coordinates for the highlight areas, in the same index order; index 8 uses atlasTex2.
	/// </summary>
	private List<Rect> listRectChooseAtlas = new List<Rect>();

	public void InitRects()
	{
		// Fits the 1136x640 design, ratio 1.775, inside the screen: wider screens fit height and
		// others fit width. For example, 2048x1536 gives width 2048, height about 1153.8, y about
		// 191.1 and unit about 1.803.
		if(Screen.width* 1.0f / Screen.height > 1.775f)
		{
			parentRect.height = Screen.height * 1.0f;
			parentRect.width = parentRect.height*1136/640;
		}
		else 
		{
			parentRect.width = Screen.width * 1.0f;
			parentRect.height = parentRect.width*640/1136;
		}
		// Centers the fitted area; the button rectangles below are only multiplied by unit and do
		// not add this offset.
		parentRect.x = (Screen.width - parentRect.width)/2;
		parentRect.y = (Screen.height - parentRect.height)/2;
		float _DesignWidth = 1136;
		float _DesignHeight = 640;
		unit = parentRect.width/_DesignWidth;
		
		// Each of the eight menu buttons has a resting rectangle and a highlight rectangle that
		// starts 20 design pixels further up and left and is larger.
		eventMenuCoor = new Rect(115*unit, 165*unit, 237*unit, 87*unit);
		listMenuRect.Add(eventMenuCoor);
		
		dailyMissionMenuCoor = new Rect(108*unit, 265*unit, 214*unit, 81*unit);
		listMenuRect.Add(dailyMissionMenuCoor);
		
		abountMenuCoor = new Rect(124*unit, 420*unit, 208*unit, 118*unit);
		listMenuRect.Add(abountMenuCoor);
		
		rankingMenuCoor = new Rect(107*unit, 348*unit, 203*unit, 101*unit);
		listMenuRect.Add(rankingMenuCoor);
		
		playMenuCoor = new Rect(764*unit, 160*unit, 238*unit, 86*unit);
		listMenuRect.Add(playMenuCoor);
		
		deathmathMenuCoor = new Rect(790*unit, 252*unit, 213*unit, 82*unit);
		listMenuRect.Add(deathmathMenuCoor);
		
		praticeMenuCoor = new Rect(796*unit, 324*unit, 213*unit, 102*unit);
		listMenuRect.Add(praticeMenuCoor);
		
		settingMenuCoor = new Rect(770*unit, 395*unit, 214*unit, 118*unit);
		listMenuRect.Add(settingMenuCoor);
		
		
		eventChooseMenuCoor = new Rect(95*unit, 145*unit, 277*unit, 132*unit);
		listRectChoose.Add(eventChooseMenuCoor);

		dailyMissionChooseMenuCoor = new Rect(88*unit, 245*unit, 257*unit, 126*unit);
		listRectChoose.Add(dailyMissionChooseMenuCoor);
		
		abountChooseMenuCoor = new Rect(104*unit, 400*unit, 255*unit, 161*unit);
		listRectChoose.Add(abountChooseMenuCoor);
		
		rankingChooseMenuCoor = new Rect(87*unit, 328*unit, 255*unit, 143*unit);
		listRectChoose.Add(rankingChooseMenuCoor);
		
		playChooseMenuCoor = new Rect(744*unit, 140*unit, 278*unit, 126*unit);
		listRectChoose.Add(playChooseMenuCoor);
		
		deathmathChooseMenuCoor = new Rect(770*unit, 232*unit, 255*unit, 123*unit);
		listRectChoose.Add(deathmathChooseMenuCoor);
		
		praticeChooseMenuCoor = new Rect(776*unit, 304*unit, 255*unit, 143*unit);
		listRectChoose.Add(praticeChooseMenuCoor);
		
		settingChooseMenuCoor = new Rect(750*unit, 375*unit, 256*unit, 159*unit);
		listRectChoose.Add(settingChooseMenuCoor);
		
		// The Facebook button is added last to both lists, which gives it index 8. Its highlight
		// extends only 3 and 2 design pixels left and up.
		rectFacebook = new Rect(516*unit, 570*unit, 105*unit, 51*unit);
		listMenuRect.Add(rectFacebook);
		rectFacebookClick = new Rect(513*unit, 568*unit, 110*unit, 56*unit);
		listRectChoose.Add(rectFacebookClick);
		
		
	}
	
	protected virtual void InitAtlasCoors()
	{
		// Pixel regions inside atlasTex1 are passed with its size to Utility.GetTexCoor, and the
		// results serve as the texCoords for GUI.DrawTextureWithTexCoords. Only the highlight
		// regions go into listRectChooseAtlas; DrawMenu draws the resting ones directly.
		float _TexWidth = atlasTex1.width;
		float _TexHeight = atlasTex1.height;
		
		eventMenuAtlasCoor = Utility.GetTexCoor(new Rect(290, 4, 237, 87), _TexWidth, _TexHeight);
		
		dailyMissionMenuAtlasCoor = Utility.GetTexCoor(new Rect(292, 93, 214, 81), _TexWidth, _TexHeight);
		
		abountMenuAtlasCoor = Utility.GetTexCoor(new Rect(279, 282, 215, 118), _TexWidth, _TexHeight);
		
		rankingMenuAtlasCoor = Utility.GetTexCoor(new Rect(276, 177, 213, 101), _TexWidth, _TexHeight);
		
		playMenuAtlasCoor = Utility.GetTexCoor(new Rect(495, 408, 238, 86), _TexWidth, _TexHeight);
		
		deathmathMenuAtlasCoor = Utility.GetTexCoor(new Rect(524, 92, 213, 82), _TexWidth, _TexHeight);
		
		praticeMenuAtlasCoor = Utility.GetTexCoor(new Rect(519, 175, 213, 102), _TexWidth, _TexHeight);
		
		settingMenuAtlasCoor = Utility.GetTexCoor(new Rect(519, 278, 214, 118), _TexWidth, _TexHeight);
		
		eventChooseMenuAtlasCoor = Utility.GetTexCoor(new Rect(6, 2, 277, 132), _TexWidth, _TexHeight);
		listRectChooseAtlas.Add(eventChooseMenuAtlasCoor);
		
		dailyMissionChooseMenuAtlasCoor = Utility.GetTexCoor(new Rect(9, 136, 257, 126), _TexWidth, _TexHeight);
		listRectChooseAtlas.Add(dailyMissionChooseMenuAtlasCoor);
		
		abountChooseMenuAtlasCoor = Utility.GetTexCoor(new Rect(5, 403, 255, 161), _TexWidth, _TexHeight);
		listRectChooseAtlas.Add(abountChooseMenuAtlasCoor);
		
		rankingChooseMenuAtlasCoor = Utility.GetTexCoor(new Rect(6, 261, 255, 143), _TexWidth, _TexHeight);
		listRectChooseAtlas.Add(rankingChooseMenuAtlasCoor);
		
		playChooseMenuAtlasCoor = Utility.GetTexCoor(new Rect(738, 7, 278, 126), _TexWidth, _TexHeight);
		listRectChooseAtlas.Add(playChooseMenuAtlasCoor);
		
		deathmathChooseMenuAtlasCoor = Utility.GetTexCoor(new Rect(755, 138, 255, 123), _TexWidth, _TexHeight);
		listRectChooseAtlas.Add(deathmathChooseMenuAtlasCoor);
		
		praticeChooseMenuAtlasCoor = Utility.GetTexCoor(new Rect(756, 263, 255, 143), _TexWidth, _TexHeight);
		listRectChooseAtlas.Add(praticeChooseMenuAtlasCoor);
		
		settingChooseMenuAtlasCoor = Utility.GetTexCoor(new Rect(755, 408, 256, 159), _TexWidth, _TexHeight);
		listRectChooseAtlas.Add(settingChooseMenuAtlasCoor);
		
		// The Facebook region is measured against atlasTex2's size and serves as both its resting
		// and its highlight image.
		_TexWidth = atlasTex2.width;
		_TexHeight = atlasTex2.height;
		
		rectFacebookAtlasCoor = Utility.GetTexCoor(new Rect(905, 289, 105, 51), _TexWidth, _TexHeight);
		listRectChooseAtlas.Add(rectFacebookAtlasCoor);
	}
	
	protected virtual void InitStyles()
	{
		// Pulse animation for the event button. ChangeNumberAround receives 0.97, 1.03 and 0.6,
		// Update advances it, and DrawButtonEvent reads AnimNumber as a scale factor.
		animBtnEventScale = new RectAnim(0f);
		animBtnEventScale.ChangeNumberAround(0.97f,1.03f,0.6f);
	}

	private RectAnim animBtnEventScale;
	/// <summary>
	/// Seconds accumulated in FixedUpdate that drive the event button's three-second cycle.
	/// </summary>
	private float timeDraw = 0f;
	
	public void DrawMenu()
	{
		// Draw order decides overlap: later images appear over earlier ones, and ChooseMenu draws
		// the highlights last, over all of them.
		GUI.DrawTextureWithTexCoords(abountMenuCoor,atlasTex1,abountMenuAtlasCoor);
		
		GUI.DrawTextureWithTexCoords(rankingMenuCoor,atlasTex1,rankingMenuAtlasCoor);

		GUI.DrawTextureWithTexCoords(dailyMissionMenuCoor,atlasTex1,dailyMissionMenuAtlasCoor);

		DrawButtonEvent();

		GUI.DrawTextureWithTexCoords(settingMenuCoor,atlasTex1,settingMenuAtlasCoor);
		
		GUI.DrawTextureWithTexCoords(praticeMenuCoor,atlasTex1,praticeMenuAtlasCoor);
		
		GUI.DrawTextureWithTexCoords(deathmathMenuCoor,atlasTex1,deathmathMenuAtlasCoor);
		
		GUI.DrawTextureWithTexCoords(playMenuCoor,atlasTex1,playMenuAtlasCoor);
		// The Facebook button is shown only while the player is not logged in.
		if(!FB.IsLoggedIn)
			GUI.DrawTextureWithTexCoords(rectFacebook,atlasTex2,rectFacebookAtlasCoor);

		
		ChooseMenu();
	}
	
	
	public void ChooseMenu()
	{
		// Only buttons flagged in MenuArray get their highlight image; the Facebook highlight also
		// disappears once logged in.
		for(int i = 0; i < listMenuRect.Count; i ++)
		{
			if(MenuArray[i])
			{
				if(i < 8)
				{
					GUI.DrawTextureWithTexCoords(listRectChoose[i],atlasTex1,listRectChooseAtlas[i]);
				}
				else
				{
					if(!FB.IsLoggedIn)
						GUI.DrawTextureWithTexCoords(listRectChoose[i],atlasTex2,listRectChooseAtlas[i]);
				}
			}
		}
	}
	
	public void EventMouseClickMenu()
	{
		// Converted before being tested against the rectangles that OnGUI draws.
		Vector3 vec = Utility.ConvertSpaceToGUICoor(Utility.GetMousePosition());
		
		// On press, the first button under the cursor is highlighted.
		if(Input.GetMouseButtonDown(0) && showState == MainMenuState.main)
		{
			for(int i = 0; i < listMenuRect.Count; i++)
			{
				if(listMenuRect[i].Contains(vec))
				{
					ChooseMenu(i);
					break;
				}
			}
		}
		
		// On release, every rectangle checked before the hit clears all highlights. A release off
		// all buttons clears them, and so does a release on any button except index 0. The button
		// hit is then opened, even if the press began on another button.
		if(Input.GetMouseButtonUp(0) && showState == MainMenuState.main)
		{
			for(int i = 0; i < listMenuRect.Count; i++)
			{
				
				if(listMenuRect[i].Contains(vec))
				{
					OpenChooseMenu(i);
					break;
				}
				else
					CreateMenu();
			}
		}
	}
	
	public void OpenChooseMenu(int chooseMenu)
	{
		Debug.Log("OpenChooseMenu " + chooseMenu + " " + FB.IsLoggedIn + " ");
		// Cases use the listMenuRect index: the about rectangle (2) opens ClickHelp and the
		// practice rectangle (6) opens ClickContinue.
		switch (chooseMenu) 
		{
		case 0:
			ChooseEvent();
			break;
		case 1:
			ChooseDailyMission();
			break;
		case 2:
			ClickHelp();
			break;
		case 3:
			ClickLeaderBoard();
			break;
		case 4:
			ClickMultiplay();
			break;
		case 5:
			ClickDeathmatch();
			break;
		case 6:
			ClickContinue();
			break;
		case 7:
			ClickSetting();
			break;
		case 8:
			{
				if(!FB.IsLoggedIn)
				{
					// Login needs FacebookManager to be initialised and is started with no
					// callback; until then only a notification is shown.
					if(FacebookManager.IsInited)
						FacebookManager.LoginFacebook(null);
					else
					{
						GameManager.ShowNotification("Please wait for Facebook to init and try again");
					}
				}
			}
			break;
		default:
			CreateMenu();
			break;
		}
	}
	
	
	public void ChooseEvent()
	{
		// Without a current profile the event button is neither drawn nor acted on.
		if(!string.IsNullOrEmpty(PlayerData.GetCurrentProfile()))
		{
			SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform);
			// The notification does not stop the flow; the event index is still checked below.
			if(!EventManager.HasCheckedTodayEvent)
			{
				GameManager.ShowNotification("Getting events info, please check back a few moment later");
			}
			// A non-negative index opens scene 14; otherwise a notification is shown whose close
			// runs NotificationClose. Both paths leave main, so DrawMenu and click handling stop
			// until something sets the state back.
			if(EventManager.CurrentEventIndex >= 0)
			{
				GameManager.LoadScene(14);
				showState = MainMenuState._event;
			}
			else
			{
				showState = MainMenuState._event;
				GameManager.ShowNotification("Can't get any event at the moment",NotificationClose);
			}
		}
		else
		{
			return;
		}
	}
	/// <summary>
	/// Raised when the no-event notification is closed; it stays null when nothing has subscribed.
	/// </summary>
	public static System.Action OnEventClose;
	
	void NotificationClose()
	{
		if(OnEventClose != null)
			OnEventClose();
	}
	
	public void ChooseDailyMission()
	{
		SoundManager.PlayClipEnum(SoundClipEnum.button_click,0f,uiTransform);
		// Without a running mission only a notification is shown and the state stays main.
		bool isExist = DailyMissionsManager.HasRunningMission();
		if(!isExist)
		{
			GameManager.ShowNotification("Loading missions");
		}
		else
		{
			DailyMissionsManager.ShowMissionUI();
			showState = MainMenuState.dailymission;
		}
		
	}

	public void ChooseMenu(int choose)
	{
		for(int i = 0; i < MenuArray.Length; i ++)
		{
			// With no current profile the event slot is skipped and keeps its previous flag,
			// matching DrawButtonEvent, which then does not draw that button.
			if(i == 0)//Event cancel
				if(string.IsNullOrEmpty(PlayerData.GetCurrentProfile()))
					continue;
			if(i == choose)
				MenuArray[i] = true;
			else
				MenuArray[i] = false;
		}
	}
	
	public void CreateMenu()
	{
		// Clears every highlight, including the event slot.
		for(int i = 0; i < MenuArray.Length; i ++)
		{
			MenuArray[i] = false;
		}
	}
	
	private void FixedUpdate()
	{
		// Counted in fixed steps, so the cycle follows Time.fixedDeltaTime rather than the render
		// frame rate.
		timeDraw += Time.fixedDeltaTime;
	}
	
	public void DrawButtonEvent()
	{
		if(!string.IsNullOrEmpty(PlayerData.GetCurrentProfile()))
		{
			// With events available, the button pulses from 0 to 1 s and stays static from 1 to 3
			// s. At 3 s the counter resets and nothing is drawn for that one OnGUI call. Without
			// events the button stays static and the counter is held at 0.
			if(EventManager.CurrentEventList.Count > 0)
			{
				if(timeDraw < 1f)
				{
					GUI.DrawTextureWithTexCoords(CalRectZoom(eventMenuCoor, animBtnEventScale.AnimNumber), 
						                         atlasTex1, eventMenuAtlasCoor);
				}
				else if(timeDraw < 3f)
				{
					GUI.DrawTextureWithTexCoords(eventMenuCoor, atlasTex1, eventMenuAtlasCoor);
				}
				else
				{
					timeDraw = 0;
				}
			}
			else
			{
				timeDraw = 0;
				GUI.DrawTextureWithTexCoords(eventMenuCoor, atlasTex1, eventMenuAtlasCoor);
			}
		}
	}
	
	/// <summary>
	/// Scales a rectangle about its center. For example, (115,165,237,87) scaled by 1.03 gives
	/// width 244.11, height 89.61, x 111.445 and y 163.695; a factor below 1 shrinks it the same
	/// way.
	/// </summary>
	public Rect CalRectZoom(Rect originalRect, float delta)
	{
		Rect newRect = new Rect();
		float widthZ = originalRect.width * delta;
		float heightZ = originalRect.height * delta;
		newRect.x = originalRect.x - (widthZ - originalRect.width) / 2;
		newRect.y = originalRect.y - (heightZ - originalRect.height) / 2;
		newRect.width = widthZ;
		newRect.height = heightZ;
		return newRect;
	}
}
