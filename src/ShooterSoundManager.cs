/*
 * Declares the game's sound manager singleton and a component that plays its named sound effect at
 * Start.
 */
using UnityEngine;
using Jalrinor.Sounds;

public class ShooterSoundManager : AbsSoundManager<ShooterSoundManager> {
}

public class SoundPlayer : MonoBehaviour {
    public string soundName;
    // Use this for initialization
    void Start() {
        Jalrinor.Cs.SingletonScript<ShooterSoundManager>.Instance.PlayEffect( soundName, false );
    }
}
