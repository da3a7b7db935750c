/// <summary>
/// A cover point: taken at OnPreArrive and OnArrive, freed at OnLeave.
/// </summary>
public interface IBlindage {
    bool IsAvailable { get; }
    IShirker CurrentShirker { get; set; }
    IBlindage LastBlindage { get; set; }
    IBlindage NextBlindage { get; set; }
    BlindageType BType { get; set; }

    void OnPreArrive( IShirker shirker );
    void OnGoto( IShirker shirker );
    void OnArrive( IShirker shirker );
    void OnLeave( IShirker shirker );
}
