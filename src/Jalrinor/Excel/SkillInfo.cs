using System;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

namespace Jalrinor.Excel {
    /// <summary>
    /// A support skill; its stock is the ItemInfo of the same ID, and cold is its cooldown in
    /// seconds. A buyable skill is drawn by RandomBuySkill, the others by RandomSkill.
    /// </summary>
    [Serializable]
    public class SkillInfo {
        [Column( IsPrimaryKey = true )]
        public string ID;
        public string name;
        public string icon;
        public string description;
        public string tag;
        public float cold;
        public bool buyable;
    }
}
