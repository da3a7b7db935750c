using Jalrinor.UI;

namespace Jalrinor.Cs {
    /// <summary>
    /// A list adapter whose rows are children of an NGUI table, laid out again after each Reset.
    /// </summary>
    public abstract class AbsUITableListAdapter<T> : AbsListAdapter<T> where T : class {
        public UITable uiTable;

        public override void Reset() {
            base.Reset();
            uiTable.Reposition();
        }
    }
}
