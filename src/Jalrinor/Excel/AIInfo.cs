using System;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

namespace Jalrinor.Excel {
    /// <summary>
    /// One scripted enemy of a mission (mission_id): which character, where it spawns and when
    /// it is generated. characterInfo is filled from the CharacterInfo row of character_id.
    /// </summary>
    [Serializable]
    public class AIInfo {
        [Column( IsPrimaryKey = true )]
        public string ID;
        public string mission_id;
        public string tag;
        public string character_id;
        public string group_id;
        public string spawn_id;
        public string gen_condition;
        public bool generated;
        public bool isWarned;
        public float generateTime;
        public float warningTime;
        public CharacterInfo characterInfo;
    }
}
