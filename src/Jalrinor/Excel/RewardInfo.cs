using System;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

namespace Jalrinor.Excel {
    /// <summary>
    /// One item of a reward bundle: the rows sharing a bundle id give rewardCount of ItemInfo_ID
    /// each.
    /// </summary>
    [Serializable]
    public class RewardInfo {
        [Column( IsPrimaryKey = true )]
        public string ID;
        public string bundle_id;
        public string ItemInfo_ID;
        public int rewardCount;
    }
}
