/*
 * Lists every Golds table row as a shop entry with icon, dollar price and gold count, and starts a
 * platform purchase when a row's button is clicked.
 */
using UnityEngine;
using Jalrinor.Excel;
using Jalrinor.UI;

public class GoldsAdapter : AbsListAdapter<Golds>
{
    public UILabel title;

    public override void Reset()
    {
        title.text = "Golds";
        // Items is assigned before base.Reset runs.
        Items = ShooterData.Instance.SelectAll<Golds>();
        base.Reset();
    }

    public override void ResetView(int index, GameObject view)
    {
        var info = GetItem(index);
        if (info != null)
        {
            UISprite icon = GetViewComponent<UISprite>(view, "shop_01_item01");
            NGUIRes.SetIcon(icon, info.icon);

            NGUIRes.SetIcon(GetViewComponent<UISprite>(view, "shop_01_money03"), "UI/All0.gold_01");
            // A price_dollars of 4.99 shows as "$ 4.99".
            GetViewComponent<UILabel>(view, "shop_01_nub11").text = "$ " + info.price_dollars;
            GetViewComponent<UILabel>(view, "shop_01_nub12").text = info.count.ToString();

            NGUIClick click = GetViewComponent<NGUIClick>(view, "shop_01_btn10");
            // Cleared first because views are reused; otherwise clicks would stack handlers.
            click.ClearListener();
            click.obj = index;
            click.onClick += OnClick;
        }
    }

    private void OnClick(GameObject go, object obj)
    {
        int index = (int)obj;
        // The row index is offset by 6, so row 0 calls Purchase(6) and row 2 calls Purchase(8).
        Platform.Purchase(index + 6);
    }
}
