namespace Jalrinor.Cs {
    /// <summary>
    /// A hostage: a soldier that takes its cover but never aims; commanders never count it.
    /// </summary>
    public class AIHostageController : AbsSoldierController {
    }
}
