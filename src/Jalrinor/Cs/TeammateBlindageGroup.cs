/*
 * Binds AbsSingletonBlindageGroup to its own type and adds no members.
 */
namespace Jalrinor.Cs {
    public class TeammateBlindageGroup : AbsSingletonBlindageGroup<TeammateBlindageGroup> {
    }
}
