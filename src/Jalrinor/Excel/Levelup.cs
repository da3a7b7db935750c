using System;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

namespace Jalrinor.Excel {
    /// <summary>
    /// One player level (row index = level - 1): its stats and the reward item type and count.
    /// </summary>
    [Serializable]
    public class Levelup {
        [Column( IsPrimaryKey = true )]
        public string ID;
        public int exp;
        public int hp;
        public int energy;
        public string type;
        public int count;
    }
}
