/*
 * Boss cover group; everything it does comes from AbsSingletonBlindageGroup.
 */
namespace Jalrinor.Cs {
    public class BossBlindageGroup : AbsSingletonBlindageGroup<BossBlindageGroup> {
    }
}
