/*
 * An explosive barrel that explodes on its third Damaged message. Hitted messages spawn a hit
 * effect at the hit point; Damaged messages count currentHp down, and that count is reset each
 * time the object is enabled. Exploding submits effect, sound, area-hit, explosion and value tasks
 * as one batch, tells the game's input controller, and releases the barrel to its recycle pool.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Shooter.Messages;
using Jalrinor.Excel;
using Jalrinor.Tasks;
using Jalrinor.Effect;

public class OilDrumController : AbsItem
{

    public Jalrinor.Excel.CharacterInfo characterInfo;
    public GameObjectRecycle.GoRecycleItem recycleItem;

    public AbsBlindage blindage;
    private int currentHp = 3;
    public EffectsManager.EffectType hitEffectType = EffectsManager.EffectType.WFXM_BImpactSoftBodyHole;
    public EffectsManager.EffectType explodeEffectType = EffectsManager.EffectType.WFXM_ExplosiveSmokeGroundSmall;

    void Start()
    {
        // POWER is read live from characterInfo on each Get, not stored.
        this.valueDict.Register("POWER", () => { return this.characterInfo.power; });
    }

    void OnEnable()
    {
        // A barrel drawn again from its recycle pool takes three hits again.
        currentHp = 3;
    }

    public override void Handle<T>(IMessageHandler source, SwitchMessage<MessageType, T> switchMessage, params object[] messages)
    {
        // Registers one handler per message type on the switch; the Damaged handler triggers the
        // explosion when the count reaches zero.
        switchMessage.Case(MessageType.Hitted, (AbsItem item, AbsShooterHit hit) => { SingletonScript<EffectsManager>.Instance.Effect(hit.point, hit.normal, this.gameObject.transform, hitEffectType); })
            .Case(MessageType.Damaged, (AbsItem item, AbsShooterHit hit) =>
            {
                currentHp--;
                if( currentHp <= 0)
                {
                    Explode(hit);
                }
            });
        // Lets the base hook run after the cases are registered.
        base.Handle(source, switchMessage, messages);
    }

    private void Explode(AbsShooterHit hit)
    {
        this.camp = Camp.Camp0;

        Vector3 position = this.transform.position;

        // The last task lowers CURRENT_HP by 100 percent of TARGET_POWER, e.g. TARGET_POWER 40
        // removes 40, with the barrel as message and OtherCamp as source type.
        Singleton<TaskManager>.Instance.Submit(
            new EffectTask(explodeEffectType, position, 4f),
            new SoundEffectTask("fx_explode2", position),
            new HitsInSphereTask(position, 8f, false, "Bip001 HeadBip001 Neck"),
            new ExplodeTask(this, position, 8f),
            new ValueOperatorTask(new IntRefOperator("CURRENT_HP", "TARGET_POWER", -100, ValueType.Percent, new object[] { this }), ValueOperatorTask.SourceType.OtherCamp, this)
            );
        SingletonScript<GameManager>.Instance.inputController.Handle(this, MessageType.Explode, this);
        // Released last, after all tasks have the position and the barrel reference they need.
        this.recycleItem.Release();
    }

}
