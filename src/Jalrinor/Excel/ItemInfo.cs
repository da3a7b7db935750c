using System;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

namespace Jalrinor.Excel {
    /// <summary>
    /// An item or currency: count is the stock held, count_limit its cap (0 for none), and one
    /// costs price_count of the item whose ID is price.
    /// </summary>
    [Serializable]
    public class ItemInfo {
        [Column( IsPrimaryKey = true )]
        public string ID;
        public string name;
        public string icon;
        public string tips;
        public string price;
        public int price_count;
        public int count;
        public int count_limit;
    }
}
