/// <summary>
/// A cover point as a level places it: the plain AbsBlindage, its pose and neighbours set on the object.
/// </summary>
public class Blindage : AbsBlindage {
}
