namespace Jalrinor.UI {
    // How a dialog appears: at once, or popping in from 0.3 to full size.
    public enum ShowType {
        Immediately,
        Scale,
    }
}
