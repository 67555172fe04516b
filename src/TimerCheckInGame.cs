/*
 * Every 10 seconds, while the scene is neither in-game nor the main menu, asks PHPHandler to check
 * for a reward for this device and credits screws when one is returned.
 */
using UnityEngine;

public class TimerCheckInGame : MonoBehaviour
{
    private float timeCheckRewardCounter = 0;
    private float timeCheckReward = 10f;

	void Start () {
	}

	void Update () {
        if (!GameManager.IsIngameScene() && !GameManager.IsMainMenuScene())
        {
            timeCheckRewardCounter += Time.deltaTime;
            if (timeCheckRewardCounter >= timeCheckReward)
            {
                timeCheckRewardCounter = 0;
                PHPHandler.CheckReceiveReward(SystemInfo.deviceUniqueIdentifier);
            }
        }
	}

    /// <summary>
    /// Subscriptions are paired with OnDisable, so a disabled component gets no callbacks.
    /// </summary>
    void OnEnable()
    {
        PHPHandler.OnCheckReceiveRewardSuccess += OnCheckReceiveRewardSuccess;
    }

    void OnDisable()
    {
        PHPHandler.OnCheckReceiveRewardSuccess -= OnCheckReceiveRewardSuccess;
    }

    void OnCheckReceiveRewardSuccess(string result)
    {
        // Any result other than "0" is split on colons and its third field is parsed as the screw
        // count; "x:y:25" credits 25.
        if (result != "0")
        {
            string[] arr = result.Split(':');

            int reward = int.Parse(arr[2]);
            GameManager.Screws += reward;
            PlayerData.SaveProfile(GameManager.ProfileID);
            RewardRanking.ShowPopup(reward);
        }
    }
}
