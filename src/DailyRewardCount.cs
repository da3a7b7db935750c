/*
 * Shows a badge with the number of claimable daily-reward days, hides it at zero, and refreshes it
 * on each DailyRewardInfo event.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using Jalrinor.UI;

public class DailyRewardCount : MonoBehaviour
{
    public UISprite us;
    public UILabel text;

    void Awake()
    {
        // && binds tighter than ||, so this reads !tutorials_all || (tutorials_upgrade &&
        // tutorials_mission).
        if (!Singleton<GameContext>.Instance.tutorials_all || Singleton<GameContext>.Instance.tutorials_upgrade && Singleton<GameContext>.Instance.tutorials_mission)
        {
            if ("STATE_MAIN".Equals(SingletonScript<ShooterUIManager>.Instance.currentStateName)
                && ShooterDailyBonus.Instance.IsAvailable())
            {
                Check();
            }
        }

        // Registered even when the first Check is skipped, so the badge still updates on later
        // events; OnDestroy removes it.
        EventManager.Instance.Register<DailyRewardInfo>(OnDailyReward);
    }

    void OnDestroy()
    {
        EventManager.Instance.Unregister<DailyRewardInfo>(OnDailyReward);
    }

    private void OnDailyReward(DailyRewardInfo dailyRewardInfo)
    {
        Check();
    }

    public void Check()
    {
        int available = ShooterDailyBonus.Instance.GetAvailableDayCount();
        // A count of 3 shows "3"; zero or below hides both the sprite and the label.
        if (available > 0)
        {
            us.enabled = true;
            text.enabled = true;
            text.text = available.ToString();
        }
        else
        {
            us.enabled = false;
            text.enabled = false;
        }
    }
}
