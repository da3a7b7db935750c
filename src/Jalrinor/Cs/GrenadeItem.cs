using Jalrinor.Shooter.Skills;

namespace Jalrinor.Cs {
    /// <summary>
    /// A thrown grenade or a bomber's bomb.
    /// </summary>
    public class GrenadeItem : AbsSkillItem {
    }
}
