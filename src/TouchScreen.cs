/*
 * Drives the title screen while resources download. Start fits the background to the screen's
 * aspect ratio, sizes every GUI rectangle in proportion to the screen, loads saved volumes and
 * starts the menu theme. Each frame, Update picks a rotating tip with animated dots and samples
 * TankTextureManager's download percentage. FixedUpdate copies that value into
 * lastestDownloadPercent, which sets the bar width and moves the running-tank image. OnGUI draws
 * the bar, the package count and the tip until loading finishes, and OnFinishedLoading waits for
 * 100% before it enables the blinking touch-to-start prompt.
 */
using UnityEngine;
using System.Collections;

public class TouchScreen : MonoBehaviour
{

    /// <summary>
    /// Set in Awake so the static OnFinishedLoading can reach the instance; it holds whichever
    /// instance woke most recently.
    /// </summary>
    public static TouchScreen staticScript;

    public GameObject touchToStart;

    public Transform bgTransform;

    /// <summary>
    /// Countdown for the touch-to-start blink: once loading is finished it toggles the prompt each
    /// time it reaches zero and is reset to 0.5, giving one on/off cycle per second.
    /// </summary>
    float TIMERESET = 0.5f;
    bool isFinishedLoading = false;
    /// <summary>
    /// Fraction of the tank image's width placed behind the bar's filled edge; with 0.35 the tank's
    /// left side sits 35% of its width inside the filled part and the rest runs ahead of it.
    /// </summary>
    float DistanceBetweenBarTankRun = 0.35f;
    string loadingString;
    string[] loadingStrings = {
	    "You have only 50% chance to success when swipe to dodge ammo",
	    "Upgraded tanks have increased combat ability",
	    "Upgraded tanks have better handling system",
	    "You can win by eliminating your enemies",
	    "Some random items are bad, blame it on your bad luck",
	    "Grizzly Bears are wrestling masters, don't go near them",
	    "Laser's Satellite attack burns enemy for a few seconds on hit",
		"Shortcut may shorten your health bar too"};
    GUIStyle loadingStringStyle;
    GUIStyle downloadingStyle;
    GUIStyle downloadPackageStyle;
    public Texture downloadingBorderTex;
    public Texture downloadingBarTex;
    Rect downloadingBorderRect;
    Rect downloadingBarGroupRect;
    Rect downloadingBarInnerRect;
    Rect downloadingBarTankRunRect;
    Rect downloadPackageTextRect;
    Rect notifyDownloadPopupRect;
    public Texture notifyDownloadPopupTex;
    Rect notifyDownloadTextRect;
    GUIStyle notifyDownloadTextStyle;
    Rect loadingStringRect;

    /// <summary>
    /// Random offset into loadingStrings chosen in Awake; it is only used when
    /// TankTextureManager.IsThisVersionDownload is set, so the first tip varies between launches.
    /// </summary>
    int randomStringFactor;
	/// <summary>
	/// Percentage sampled in Update, capped at 100.
	/// </summary>
	float downloadPercent;
	/// <summary>
	/// Copy of downloadPercent taken in FixedUpdate; it drives the bar width and the percent label,
	/// and gates OnGUI, IEOnFinishedLoading and StartGame on reaching 100.
	/// </summary>
	float lastestDownloadPercent;

    /// <summary>
    /// Stays true until OnGUI first starts the tank animation; FixedUpdate repositions the
    /// animation only after that.
    /// </summary>
    bool isFirstStartAnimated = true;


    void Awake()
    {
        staticScript = this;
        randomStringFactor = Random.Range(0, loadingStrings.Length);//suffling
    }

    void OnEnable()
    {
        GameManager.ClickedPhoneBackButton += ClickedPhoneBackButton;
    }

    void OnDisable()
    {
        GameManager.ClickedPhoneBackButton -= ClickedPhoneBackButton;
    }

    IEnumerator Start()
    {
        // Ratios are compared by integer cross-multiplication with a 5-pixel tolerance, e.g.
        // 960x640 gives 1920 - 1920 = 0; a screen matching none of the three keeps its existing
        // scale.
        if (Mathf.Abs(Screen.width * 2 - Screen.height * 3) < 5)//2:3 ratio
        {
            bgTransform.localScale = new Vector3(3.64f, bgTransform.localScale.y, bgTransform.localScale.z);
        }
        else if (Mathf.Abs(Screen.width * 5 - Screen.height * 8) < 5)//5:8 ratio
        {
            bgTransform.localScale = new Vector3(3.89f, bgTransform.localScale.y, bgTransform.localScale.z);
        }
        else if (Mathf.Abs(Screen.width * 3 - Screen.height * 4) < 5)//3:4 ratio
        {
            bgTransform.localScale = new Vector3(3.25f, bgTransform.localScale.y, bgTransform.localScale.z);
        }

        loadingStringRect =new Rect(Screen.width * 0.1f, Screen.height * 0.8f, Screen.width * 0.8f, Screen.height * 0.15f);

        float downloadingBorderRectWidth = Screen.width * 0.65f;
        // Border height follows the border texture's 479:47 proportions but never drops below 24
        // pixels; a 960-wide screen gives width 624 and height about 61.2.
        float downloadingBorderRectHeight = Mathf.Max(24f, downloadingBorderRectWidth * 47 / 479);
        float downloadingBorderRectX = (Screen.width - downloadingBorderRectWidth) / 2;
        downloadingBorderRect = new Rect(downloadingBorderRectX, Screen.height * 440f / 640, downloadingBorderRectWidth, downloadingBorderRectHeight);
        float borderWidth = (downloadingBorderRectHeight / 30) * 5;

        // The inner bar sits inside the border art at offsets measured in the same 479x47 frame:
        // 12 from the left, 10 from the top, 456 wide and 20 tall.
        downloadingBarGroupRect = new Rect(downloadingBorderRect.x+downloadingBorderRectWidth * 12 / 479, downloadingBorderRect.y + downloadingBorderRectHeight * 10 / 47, downloadingBorderRect.width * 456 / 479, downloadingBorderRect.height * 20 / 47);
        // Starts as a copy of the group rect; FixedUpdate then scales only its width by the
        // percentage.
        downloadingBarInnerRect = downloadingBarGroupRect;

        float tankRunHeight = downloadingBarInnerRect.height;
        // The tank image keeps a 90:43 width-to-height ratio at the bar's height.
        float tankRunWidth = tankRunHeight * 90/ 43;
        downloadingBarTankRunRect = new Rect(downloadingBarInnerRect.x + downloadingBarInnerRect.width - tankRunWidth * DistanceBetweenBarTankRun, downloadingBarInnerRect.y + tankRunHeight * 0.09f, tankRunWidth, tankRunHeight);

        downloadingStyle = new GUIStyle(GameManager.Skin.label);
        downloadingStyle.fontSize = 16;


        // Package text starts about 81% of the border height below the border's top, so it
        // overlaps the lower part of the border.
        downloadPackageTextRect = new Rect(downloadingBorderRectX, downloadingBorderRect.y + 0.80851066f * downloadingBorderRectHeight, downloadingBorderRectWidth, downloadingBorderRectHeight);
        downloadPackageStyle = new GUIStyle(GameManager.Skin.GetStyle("PackageDownload"));
        downloadPackageStyle.alignment = TextAnchor.UpperCenter;
        // Integer arithmetic against a 640-pixel reference height: a 960-tall screen gives 20 *
        // 960 / 640 = 30.
        downloadPackageStyle.fontSize = 20 * Screen.height / 640;//640 is screen height defined by developer

        // notify download first time run game
        float notifyDownloadRectHeight = 151f * Screen.height / 516;//516 is image's height
        float notifyDownloadRectWidth = notifyDownloadRectHeight * 450 / 151;//450 is image's width
        float notifyDownloadRectX = Screen.width / 2 - notifyDownloadRectWidth / 2;
        // Popup is placed above the bar group, with a gap of 17 pixels on the 516-pixel reference
        // scale.
        float notifyDownloadRectY = downloadingBarGroupRect.y - notifyDownloadRectHeight - 17f * Screen.height / 516;
        notifyDownloadPopupRect = new Rect(notifyDownloadRectX, notifyDownloadRectY, notifyDownloadRectWidth, notifyDownloadRectHeight);

        float notifyDownloadTextWidth = 375 * notifyDownloadRectWidth / 450;
        float notifyDownloadTextHeight = 91 * notifyDownloadRectHeight / 151;
        // These coordinates are relative to the popup, not to the screen, because the label is
        // drawn inside GUI.BeginGroup on notifyDownloadPopupRect; this centres the text in the
        // popup.
        float notifyDownloadTextX = notifyDownloadRectWidth / 2 - notifyDownloadTextWidth / 2;
        float notifyDownloadTextY = notifyDownloadRectHeight / 2 - notifyDownloadTextHeight / 2;
        notifyDownloadTextRect = new Rect(notifyDownloadTextX, notifyDownloadTextY, notifyDownloadTextWidth, notifyDownloadTextHeight);
        notifyDownloadTextStyle = new GUIStyle(GameManager.Skin.GetStyle("NotifyDownloadText"));
        notifyDownloadTextStyle.alignment = TextAnchor.MiddleLeft;
        notifyDownloadTextStyle.fontSize = 23 * Screen.height / 640;//640 is screen height defined by developer
        // end init notify

        loadingStringStyle = new GUIStyle(GameManager.Skin.label);
        // Tip font is 4% of screen height, e.g. 25.6 rounded to 26 on a 640-tall screen.
        loadingStringStyle.fontSize = Mathf.RoundToInt(Screen.height * 0.04f);

        //load volume
        if (PlayerPrefs.HasKey("sfxSoundVolume"))
        {
            SoundManager.sfxVolume = PlayerPrefs.GetFloat("sfxSoundVolume");
        }

        if (PlayerPrefs.HasKey("bgmSoundVolume"))
        {
            SoundManager.bgmVolume = PlayerPrefs.GetFloat("bgmSoundVolume");
        }

        // Applied even when no saved keys exist, so SoundManager's current values take effect.
        SoundManager.UpdateVolume();

        // Short pause before the menu theme loop starts.
        yield return new WaitForSeconds(0.1f);

        SoundManager.PlayClipLoop(SoundClipEnum.theme_menu, 0f, "Theme BG");
    }

    void Update()
    {
        // Blinking begins only after IEOnFinishedLoading sets isFinishedLoading; TIMERESET is
        // refilled at each toggle, so the second test stays true.
        if (isFinishedLoading && TIMERESET > 0f)
        {
            TIMERESET -= Time.deltaTime;
            if (TIMERESET <= 0f)
            {
                touchToStart.SetActive(!touchToStart.activeSelf);
                TIMERESET = 0.5f;
            }
        }

        if (TankTextureManager.IsThisVersionDownload)
        {
            int index = Mathf.RoundToInt(Time.timeSinceLevelLoad / 10) + 1 + randomStringFactor;
            while (index >= loadingStrings.Length)
            {
                index -= loadingStrings.Length - 1;
            }
            loadingString = loadingStrings[index];
        }
        else
        {
            // The tip advances about every ten seconds of scene time and wraps around the array;
            // at 100 seconds the index is 10, which wraps to 2.
            int index = Mathf.RoundToInt(Time.timeSinceLevelLoad / 10);
            while (index >= loadingStrings.Length)
            {
                index -= loadingStrings.Length;
            }
            loadingString = loadingStrings[index];
        }

        // Adds 0 to 3 dots from whole seconds modulo 4, e.g. 6.3 seconds gives 2 dots, so the dots
        // cycle every four seconds.
        for (int i = (int)Time.timeSinceLevelLoad % 4; i > 0; i--)
        {
            loadingString += ".";
        }

        // Capped so the bar width never exceeds the group width.
        downloadPercent = Mathf.Min(100.0f, TankTextureManager.TotalDownloadedPercent);
       
    }
    void FixedUpdate()
    {
        // Sampled here, so the bar and the tank move at the physics step rate.
        lastestDownloadPercent = downloadPercent;
        downloadingBarInnerRect.width = downloadingBarGroupRect.width * lastestDownloadPercent/100 ;
        if(!isFirstStartAnimated){
             if(lastestDownloadPercent < 100.0f){
                // The tank follows the bar's edge only below 100%; the rect is pushed to
                // AnimatedImagesManager because a Rect is a struct, and the one passed to
                // PlayAnimatedImage was a copy.
                downloadingBarTankRunRect.x = downloadingBarInnerRect.x + downloadingBarInnerRect.width - downloadingBarTankRunRect.width * DistanceBetweenBarTankRun;
                AnimatedImagesManager.CurrentImageRect = downloadingBarTankRunRect;
            }
        }
       
    }

    void OnGUI()
    {

        // An invisible full-screen button, so a tap anywhere calls StartGame, which itself ignores
        // taps before 100%.
        if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), string.Empty, GameManager.Skin.GetStyle("NoBG")))
        {
            StartGame();
        }

        if (!isFinishedLoading)
        {
            if (TankTextureManager.HasDownloadedSomeData)
            {
                DrawTextNumberOfPacketDownload();
            }
            ShadowAndOutline.DrawOutline(loadingStringRect,loadingString, loadingStringStyle, Color.black, Color.yellow, 1.0f);

            if (TankTextureManager.HasDownloadedSomeData)
            {
                GUI.DrawTexture(downloadingBorderRect, downloadingBorderTex);
                GUI.DrawTexture(downloadingBarInnerRect, downloadingBarTex);
                // The animation is started only once; after that FixedUpdate takes over its
                // position.
                if (isFirstStartAnimated)
                {
                    AnimatedImagesManager.PlayAnimatedImage(downloadingBarTankRunRect, GIFTNAMEENUM.TankRun, 0.1f);
                    isFirstStartAnimated = false;
                }
			// Two decimals, e.g. 42.5 shows as "42.50 %".
			ShadowAndOutline.DrawOutline(downloadingBarGroupRect, string.Format("{0:0.00}",(lastestDownloadPercent < 100.0f ? lastestDownloadPercent : 100.0f))  + " %", downloadingStyle, Color.black);
            }
        }
        else
        {
            // After loading, the tank animation stops at 100%; below that only the package count
            // is still drawn.
            if (lastestDownloadPercent >= 100.0f)//finish load assets , remove down load UI
            {
                AnimatedImagesManager.StopPlaying();
            }
            else
            {
                DrawTextNumberOfPacketDownload();
            }
        }
    }

    void DrawTextNumberOfPacketDownload()
    {
        // The count is shown against a fixed total of 8.
        ShadowAndOutline.DrawOutline(downloadPackageTextRect, "Number package done:"+ TankTextureManager.NumberOfPacketDone+"/8", downloadPackageStyle, Color.black);
    }

    void DrawPopUpNotifyDownloadFirstTime()
    {
        if (GameManager.StaticSript.IsFirstTimeRunApp)
        {
            GUI.DrawTexture(notifyDownloadPopupRect, notifyDownloadPopupTex);
            GUI.BeginGroup(notifyDownloadPopupRect);
            GUI.Label(notifyDownloadTextRect, "Please wait while the game is downloading resource. This will only happen once \n Estimate: 55 seconds", notifyDownloadTextStyle);
            GUI.EndGroup();
        }
    }

    public static void OnFinishedLoading()//called when game finished load resources like prefabs
    {
        // Does nothing when no title-screen instance exists; otherwise runs the finish sequence
        // with a 2-second delay.
        if(staticScript != null)
            staticScript.StartCoroutine(staticScript.IEOnFinishedLoading(2f));
    }

    // hien thi nut start
    IEnumerator IEOnFinishedLoading(float delay)
    {
        // With delay 2 it waits 1 s, then polls every 0.5 s until 100%, sets isFinishedLoading so
        // Update blinks and OnGUI swaps its UI, then waits another 1 s before showing the prompt.
        yield return new WaitForSeconds(delay / 2f);//wait download request done

   		while(lastestDownloadPercent < 100.0f){
			yield return new WaitForSeconds (0.5f);
		}

		staticScript.isFinishedLoading = true;
        yield return new WaitForSeconds(delay / 2f);

        Debug.Log("Touch to start active");
        staticScript.touchToStart.SetActive(true);
    }


    void StartGame()//game start here
    {
        // Taps are ignored until the download reaches 100%.
        if (lastestDownloadPercent < 100.0f)
            return;
            
        // The first press stores FirstStartGame = 1 and clears purchase verification for this
        // device ID; later presses clear it again while the stored value is still 1.
        if(!PlayerPrefs.HasKey("FirstStartGame")){
            PlayerPrefs.SetInt("FirstStartGame", 1);
            PHPHandler.ClearVerifyPurchase(SystemInfo.deviceUniqueIdentifier);
        }else if(PlayerPrefs.GetInt("FirstStartGame") == 1){
            PHPHandler.ClearVerifyPurchase(SystemInfo.deviceUniqueIdentifier);
        }
        SoundManager.PlayClipEnum(SoundClipEnum.button_click, 0f, bgTransform);
        // If the map model isn't loaded, the tap only plays the click sound, and a later tap tries
        // again.
        if (TankTextureManager.isMapModelLoaded)
        {
            GameManager.LoadScene(1);
        }
    }

    void ClickedPhoneBackButton()
    {
        // Hooked to the back button in OnEnable; confirming the notification calls
        // ClickedQuitButton, which quits.
        GameManager.ShowNotification("Do you want to quit racing tank", ClickedQuitButton, true);


    }
    void ClickedQuitButton()
    {
        
        Application.Quit();
    }
}
