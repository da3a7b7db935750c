/// <summary>
/// Kind of cover.
/// </summary>
public enum BlindageType {
    Normal,
    Destructible
}
