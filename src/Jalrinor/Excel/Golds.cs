using System;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

namespace Jalrinor.Excel {
    /// <summary>
    /// A gold pack sold for real money; row index + 6 is its product id.
    /// </summary>
    [Serializable]
    public class Golds {
        [Column( IsPrimaryKey = true )]
        public string ID;
        public string icon;
        public string price_dollars;
        public int count;
    }
}
