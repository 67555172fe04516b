/*
 * Base for per-mission trackers. Each game event has an empty virtual hook, and a subclass
 * overrides only the events its mission counts, adding to its owning DailyMission through
 * parent.IncreaseScore. Events without an override are ignored.
 */
using UnityEngine;

public class SpecificDailyMission
{
    /// <summary>
    /// Owning mission. It must be set before any hook fires.
    /// </summary>
    public DailyMission parent;

    public virtual void Init()
    {

    }

    public virtual void OnKillStreak()
    {

    }

    #region On combat case
    public virtual void OnEnemyKill()
    {

    }

    public virtual void OnEnemyKill(int victimNumber, int victimUpgrade)
    {

    }

    public virtual void OnDodge()
    {

    }

    public virtual void OnDodgeDrop()
    {

    }

    public virtual void OnDodgeStreak()
    {

    }

    public virtual void OnMeterTravelled(float amount)
    {

    }

    public virtual void OnGoldCollected(int amount)
    {

    }

    public virtual void OnScrewCollected(int amount)
    {

    }

    public virtual void OnNitroUsed()
    {

    }
    #endregion

    #region On finishing game
    public virtual void OnReachedGoalLine(Car car)
    {

    }

    public virtual void OnFinish(Car car, int rank, bool winByKill, float matchTime, int mapIndex)
    {

    }

    public virtual void OnFinishDeathmatch(int playerRank)
    {

    }

    public virtual void OnGrandPrixPerfectWin()
    {

    }

    public virtual void OnPeacefulWin()
    {

    }

    public virtual void OnDestroyAll()
    {

    }
    #endregion

    #region On kill enemy with some case
    public virtual void OnKillUsingSkillForm(SkillForm skillForm)
    {

    }
    #endregion
}
