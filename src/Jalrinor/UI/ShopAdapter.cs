/*
 * Lists the item entry of every buyable skill, with its icon, name, owned count and the price of
 * three. A buy purchases three through ShooterData, and its callback plays the money sound, adds
 * three to GameContext's support purchase counter and rebuilds the list.
 */
using Jalrinor.Cs;
using Jalrinor.Excel;
using UnityEngine;

namespace Jalrinor.UI {
    // The shop's package tab: the support skills, sold in packs of three.
    public class ShopAdapter : AbsListAdapter<ItemInfo> {
        public override void Reset() {
            // Skills and items share IDs: each buyable SkillInfo's ID is looked up as an ItemInfo.
            Items = ShooterData.Instance.SelectAll<SkillInfo>().FindAll( s => s.buyable ).ConvertAll( s => ShooterData.Instance.GetItemInfo( s.ID ) );
            base.Reset();
        }

        public override void ResetView( int index, GameObject view ) {
            ItemInfo item = GetItem( index );
            NGUIRes.SetIcon( GetViewComponent<UISprite>( view, "icon" ), item.icon );
            NGUIRes.SetText( GetViewComponent<UILabel>( view, "name" ), item.name );
            NGUIRes.SetText( GetViewComponent<UILabel>( view, "count" ), "X" + item.count );
            NGUIRes.SetIcon( GetViewComponent<UISprite>( view, "buy/price_icon" ), ShooterData.Instance.GetItemInfo( item.price ).icon );
            // Shows the price of a pack of three, matching the quantity passed to BuyItemInfo; a
            // price_count of 40 shows 120.
            NGUIRes.SetText( GetViewComponent<UILabel>( view, "buy/price" ), ( item.price_count * 3 ).ToString() );
            NGUIClick buy = GetViewComponent<NGUIClick>( view, "buy" );
            buy.ClearListener();
            buy.obj = item;
            buy.onClick += OnBuy;
        }

        private void OnBuy( GameObject go, object obj ) {
            ShooterData.Instance.BuyItemInfo( (ItemInfo)obj, 3, item => {
                SingletonScript<ShooterSoundManager>.Instance.PlayEffect( "fx_moneyout" );
                Singleton<GameContext>.Instance.st_support_purchased += 3;
                Reset();
            } );
        }
    }
}
