namespace Jalrinor.Cs {
    /// <summary>
    /// A camera mode of CameraAction.
    /// </summary>
    public interface ICameraAction {
    }
}
