using System.Collections;

public abstract partial class AbsBlindage {
    /// <summary>
    /// The Init state: the cover starts free, with no shirker.
    /// </summary>
    public virtual IEnumerator Init() {
        CurrentShirker = null;
        IsAvailable = true;
        yield return null;
    }
}
