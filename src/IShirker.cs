using System.Collections;

/// <summary>
/// Something that hides behind cover; the cover keeps it as CurrentShirker.
/// </summary>
public interface IShirker {
    void OnLeave( IBlindage blindage );
    void OnGoto( IBlindage blindage );
    IEnumerator OnPreArrive( IBlindage blindage );
    void OnArrive( IBlindage blindage );
}
