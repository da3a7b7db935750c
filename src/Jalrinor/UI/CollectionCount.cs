using Jalrinor.Excel;
using UnityEngine;

namespace Jalrinor.UI {
    // The badge of the card collection: how many kinds of fragment the player holds, hidden at zero.
    public class CollectionCount : MonoBehaviour {
        public UISprite us;
        public UILabel text;

        public void Reset() {
            int kinds = ShooterData.Instance.SelectAll<ItemInfo>().FindAll( i => i.ID.StartsWith( "Fragment" ) && i.count > 0 ).Count;
            us.enabled = kinds > 0;
            text.enabled = kinds > 0;
            text.text = kinds.ToString();
        }
    }
}
