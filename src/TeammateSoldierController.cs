/*
 * A teammate soldier that sets fixed stats at start, builds a UI tag from a pooled panel, heads
 * for its team's default blindage and registers with its camp's commander. Update keeps the tag in
 * step and OnDestroy tears it down. An attack picks a random enemy, eases two look-at targets
 * toward the aim point, runs the weapon's use coroutine and then turns the look-at components off.
 * Damage casts a ray from the weapon's fire position and reports the hit to the game manager.
 */
using System.Collections;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Shooter.Messages;

public class TeammateSoldierController : AbsSoldierController
{
    public TeammateTag teammateTag;
    //view logic
    public DummyLookAt dummyLookAt;
    public LookAt lookAt;

    public override void Start()
    {
        base.Start();
        // Adds an Aim ticker alongside the Aimed ticker set up in Awake.
        this.messageTickers.AddTicker(MessageType.Aim, 1f);

        // These fixed values overwrite whatever characterInfo held before.
        this.characterInfo.hp = 10;
        this.characterInfo.currentHp = 10;
        this.characterInfo.atk = 1000;

        GameObject playerInfoPrefab = GameObjectPool.Instance.Find("enemy_info_02panel");
        // The clone is placed under the same parent as the pooled prefab, with zero rotation and
        // unit scale.
        GameObject playerInfo = Instantiate(playerInfoPrefab) as GameObject;
        playerInfo.transform.parent = playerInfoPrefab.transform.parent;
        playerInfo.transform.eulerAngles = Vector3.zero;
        playerInfo.transform.localScale = Vector3.one;

        // The tag is anchored on the UITag child under the head bone, found by its full path.
        this.teammateTag = new TeammateTag(this, Camera.mainCamera, this.transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head/UITag"), playerInfo, this.characterInfo);
        this.teammateTag.Enabled = true;

        //view logic
        this.dummyLookAt = this.GetComponent<DummyLookAt>();
        this.lookAt = this.GetComponent<LookAt>();

        this.blindage = AbsSingletonBlindageGroup<TeammateBlindageGroup>.Instance.defaultBlindage;
        // The blindage is passed as the message that goes with the Goto state.
        this.ChangeState(CombatantStateType.Goto, this.blindage);

        SingletonScript<GameCommander>.Instance.FindCampCommander(this.camp).AddCombatant(this);
    }

    public override void Update()
    {
        base.Update();
        this.teammateTag.Update();
    }

    public override void OnDestroy()
    {
        this.teammateTag.OnDestroy();
    }

    #region UseSkill
    public override IEnumerator UseSkillC(Jalrinor.Shooter.Skills.AbsSkill skill)
    {
        // Skills do nothing here beyond waiting one frame.
        yield return null;
    }
    #endregion UseSkill

    #region Attack
    public override IEnumerator AttackC()
    {
        // With no enemy the coroutine ends without yielding.
        this.Target = SingletonScript<GameCommander>.Instance.RandomEnemy(this.camp);
        if (this.Target != null)
        {
            this.dummyLookAt.enabled = true;
            this.lookAt.enabled = true;
            // Only the dummy target's distance ends the loop; each frame closes 30 percent of the
            // gap, so a fixed aim point 1 unit away is within 0.03 after 10 frames (0.7^10 ≈
            // 0.028).
            while (Vector3.Distance(this.dummyLookAt.target, this.GetAimPosition()) > 0.03f)
            {
                this.dummyLookAt.target = Vector3.Lerp(this.dummyLookAt.target, this.GetAimPosition(), 0.3f);
                this.lookAt.target = Vector3.Lerp(this.lookAt.target, this.GetAimPosition(), 0.3f);
                yield return null;
            }

            if (this.weapon != null)
            {
                // Steps the weapon coroutine inside this one so its yields pass through to the
                // caller.
                IEnumerator iter = this.weapon.Use(this);
                while (iter.MoveNext())
                    yield return iter.Current;
            }

            // Holds the aim 0.1 seconds before the look-at components are disabled.
            yield return new WaitForSeconds(0.1f);

            this.dummyLookAt.enabled = false;
            this.lookAt.enabled = false;
        }
    }
    #endregion Attack

    #region Damage
    public override void Damage(IWeapon w)
    {
        AbsShooterHit hit = null;
        // The ray comes from this soldier's own weapon, not from the passed weapon.
        Ray ray = new Ray(this.weapon.firePosition.transform.position, this.weapon.firePosition.transform.forward);
        if (ShooterHitHelper.Raycast(ray, out hit))
        {
            SingletonScript<GameManager>.Instance.Attack(hit.gameObject, this.gameObject, hit);
        }
    }
    #endregion Damage

}
