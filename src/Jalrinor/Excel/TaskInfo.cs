using System;
using System.Globalization;
using Jalrinor.Cs;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

namespace Jalrinor.Excel {
    /// <summary>
    /// One mission task: finished when the GameContext value of key compares with goal as
    /// compare says (">=" or "<="; a bool value counts as 1 or 0).
    /// </summary>
    [Serializable]
    public class TaskInfo {
        [Column( IsPrimaryKey = true )]
        public string ID;
        public string description;
        public string key;
        public string compare;
        public float goal;
        public bool isFinished;

        public bool Calc() {
            object value = GameContext.Instance.GetKv<object>( key );
            float current = value == null ? 0 : Convert.ToSingle( value, CultureInfo.InvariantCulture );
            isFinished = compare == "<=" ? current <= goal : current >= goal;
            return isFinished;
        }
    }
}
