using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// The player's covers: the player starts at playerStart and goes to defaultBlindage.
    /// </summary>
    public class PlayerBlindageGroup : AbsSingletonBlindageGroup<PlayerBlindageGroup> {
        public Transform playerStart;
    }
}
