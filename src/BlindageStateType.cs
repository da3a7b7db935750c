/// <summary>
/// States of a cover; None is the zero value ("nothing running").
/// </summary>
public enum BlindageStateType {
    None,
    Init,
    Die
}
