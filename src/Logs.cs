/*
 * Records game events to GoogleAnalytics and FlurryAndroid. It also keeps per-event counters in
 * EncryptedPlayerPrefs under not_commited_ keys, to be uploaded through PHPHandler. Most Log
 * methods add to a counter and, when GameManager reports a connection, call CommitAllLogs, which
 * reads every known counter, removes the ones it sends and posts them as one string. The static
 * methods reach CommitAllLogs through the instance stored in Awake, so that component must be
 * awake before they are called.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Logs : MonoBehaviour
{
    private static Logs staticScript = null;

    void Awake()
    {
        staticScript = this;
    }

    /// <summary>
    /// Counters only grow here; GetString deletes a key once it is sent, so each upload carries
    /// only the events since the previous one.
    /// </summary>
    private static void UpdateLog(string keyName)
    {
        int value = EncryptedPlayerPrefs.GetInt(keyName);
        EncryptedPlayerPrefs.SetInt(keyName, value + 1);
    }
    #region Logging
    /// <summary>
    /// Logs the start map.
    /// </summary>
    /// <param name="levelIndex">Level index.</param>
    /// <param name="isMultiplay">Whether the map is played in multiplay.</param>
    public static void LogStartMap(int levelIndex, bool isMultiplay)
    {
        //ga
        if (!isMultiplay)
        {
            GameManager.GoogleAnalytics.LogScreen("single_" + Common.mapNames[levelIndex]);
        }
        else
        {
            GameManager.GoogleAnalytics.LogEvent("multiplay", "multi_play_map_start", Common.mapNames[levelIndex], 1);
            GameManager.GoogleAnalytics.LogScreen("multi_" + Common.mapNames[levelIndex]);
        }

        //flurry
        if (!isMultiplay)
        {
            FlurryAndroid.logEvent("play_map_" + Common.mapNames[levelIndex]);
        }
        else
        {
            FlurryAndroid.logEvent("multi_play_map_start", false);
            FlurryAndroid.logEvent("multi_play_map_" + Common.mapNames[levelIndex]);
        }

        //phpanalyze
        if (!isMultiplay)
        {
            // Single and multiplay starts use separate counters, both named from
            // Common.mapNames[levelIndex], so levelIndex must be inside that array.
            string keyName = "not_commited_play_map_" + Common.mapNames[levelIndex];
            UpdateLog(keyName);

            if (GameManager.CheckInternetConnection())
            {
                staticScript.CommitAllLogs();
            }
        }
        else
        {
            string keyName = "not_commited_multi_play_map_" + Common.mapNames[levelIndex];
            UpdateLog(keyName);

            if (GameManager.CheckInternetConnection())
            {
                staticScript.CommitAllLogs();
            }
        }
    }

    /// <summary>
    /// Sent to the two analytics services only; no counter is kept.
    /// </summary>
    public static void LogWinByTank(string tankName)
    {
        //ga
        GameManager.GoogleAnalytics.LogEvent("multiplay", "win_multiplay", tankName, 1);

        //flurry
        FlurryAndroid.logEvent("win_multiplay_" + tankName);
    }

    /// <summary>
    /// Only a single-player finish is counted for upload; a multiplay finish goes to the analytics
    /// services alone.
    /// </summary>
    public static void LogFinishMap(int levelIndex, bool isMultiplay)
    {
        //ga
        if (!isMultiplay)
        {
            GameManager.GoogleAnalytics.LogEvent("singleplay", "finish_map", Common.mapNames[levelIndex], 1);
        }
        else
        {
            GameManager.GoogleAnalytics.LogEvent("multiplay", "finish_map", Common.mapNames[levelIndex], 1);
        }

        //flurry
        if (!isMultiplay)
        {
            FlurryAndroid.logEvent("finish_map_" + Common.mapNames[levelIndex]);
        }
        else
        {
            FlurryAndroid.logEvent("multi_finish_map_" + Common.mapNames[levelIndex]);
        }

        //phpanalyze
        if (!isMultiplay)
        {
            string keyName = "not_commited_finish_map_" + Common.mapNames[levelIndex];
            UpdateLog(keyName);

            if (GameManager.CheckInternetConnection())
            {
                staticScript.CommitAllLogs();
            }
        }
    }

    public static void LogSceneEntered(int sceneIndex)
    {
        //ga
        GameManager.GoogleAnalytics.LogScreen(Common.GetSceneName(sceneIndex));

        //flurry
        FlurryAndroid.logEvent("enter_scene_" + Common.GetSceneName(sceneIndex));

        string sceneName = Common.GetSceneName(sceneIndex);

        // In multiplay, scene index 3 is counted separately as <name>_multiplay, which
        // CommitAllLogs reads after its scene loop. The analytics calls above still use the plain
        // name.
        if (sceneIndex == 3 && GameManager.IsMultiplay)
        {
            sceneName += "_multiplay";
        }

        //phpanalyze
        string keyName = "not_commited_enter_scene_" + sceneName;
        UpdateLog(keyName);

        if (GameManager.CheckInternetConnection())
        {
            staticScript.CommitAllLogs();
        }
    }

    public static void LogSceneLeft(int sceneIndex)
    {
        //flurry
        FlurryAndroid.logEvent("left_scene_" + Common.GetSceneName(sceneIndex));

        //phpanalyze
        string keyName = "not_commited_left_scene_" + Common.GetSceneName(sceneIndex);
        UpdateLog(keyName);  
        
        if (GameManager.CheckInternetConnection())
        {
            staticScript.CommitAllLogs();
        }
    }

    /// <summary>
    /// time nearest 10
    /// </summary>
    /// <param name="sceneIndex"></param>
    /// <param name="time"></param>
    public static void LogTimeQuitMultiplay(int sceneIndex, float time)
    {
        // Rounds to whole seconds, then integer division drops the remainder: 57.6 s rounds to 58,
        // 58 / 10 is 5, and times 10 gives 50.
        int nearestTenSeconds = Mathf.RoundToInt(time) / 10 * 10;

        //ga
        GameManager.GoogleAnalytics.LogEvent("multiplay", "quit", Common.GetSceneName(sceneIndex), nearestTenSeconds);

        //flurry
        FlurryAndroid.logEvent("quit_multiplay_after_" + nearestTenSeconds + "_in_map_" + Common.GetSceneName(sceneIndex));
    }

    public static void LogStartGrandPrix()
    {
        //ga
        GameManager.GoogleAnalytics.LogEvent("singleplay", "start_grand_prix", "start_grand_prix", 1);

        //flurry
        FlurryAndroid.logEvent("start_grand_prix");

        //phpanalyze
        string keyName = "not_commited_start_grand_prix";
        UpdateLog(keyName);

        if (GameManager.CheckInternetConnection())
        {
            staticScript.CommitAllLogs();
        }
    }

    /// <summary>
    /// Stores the counter without starting an upload; it goes out with the next commit made by
    /// another Log method.
    /// </summary>
    public static void LogFinishGrandPrix()
    {
        //flurry
        FlurryAndroid.logEvent("finish_grand_prix");

        //phpanalyze
        string keyName = "not_commited_finish_grand_prix";
        UpdateLog(keyName);
    }

    public static void LogGrandPrixProgress(int mapFinished)
    {
        //ga
        GameManager.GoogleAnalytics.LogEvent("singleplay", "finish_grand_prix_map_", "finish_grand_prix_map_", mapFinished);

        //flurry
        FlurryAndroid.logEvent("finish_grand_prix_map_" + mapFinished);

        //phpanalyze
        string keyName = "not_commited_finish_grand_prix_map_" + mapFinished;
        // CommitAllLogs reads this counter only when mapFinished is 1 to 3.
        UpdateLog(keyName);

        if (GameManager.CheckInternetConnection())
        {
            staticScript.CommitAllLogs();
        }
    }

    public static void LogDownloadStart()
    {
        // Treats the download as not essential.
        LogDownloadStart(false);
    }

    public static void LogDownloadStart(bool isEssensial)
    {
        //flurry
        string flurryString = "download_start";
        // Only the FlurryAndroid event tells an essential download apart; the stored flag is the
        // same.
        if (isEssensial) flurryString += "_essensial";
        FlurryAndroid.logEvent(flurryString);

        //phpanalyze
        string committedKey = "commited_download_start";

        // The download start is a one-time flag, not a counter. After GetDownloadStartString has
        // sent it and set commited_download_start, later calls store nothing.
        if (EncryptedPlayerPrefs.GetInt(committedKey) == 0)
        {
            EncryptedPlayerPrefs.SetInt("not_commited_download_start", 1);
        }

        if (GameManager.CheckInternetConnection())
        {
            staticScript.CommitAllLogs();
        }
    }

    public static void LogDownloadFinish()
    {
        //flurry
        FlurryAndroid.logEvent("download_finish");

        //phpanalyze
        string committedKey = "commited_download_finish";

        // The same one-time flag as the download start, guarded by commited_download_finish.
        if (EncryptedPlayerPrefs.GetInt(committedKey) == 0)
        {
            EncryptedPlayerPrefs.SetInt("not_commited_download_finish", 1);
        }

        if (GameManager.CheckInternetConnection())
        {
            staticScript.CommitAllLogs();
        }
    }

    public static void LogLoginFacebookForMultiplay()
    {
        //flurry
        FlurryAndroid.logEvent("login_facebook_for_multiplay");

        //phpanalyze
        string keyName = "not_commited_login_facebook_for_multiplay";
        UpdateLog(keyName);


        if (GameManager.CheckInternetConnection())
        {
            staticScript.CommitAllLogs();
        }
    }

    public static void LogDailyMissionSuccess(string missionName)
    {
        // Sent to FlurryAndroid only, with the mission name as the missionName parameter.
        Dictionary<string, string> dictParam  = new Dictionary<string, string>();
        dictParam.Add("missionName" ,missionName);
        Log("daily_mission_success", dictParam);
    }

    public static void LogDailyMissionFail(string missionName)
    {
        Dictionary<string, string> dictParam = new Dictionary<string, string>();
        dictParam.Add("missionName", missionName);
        Log("daily_mission_fail", dictParam);
    }

    public static void LogTotalProgress(int percent)
    {
        // The percent becomes part of the event name, e.g. 40 gives total_progress_40.
        Log("total_progress_" + percent);
    }

    /// <summary>
    /// Logs the key.
    /// </summary>
    /// <param name="key">Key.</param>
    private static void Log(string key)
    {
        FlurryAndroid.logEvent(key);
    }

    /// <summary>
    /// Log the specified key with string params.
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="parameters">Parameters.</param>
    private static void Log(string key, Dictionary<string, string> parameters)
    {
        FlurryAndroid.logEvent(key, parameters);
    }

    /// <summary>
    /// Builds one string from every pending counter, each written as name:count followed by ,,, as
    /// the separator. E.g. two starts of a map and one entry into a scene give
    /// play_map_&lt;map&gt;:2,,,enter_scene_&lt;scene&gt;:1,,,. Reading a counter removes it, so
    /// the events are cleared from storage before PHPHandler.CommitAllLogs is called. An empty
    /// string is still passed when nothing is pending.
    /// </summary>
    private void CommitAllLogs()
    {
        string log = string.Empty;


        //download
        string filestart = GetDownloadStartString();
        if (!string.IsNullOrEmpty(filestart))
        {
            log += filestart + ",,,";
        }
        string filefinish = GetDownloadFinishString();
        if (!string.IsNullOrEmpty(filefinish))
        {
            log += filefinish + ",,,";
        }

        // Map counters are read only for map indexes 0 to 5.
        for (int i = 0; i < 6; i++)
        {
            //play map
            string play = GetString("play_map_"+Common.mapNames[i]);
            if (!string.IsNullOrEmpty(play))
            {
                log += play + ",,,";
            }

            //multi play map
            string multiPlay = GetString("multi_play_map_"+Common.mapNames[i]);
            if (!string.IsNullOrEmpty(multiPlay))
            {
                log += multiPlay + ",,,";
            }

            //finish map
            string finish = GetString("finish_map_"+Common.mapNames[i]);
            if (!string.IsNullOrEmpty(finish))
            {
                log += finish + ",,,";
            }
        }

        for (int i = 0; i < 15; i++)
        {
            string sceneName = Common.GetSceneName(i);
            // Skips indexes that Common.GetSceneName reports as WrongMapName.
            if (sceneName != "WrongMapName")
            {
                //enter scene
                string enter = GetString("enter_scene_" + sceneName);
                if (!string.IsNullOrEmpty(enter))
                {
                    log += enter + ",,,";
                }

                //left scene
                string left = GetString("left_scene_" + sceneName);
                if (!string.IsNullOrEmpty(left))
                {
                    log += left + ",,,";
                }
            }
        }

        // The multiplay variant of scene 3 has its own key, so it is read outside the scene loop.
        string enterShowRoom = GetString("enter_scene_" + Common.GetSceneName(3) + "_multiplay");
        if (!string.IsNullOrEmpty(enterShowRoom))
        {
            log += enterShowRoom + ",,,";
        }

        //start grand prix
        string start = GetString("start_grand_prix");
        if (!string.IsNullOrEmpty(start))
        {
            log += start + ",,,";
        }

        //finish grand prix
        string finishgp = GetString("finish_grand_prix");
        if (!string.IsNullOrEmpty(finishgp))
        {
            log += finishgp + ",,,";
        }

        //grand prix progress
        for (int i = 1; i < 4; i++)
        {
            string gpprogress = GetString("finish_grand_prix_map_" + i);
            if (!string.IsNullOrEmpty(gpprogress))
            {
                log += gpprogress + ",,,";
            }
        }

        //login multi session unlock
        string loginSessionUnlock = GetString("login_facebook_for_multiplay");
        if (!string.IsNullOrEmpty(loginSessionUnlock))
        {
            log += loginSessionUnlock + ",,,";
        }

        //commit
        PHPHandler.CommitAllLogs(log);
    }

    /// <summary>
    /// For a positive count, deletes the key and returns the name without its prefix plus :count. A
    /// count of 0 or less gives an empty string and leaves the key in place.
    /// </summary>
    private string GetString(string keyName)
    {
        keyName = "not_commited_" + keyName;
        int value = EncryptedPlayerPrefs.GetInt(keyName);

        if (value > 0)
        {
            EncryptedPlayerPrefs.DeleteKey(keyName);

            return keyName.Replace("not_commited_", string.Empty) + ":" + value;
        }

        return string.Empty;
    }

    /// <summary>
    /// Unlike GetString, it zeroes the key and sets commited_download_finish, which stops
    /// LogDownloadFinish from storing the event again. The value sent is always 1.
    /// </summary>
    private string GetDownloadFinishString()
    {
        string keyName = "not_commited_download_finish";

        int value = EncryptedPlayerPrefs.GetInt(keyName);
        if (value > 0)
        {
            EncryptedPlayerPrefs.SetInt(keyName, 0);
            EncryptedPlayerPrefs.SetInt("commited_download_finish", 1);
            return "download_finish:1";
        }

        return string.Empty;
    }

    /// <summary>
    /// Works like GetDownloadFinishString, using commited_download_start to block later
    /// download-start flags.
    /// </summary>
    private string GetDownloadStartString()
    {
        string keyName = "not_commited_download_start";

        int value = EncryptedPlayerPrefs.GetInt(keyName);
        if (value > 0)
        {
            EncryptedPlayerPrefs.SetInt(keyName, 0);
            EncryptedPlayerPrefs.SetInt("commited_download_start", 1);
            return "download_start:1";
        }

        return string.Empty;
    }

    public static void LogEnterShowRoomSingle()
    {
        // Each of these event methods sends one FlurryAndroid event with a fixed name and keeps no
        // counter.
        FlurryAndroid.logEvent("enter_show_room_single");
    }

    public static void LogEnterShowRoomMultil()
    {
        FlurryAndroid.logEvent("enter_show_room_multil");
    }

    public static void LogEnterChooseMapSingle()
    {
        FlurryAndroid.logEvent("enter_choose_map_single");
    }

    public static void LogEnterChooseMapMultil()
    {
        FlurryAndroid.logEvent("enter_choose_map_multil");
    }

    public static void LogShowRoomDisconnect()
    {
        FlurryAndroid.logEvent("show_room_disconnect");
    }

    public static void LogShowRoomNextMultil()
    {
        FlurryAndroid.logEvent("show_room_click_next_multil");
    }
    public static void LogShowRoomNextSingle()
    {
        FlurryAndroid.logEvent("show_room_click_next_single");
    }

    public static void LogStartRacing()
    {
        FlurryAndroid.logEvent("start_racing");
    }

    #endregion
}
