/*
 * Shows a badge with the count of the "free_roll" item and hides it at zero.
 */
using UnityEngine;
using Jalrinor.Excel;
using Jalrinor.Events;

public class LotteryCount : MonoBehaviour
{
    public UISprite us;
    public UILabel text;

    void Awake()
    {
        // Draws the current count once before listening, so the badge is right before any event
        // arrives.
        OnItemUpdate(ShooterData.Instance.GetItemInfo("free_roll"));
        EventManager.Instance.Register<ItemInfo>(OnItemUpdate);
    }

    void OnDestroy()
    {
        EventManager.Instance.Unregister<ItemInfo>(OnItemUpdate);
    }

    private void OnItemUpdate(ItemInfo itemInfo)
    {
        // Every ItemInfo event reaches here; only "free_roll" ones change the badge, and a null
        // info is ignored.
        if (itemInfo != null && "free_roll".Equals(itemInfo.ID))
        {
            if (itemInfo.count > 0)
            {
                us.enabled = true;
                text.enabled = true;
                text.text = itemInfo.count.ToString();
            }
            else
            {
                us.enabled = false;
                text.enabled = false;
            }
        }
    }
}
