using System;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

namespace Jalrinor.Excel {
    /// <summary>
    /// The reward of one daily-bonus day, in day order: reward_count of the item reward_item.
    /// </summary>
    [Serializable]
    public class DailyRewardInfo {
        [Column( IsPrimaryKey = true )]
        public string ID;
        public string name;
        public string reward_item;
        public int reward_count;
        public string icon;
        public string icon2;
    }
}
