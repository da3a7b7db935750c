/*
 * Reacts to a Hitted message carrying a shooter hit by spawning the configured impact effect at
 * the hit point, oriented by its normal, and playing the configured sound there, then hands every
 * message on to the base item handler.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Shooter.Messages;
using Jalrinor.Effect;

public class BackgroundItem : AbsItem {

    public EffectsManager.EffectType effectType = EffectsManager.EffectType.WFXM_BImpactSoftBodyHole;
    public string soundName = "fx_hit1";

    public override void Handle<T>( IMessageHandler source, SwitchMessage<MessageType, T> switchMessage, params object[] messages ) {
        switchMessage
            .Case<AbsItem, AbsShooterHit>( MessageType.Hitted, ( item, hit ) => {
                SingletonScript<EffectsManager>.Instance.Effect( hit.point, hit.normal, effectType, 5f );
                SingletonScript<ShooterSoundManager>.Instance.PlayEffect( soundName, hit.point );
            } )
            ;

        base.Handle( source, switchMessage, messages );
    }
}
