using System;

namespace Jalrinor.Datas.Sqlites.Orm.Attributes {
    /// <summary>
    /// Maps a field of a data row to a table column; IsPrimaryKey marks the key rows are found by.
    /// </summary>
    [AttributeUsage( AttributeTargets.Field | AttributeTargets.Property )]
    public class ColumnAttribute : Attribute {
        public bool IsPrimaryKey { get; set; }
    }
}
