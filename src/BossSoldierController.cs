/*
 * Boss soldier that heads for a random free boss cover on Start. It changes how its info tag is
 * shown when it is aimed at and un-aimed. Snipe missions limit when the tag appears.
 */
using UnityEngine;
using Jalrinor.Shooter.Messages;
using Jalrinor.Cs;

public class BossSoldierController : AISoldierController {

	public override void Start () {
        base.Start();
        // Runs after base.Start, so the Goto state starts with the base setup already done.
        ChangeState(CombatantStateType.Goto, BossBlindageGroup.Instance.RandomAvailableBlindage());
	}



    public override void Handle<T>(global::Jalrinor.Shooter.Messages.IMessageHandler source, global::Jalrinor.Cs.SwitchMessage<MessageType, T> switchMessage, params object[] messages)
    {
        // A Damaged case with an empty body.
        switchMessage.Case<AbsCombatantController, AbsShooterHit>(MessageType.Damaged,(item, hit)=>{

        })
        .Case(MessageType.Aimed, () =>
            {
                switch (SingletonScript<GameManager>.Instance.playingSceneParam.missionInfo.type)
                {
                    case MissionType.Snipe:
                        //狙击时暴露目标
                        if (this.infoTag != null)
                        {
                            // In Snipe missions, a scannable EnemyTag is shown only while the
                            // camera is in sniper mode. A non-scannable EnemyTag is always shown,
                            // and any other tag type is left unchanged.
                            if (this.infoTag is EnemyTag && (this.infoTag as EnemyTag).isScannable && SingletonScript<CameraAction>.Instance.IsCameraAction(typeof(SniperAction)))
                            {
                                this.infoTag.Enabled = true;
                            }
                            else if (this.infoTag is EnemyTag && !(this.infoTag as EnemyTag).isScannable)
                            {
                                this.infoTag.Enabled = true;
                            }
                        }
                        break;
                    default:  //其他关卡都和以前的cover一样
                        if (this.infoTag != null)
                        {
                            this.infoTag.Enabled = true;
                        }
                        break;

                }
                // Sends Aimed to the message tickers after the tag is updated, whatever the
                // mission type.
                this.messageTickers.Trigger(MessageType.Aimed);
                return true;
            })
        .Case(MessageType.UnAimed, () =>
        {
            if (this.infoTag != null)
            {
                // Un-aiming always hides the tag, in every mission type.
                this.infoTag.Enabled = false;
            }
        });
        base.Handle(source, switchMessage, messages);
    }

}
