namespace Jalrinor.Events {
    /// <summary>
    /// Marks objects that are posted through EventManager.
    /// </summary>
    public interface IEvent {
    }
}
