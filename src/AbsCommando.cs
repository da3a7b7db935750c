/*
 * Runs a command as three overridable steps in a fixed order, OnStart, then OnProccess, then
 * OnFinish, each empty by default.
 */
using Jalrinor.Excel;
using Jalrinor.Shooter.Skills;
using Jalrinor.Cs;

public abstract class AbsCommando : ICommando
{
    public virtual void Execute()
    {
        this.OnStart();
        this.OnProccess();
        this.OnFinish();
    }

    public virtual void OnStart()
    {
    }

    public virtual void OnProccess()
    {
    }

    public virtual void OnFinish()
    {
    }
}
