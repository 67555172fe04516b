/*
 * Keeps the current daily missions and refreshes them once 24 hours of local clock time have
 * passed. Start restores the time of the last refresh from encrypted prefs, waits until
 * GameManager.DailyMissionDB has entries, then reloads the saved missions by ID or picks new ones.
 * Only after that does Update run its check. A refresh logs each old mission as a success or a
 * fail and clears its progress. It then picks one easy, one mid and one very difficult mission
 * from distinct database entries and saves the list. Static members reach the instance last set in
 * Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;

public class DailyMissionsManager : MonoBehaviour
{
    private static DailyMissionsManager staticScript;
    /// <summary>
    /// Time of the last refresh. It stays at DateTime's default when nothing is stored, which makes
    /// the first 24-hour check in Update pass at once.
    /// </summary>
    private DateTime updateDailyMissionTime;
    private List<DailyMission> runningMissions=new List<DailyMission>();
    /// <summary>
    /// Keeps Update idle until Start has loaded the missions.
    /// </summary>
    private bool hasInited;

    public static List<DailyMission> RunningMissions
    {
        get { return staticScript.runningMissions; }
    }

    private void Awake()
    {
        staticScript = this;
    }

    //Set the time of the update of the Daily Mission
    private IEnumerator Start()
    {
        // The stored string must match "yyyy-MM-dd HH:mm", the format GetNewDailyMission writes,
        // or ParseExact throws.
        string lastUpdateDailyMissionTimeString = EncryptedPlayerPrefs.GetString("updateDailyMissionTime");
        if (!string.IsNullOrEmpty(lastUpdateDailyMissionTimeString))
        {
            var provider = CultureInfo.InvariantCulture;
            updateDailyMissionTime = DateTime.ParseExact(lastUpdateDailyMissionTimeString, "yyyy-MM-dd HH:mm", provider);
        }

        // Polls once per frame until the database has been filled elsewhere.
        while (GameManager.DailyMissionDB.Count == 0)
        {
            yield return new WaitForEndOfFrame();
        }

        LoadRunningMission();

        hasInited = true;
    }

    public static void ShowMissionUI()
    {
        DailyMissionPresentation.ShowMissionsUI(staticScript.runningMissions);
    }

    public static bool HasRunningMission()
    {
        return (staticScript.runningMissions.Count > 0);
    }

    //Load running missions list
    private void LoadRunningMission()
    {
        // Resolves each saved ID through GameManager.GetMissionByID and restores its progress,
        // skipping unknown IDs. New missions are chosen only when the saved ID list itself is
        // empty, not when its IDs fail to resolve.
        int[] runningMissionIDList = PlayerData.GetRunningMissionIDList();
        for (int i = 0; i < runningMissionIDList.Length; i++)
        {
            DailyMission mission = GameManager.GetMissionByID(runningMissionIDList[i]);
            if (null != mission)
            {
                mission.LoadProgress();
                runningMissions.Add(mission);
                Debug.LogWarning("Add new mission");
            }
            
        }

        if (runningMissionIDList.Length == 0)
        {
            GetNewDailyMission();
        }
    }

    void Update()
    {
        if (!hasInited)
            return;

        // After a refresh at 09:00, the next one fires on the first frame at or after 09:00 the
        // following day.
        DateTime now = DateTime.Now;
        if ((now - updateDailyMissionTime).TotalHours >= 24.0f)
        {
            updateDailyMissionTime = now;
            ClearOldMission();
            GetNewDailyMission();
        }
    }

    //Clear the old progress of the Daily Mission
    private void ClearOldMission()
    {
        // A mission counts as a success if its reward can be claimed or already has been.
        for (int i = 0; i < runningMissions.Count; i++)
        {
            if (runningMissions[i].CanClaimedReward() || runningMissions[i].HasClaimedReward)
            {
                Logs.LogDailyMissionSuccess(runningMissions[i].missionName);
            }
            else
            {
                Logs.LogDailyMissionFail(runningMissions[i].missionName);
            }
            runningMissions[i].ClearProgress();
        }

        runningMissions.Clear();
    }

    //Get new daily mission
    private void GetNewDailyMission()
    {
        // Saves the refresh time first. Three different indexes are picked by redrawing until an
        // unused one comes up, so the database needs at least three entries or a loop never ends.
        // The list order easy, normal, hard is the row order the presentation draws.
        Debug.LogWarning("GetNewDailyMission");
        EncryptedPlayerPrefs.SetString("updateDailyMissionTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
        updateDailyMissionTime = DateTime.Now;

        List<int> choosenIndex = new List<int>();

        int easyIndex = UnityEngine.Random.Range(0, GameManager.DailyMissionDB.Count);
        DailyMission easyMission =GameManager.DailyMissionDB[easyIndex];
        easyMission.SetDifficulty(0);
        easyMission.SaveProgress();
        choosenIndex.Add(easyIndex);

        int normalIndex = UnityEngine.Random.Range(0, GameManager.DailyMissionDB.Count);
        while (choosenIndex.Contains(normalIndex))
        {
            normalIndex = UnityEngine.Random.Range(0, GameManager.DailyMissionDB.Count);
        }
        DailyMission normalMission = GameManager.DailyMissionDB[normalIndex];
        // The int overload of Random.Range excludes its upper bound, so this picks a difficulty
        // from MEDIUM up to but not including VERY_DIFFICULT.
        normalMission.SetDifficulty((int)(Difficulty)UnityEngine.Random.Range((int)Difficulty.MEDIUM, (int)Difficulty.VERY_DIFFICULT));
        normalMission.SaveProgress();
        choosenIndex.Add(normalIndex);

        int hardIndex = UnityEngine.Random.Range(0, GameManager.DailyMissionDB.Count);
        while (choosenIndex.Contains(hardIndex))
        {
            hardIndex = UnityEngine.Random.Range(0, GameManager.DailyMissionDB.Count);
        }
        DailyMission hardlMission = GameManager.DailyMissionDB[hardIndex];
        hardlMission.SetDifficulty((int)Difficulty.VERY_DIFFICULT);
        hardlMission.SaveProgress();
        choosenIndex.Add(hardIndex);

        runningMissions.Add(easyMission);
        runningMissions.Add(normalMission);
        runningMissions.Add(hardlMission);
        Debug.LogWarning("Add 3 new missions");
        PlayerData.SetRunningMissionList(runningMissions);
    }
}
