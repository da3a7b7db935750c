namespace Jalrinor.UI {
    // The weapon part fragments held, one row each.
    public class PartFragAdapter : AbsItemCountAdapter {
        protected override string IdPrefix {
            get { return "part_frag"; }
        }
    }
}
