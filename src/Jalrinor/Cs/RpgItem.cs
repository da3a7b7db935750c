using Jalrinor.Shooter.Skills;

namespace Jalrinor.Cs {
    /// <summary>
    /// A rocket: flies straight at SPEED units a second.
    /// </summary>
    public class RpgItem : AbsSkillItem {
        public const float SPEED = 60f;
    }
}
