namespace Jalrinor.Cs {
    /// <summary>
    /// A command; Execute runs it.
    /// </summary>
    public interface ICommando {
        void Execute();
    }
}
