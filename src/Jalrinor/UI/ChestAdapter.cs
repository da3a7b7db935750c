/*
 * Adds a price icon, a price and a buy button to PartFragAdapter's rows. A tap buys one of the
 * row's item through ShooterData, and the purchase callback plays the money sound and rebuilds the
 * list.
 */
using Jalrinor.Cs;
using Jalrinor.Excel;
using UnityEngine;

namespace Jalrinor.UI {
    // The shop's chest tab: the weapon part fragments, one a buy.
    public class ChestAdapter : PartFragAdapter {
        public override void ResetView( int index, GameObject view ) {
            // The base fills the fragment fields first; only the buy widgets are set here.
            base.ResetView( index, view );
            ItemInfo item = GetItem( index );
            NGUIRes.SetIcon( GetViewComponent<UISprite>( view, "buy/price_icon" ), ShooterData.Instance.GetItemInfo( item.price ).icon );
            NGUIRes.SetText( GetViewComponent<UILabel>( view, "buy/price" ), item.price_count.ToString() );
            NGUIClick buy = GetViewComponent<NGUIClick>( view, "buy" );
            buy.ClearListener();
            buy.obj = item;
            buy.onClick += OnBuy;
        }

        private void OnBuy( GameObject go, object obj ) {
            ShooterData.Instance.BuyItemInfo( (ItemInfo)obj, 1, item => {
                SingletonScript<ShooterSoundManager>.Instance.PlayEffect( "fx_moneyout" );
                // Rebuilds every row so that counts reflect the purchase.
                Reset();
            } );
        }
    }
}
