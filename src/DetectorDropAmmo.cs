/*
 * Counts the player's dodges of a dropped hazard. The player car is recorded when it enters this
 * trigger while headed toward dropTransform. Leaving the trigger afterwards counts one dodge,
 * saves the profile, checks the evade achievements and notifies GameModel. Nothing is tracked
 * during the tutorial.
 */
using UnityEngine;
using System.Collections.Generic;

public class DetectorDropAmmo : MonoBehaviour {
    public Transform dropTransform;
    public Car shooterCar;
    private List<Car> warningAreaList = new List<Car>();
    /// <summary>
    /// Once set, no further dodges count for this instance. OnDisable clears the list but not this
    /// flag.
    /// </summary>
    private bool wasDodgeSuccess;

    void Start () {
    }

    void OnTriggerEnter(Collider other)
    {
        // Colliders may sit on child objects, so the Car is looked up on the root transform.
        Car otherCar = other.transform.root.GetComponent<Car>();
        //Player
        if (!InGameTutorialManager.IsTutorial())
        {
			if (dropTransform != null && GameModel.PlayerCar == otherCar && CheckWarningDirectionCarAndDrop (otherCar) && otherCar != shooterCar && !warningAreaList.Contains (otherCar)) {
                warningAreaList.Add(otherCar);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        Car otherCar = other.transform.root.GetComponent<Car>();
        //Player
        if (!InGameTutorialManager.IsTutorial())
        {
            if (GameModel.PlayerCar == otherCar && warningAreaList.Contains(otherCar) && !wasDodgeSuccess && otherCar != shooterCar)
            {
                wasDodgeSuccess = true;
                GameManager.DodgeDropTime++;
                CheckAchievementDropEvade();
                PlayerData.SaveProfile(GameManager.ProfileID);
                GameModel.OnPlayerDodgeDrop();
            }
        }
    }

    void OnDisable()
    {
        warningAreaList.Clear();
    }

    /// <summary>
    /// Each threshold is checked separately, so at 10 dodges both the 1 and the 10 entries are
    /// tried if they are not already done.
    /// </summary>
    private void CheckAchievementDropEvade()
    {
        if (GameManager.DodgeDropTime >= 1 && !AchievementHandler.HasAchievementDone(AchievementIDEnum.DROP_EVADE, 1, 0))
        {
            AchievementHandler.AddAchivement(AchievementIDEnum.DROP_EVADE, 1);
        }
        if (GameManager.DodgeDropTime >= 10 && !AchievementHandler.HasAchievementDone(AchievementIDEnum.DROP_EVADE, 10, 0))
        {
            AchievementHandler.AddAchivement(AchievementIDEnum.DROP_EVADE, 10);
        }
        if (GameManager.DodgeDropTime >= 100 && !AchievementHandler.HasAchievementDone(AchievementIDEnum.DROP_EVADE, 100, 0))
        {
            AchievementHandler.AddAchivement(AchievementIDEnum.DROP_EVADE, 100);
        }
    }

    public Vector3 DirectionToTarget(Vector3 carPos) {
        Vector3 dir = dropTransform.position - carPos;
        float distApart = dir.magnitude;
        Vector3 direction = dir / distApart;
        return direction;
    }

    /// <summary>
    /// True when the angle between the car's forward vector and the direction to the drop is under
    /// 45 degrees, which is a 90-degree cone ahead. False when there is no drop.
    /// </summary>
    public bool CheckWarningDirectionCarAndDrop(Car _carWarningDetector) {
        if (dropTransform != null)
        if (Vector3.Angle(_carWarningDetector.carTransform.forward, DirectionToTarget(_carWarningDetector.carTransform.position)) < 45)
        {
            return true;
        }
        return false;
    }
}
