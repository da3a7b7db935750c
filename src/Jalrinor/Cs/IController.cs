namespace Jalrinor.Cs {
    /// <summary>
    /// The player controller; Attacking is true while fire is held.
    /// </summary>
    public interface IController {
        bool Attacking { get; }
    }
}
