namespace Jalrinor.UI {
    /// <summary>
    /// A panel or result screen: shown, reset and hidden as a full-screen menu is.
    /// </summary>
    public abstract class AbsShooterPanelCoroutineUIState : AbsShooterMainCoroutineUIState {
    }
}
