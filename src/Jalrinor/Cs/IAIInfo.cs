namespace Jalrinor.Cs {
    /// <summary>
    /// A combatant with a scripted AIInfo (its group and character feed the kill counters).
    /// </summary>
    public interface IAIInfo {
        Jalrinor.Excel.AIInfo Info { get; set; }
    }
}
