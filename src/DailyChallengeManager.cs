/*
 * Keeps a daily set of challenges, saved in PlayerPrefs as a date and a comma-separated id list.
 * GetTodayChallenges is the entry point: it reuses the cached list while the saved date equals
 * today, otherwise draws a fresh set with RandomChallenges and saves its ids, or reloads the saved
 * ids through GetChallenges when less than a day has passed. IsAvailable and AvailableCount both
 * refresh the list first and look for challenges that are done but not yet rewarded.
 */
using Jalrinor.Achievements;
using Jalrinor.Cs;
using Jalrinor.Excel;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DailyChallengeManager : Singleton<DailyChallengeManager>
{
    public const string KEY_CHALLENGE_DATE = "KEY_CHALLENGE_DATE";
    public const string KEY_CHALLENGE_IDS = "KEY_CHALLENGE_IDS";
    /// <summary>
    /// Number of challenges drawn per day, at most one per group.
    /// </summary>
    public const int CHALLENGE_COUNT = 6;

    private List<DailyChallengeInfo> todayChallenges;

    #region public methods

    public bool IsAvailable()
    {
        this.GetTodayChallenges();
        for (int i = 0; i < this.todayChallenges.Count; i++)
        {
            DailyChallengeInfo info = this.todayChallenges[i];
            if (!info.is_rewarded && info.isDone)
            {
                return true;
            }
        }
        return false;
    }

    public int AvailableCount()
    {
        int count = 0;
        this.GetTodayChallenges();
        for (int i = 0; i < this.todayChallenges.Count; i++)
        {
            DailyChallengeInfo info = this.todayChallenges[i];
            if (!info.is_rewarded && info.isDone)
            {
                count++;
            }
        }
        return count;
    }

    public List<DailyChallengeInfo> GetTodayChallenges()
    {
        // The list is built again once the saved date is no longer today.
        if (this.todayChallenges == null || !AbsDailyBonusEvent.GetToday().ToString().Equals(PlayerPrefs.GetString(KEY_CHALLENGE_DATE)))
        {
            var today = AbsDailyBonusEvent.GetToday();
            // With no saved date the default is yesterday, so a first run sees a one-day gap and
            // draws a new set.
            var chellengeDate = DateTime.Parse(PlayerPrefs.GetString(KEY_CHALLENGE_DATE, AbsDailyBonusEvent.GetYestoday().ToString()));
            // A gap of 0.99 days or more, or an empty id list, forces a new draw.
            if ((today - chellengeDate).TotalDays >= 0.99f || string.IsNullOrEmpty(PlayerPrefs.GetString(KEY_CHALLENGE_IDS, string.Empty)))
            {
                PlayerPrefs.SetString(KEY_CHALLENGE_DATE, today.ToString());
                this.todayChallenges = RandomChallenges();
                this.SetChallenges(this.todayChallenges);
            }
            else
            {
                this.todayChallenges = this.GetChallenges();
            }
        }
        return this.todayChallenges;
    }

    public List<DailyChallengeInfo> GetChallenges()
    {
        var challenges = ShooterData.Instance.SelectAll<DailyChallengeInfo>();
        var rs = new List<DailyChallengeInfo>();
        var ids = PlayerPrefs.GetString(KEY_CHALLENGE_IDS).Split(',');
        for (int i = 0; i < ids.Length; i++)
        {
            // For each saved id the first challenge with that id is kept, and Register runs on it
            // inside the filter; ToList makes the filter run before i moves on.
            rs.Add(challenges.Where(info => 
            {
                if (ids[i] == info.id)
                {
                    info.Register();
                    return true;
                }
                else
                {
                    return false;
                }
            }).ToList()[0]);
        }
        return rs;
    }

    public void SetChallenges(List<DailyChallengeInfo> challenges)
    {
        // Joins the ids with commas and no trailing separator, e.g. ids a, b, c give "a,b,c".
        string rs = string.Empty;
        for (int i = 0; i < challenges.Count; i++)
        {
            if (i == 0)
                rs += challenges[i].id;
            else
                rs = rs
                    + "," + challenges[i].id;
        }
        PlayerPrefs.SetString(KEY_CHALLENGE_IDS, rs);
    }

    public List<DailyChallengeInfo> RandomChallenges()
    {
        int selectCount = 0;
        var groupSet = new HashSet<int>();
        var challenges = ShooterData.Instance.SelectAll<DailyChallengeInfo>();
        var ret = new List<DailyChallengeInfo>();
        // Passes over the full list repeat until six challenges have been picked.
        while (selectCount < CHALLENGE_COUNT)
        {
            for (int i = 0; i < challenges.Count; i++)
            {
                // Selection sampling: the chance is picks still needed over candidates left, e.g.
                // 6 needed among 20 gives the first item 6/20 = 0.3; once six are picked the
                // chance is zero, so a pass never overshoots.
                if (UnityEngine.Random.value < (CHALLENGE_COUNT - selectCount) * 1f / (challenges.Count - i))
                {
                    DailyChallengeInfo info = challenges[i];
                    // A group already represented is skipped, which also keeps a challenge from
                    // being picked twice across passes.
                    if (!groupSet.Contains(info.group_id))
                    {
                        groupSet.Add(info.group_id);
                        selectCount++;
                        info.Reset();
                        ret.Add(info);
                    }
                }
            }
        }

        // The result is ordered by ascending group id.
        Comparison<DailyChallengeInfo> c = (d1, d2) =>
        {
            return d1.group_id - d2.group_id;
        };
        ret.Sort(c);

        return ret;
    }

    #endregion public methods
}
