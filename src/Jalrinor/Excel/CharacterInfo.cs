using System;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

namespace Jalrinor.Excel {
    /// <summary>
    /// Stats of one character (enemy, boss, carrier or prop); rage scales its action frequency.
    /// </summary>
    [Serializable]
    public class CharacterInfo {
        [Column( IsPrimaryKey = true )]
        public string ID;
        public string name;
        public string path;
        public int hp;
        public int currentHp;
        public int atk;
        public int power;
        public int level;
        public float rage;
        public int exp;
        public int money;
        public string mask_list;
        public string weapon1;
        public string weapon2;
        public string SkillInfo_ID_1;
        public string SkillInfo_ID_2;
        public string SkillInfo_ID_3;
    }
}
