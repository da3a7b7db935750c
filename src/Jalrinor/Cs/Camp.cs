namespace Jalrinor.Cs {
    /// <summary>
    /// Side of a battle item: Camp0 the player's, Camp1 the enemies'.
    /// </summary>
    public enum Camp {
        Camp0,
        Camp1
    }
}
