using System;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

namespace Jalrinor.Excel {
    /// <summary>
    /// A bucks (cash) pack sold for real money; the row index is its product id.
    /// </summary>
    [Serializable]
    public class Bucks {
        [Column( IsPrimaryKey = true )]
        public string ID;
        public string icon;
        public string price_dollars;
        public int count;
    }
}
