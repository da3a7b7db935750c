namespace Jalrinor.UI {
    // The card collection: one row per fragment with the count held.
    public class CollectionAdapter : AbsItemCountAdapter {
        protected override string IdPrefix {
            get { return "Fragment"; }
        }
    }
}
