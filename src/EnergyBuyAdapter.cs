/*
 * Runs an energy shop panel with two buttons: one buys a full energy refill, the other an extra
 * slot that can be bought once. Start loads both items and the items named by their price fields,
 * draws the panel and wires the buttons. Purchases go through ShooterData.BuyItemInfo, whose
 * callbacks refill energy or double the energy limit and then redraw the affected displays.
 */
using UnityEngine;
using Jalrinor.Excel;
using Jalrinor.Cs;
using Jalrinor.UI;

public class EnergyBuyAdapter : MonoBehaviour
{
    public NGUIClick fullEnergyBtn;
    public NGUIClick extraSlotBtn;

    public ItemInfo fullEnergy;
    public ItemInfo fullEnergyPrice;
    public ItemInfo extraSlot;
    public ItemInfo extraSlotPrice;
    public UISprite fullEnergyIcon;
    public UILabel fullEnergyLabel;
    public UISprite extraSlotIcon;
    public UILabel extraSlotLabel;

    private void Start()
    {
        fullEnergy = ShooterData.Instance.GetEnergyInfo();
        // price holds the ID of the item paid with, so that item supplies the icon drawn beside
        // the cost.
        fullEnergyPrice = ShooterData.Instance.GetItemInfo(fullEnergy.price);

        extraSlot = ShooterData.Instance.GetExtraSlot();
        extraSlotPrice = ShooterData.Instance.GetItemInfo(extraSlot.price);

        UpdateInfo();
        fullEnergyBtn.onClick += OnFullEnergy;
        extraSlotBtn.onClick += OnExtraSlot;
    }

    private void UpdateInfo()
    {
        // An extra-slot count of 1 or more greys out the button, its icon and its label; below 1
        // they are white.
        if (extraSlot.count >= 1)
        {
            extraSlotBtn.GetComponent<UISprite>().color = Color.gray;
            extraSlotIcon.color = Color.gray;
            extraSlotLabel.color = Color.gray;
        }
        else
        {
            extraSlotBtn.GetComponent<UISprite>().color = Color.white;
            extraSlotIcon.color = Color.white;
            extraSlotLabel.color = Color.white;
        }
        NGUIRes.SetIcon(fullEnergyIcon, fullEnergyPrice.icon);
        // The cost shown is the energy item's own price_count, not a field of the price item.
        NGUIRes.SetText(fullEnergyLabel, fullEnergy.price_count.ToString());
    }

    private void OnFullEnergy(GameObject go, object obj)
    {
        ShooterData.Instance.BuyItemInfo(fullEnergy, 1, itemInfo =>
            {
                SingletonScript<EnergyManager>.Instance.FillEnergy();
                var root = GameObjectPool.Instance.Find("_UI");
                // Every EnergyAdapter under the "_UI" root is redrawn so all energy displays show
                // the refill.
                EnergyAdapter[] adapter = root.GetComponentsInChildren<EnergyAdapter>();
                for (int i = 0; i < adapter.Length; i++)
                {
                    adapter[i].Reset();
                }
                SingletonScript<ShooterUIManager>.Instance.Last();
                Singleton<FlurryLogger>.Instance.Energy_Purchased(
                    Singleton<GameContext>.Instance.st_install_day, 
                    Singleton<GameContext>.Instance.st_mission_max);
            });
    }

    private void OnExtraSlot(GameObject go, object obj)
    {
        // The same count test as UpdateInfo, so a greyed button does nothing.
        if (extraSlot.count < 1)
        {
            ShooterData.Instance.BuyItemInfo(extraSlot, 1, itemInfo =>
            {
                // Doubles the cached energy limit, e.g. 50 becomes 100; Update stores it and Post
                // sends it to ItemInfo listeners such as EnergyAdapter and LotteryCount, which
                // each filter by ID.
                fullEnergy.count_limit *= 2;
                ShooterData.Instance.Update(fullEnergy);
                Jalrinor.Events.EventManager.Instance.Post(fullEnergy);
                UpdateInfo();
            });
        }
    }
}
