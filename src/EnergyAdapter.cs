/*
 * Shows the energy count as "count/limit" and, while the ENERGY background timer exists and energy
 * is below its limit, a countdown to that timer's time. Reset picks which labels show and caches
 * the timer; Update redraws the countdown each frame from the cached timer. Item and timer events
 * call Reset again.
 */
using System;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;

public class EnergyAdapter : MonoBehaviour
{
    public UILabel count;
    public UILabel countWithTime;
    public UILabel time;
    private BgTimer.BgTimerItem item;
    private TimeSpan ts;

    void Start()
    {
        Reset();
        EventManager.Instance.Register<ItemInfo>(OnEnergy);
        EventManager.Instance.Register<BgTimer.BgTimerItem>(OnTimer);
    }

    void OnDestroy()
    {
        EventManager.Instance.Unregister<ItemInfo>(OnEnergy);
        EventManager.Instance.Unregister<BgTimer.BgTimerItem>(OnTimer);
    }

    private void OnEnergy(ItemInfo itemInfo)
    {
        // Only the item with ID "item03" triggers a redraw, after a 0.3 delay through Handler.
        if (itemInfo.ID.Equals("item03"))
        {
            SingletonScript<Handler>.Instance.HandleDelay(_ => {
                Reset();
            }, 0.3f);
        }
    }

    public void Reset()
    {
        ItemInfo itemInfo = ShooterData.Instance.GetEnergyInfo();
        item = SingletonScript<BgTimer>.Instance.GetItem("ENERGY");
        // Both count labels always get the same text; only their visibility differs, and the timed
        // layout is used only when a timer exists and count is under the limit.
        if (item != null && itemInfo.count < itemInfo.count_limit)
        {
            count.text = itemInfo.count + "/" + itemInfo.count_limit;
            countWithTime.text = count.text;
            count.enabled = false;
            countWithTime.enabled = true;
            time.enabled = true;
        }
        else
        {
            count.text = itemInfo.count + "/" + itemInfo.count_limit;
            countWithTime.text = count.text;
            count.enabled = true;
            countWithTime.enabled = false;
            time.enabled = false;
        }
    }

    void Update()
    {
        // Runs whenever a timer is cached, even while the time label is hidden.
        if (item != null)
        {
            ts = (item.time - DateTime.UtcNow);
            // Rebuilding from hours, minutes and seconds drops whole days and fractions, so
            // 1:02:03.456 remaining prints as 01:02:03.
            ts = new TimeSpan(ts.Hours, ts.Minutes, ts.Seconds);
            time.text = ts.ToString();
        }
    }

    /// <summary>
    /// Any background-timer event redraws, whichever timer it belongs to.
    /// </summary>
    private void OnTimer(BgTimer.BgTimerItem item)
    {
        Reset();
    }
}
