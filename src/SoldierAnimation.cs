/*
 * Extends CombatantAnimation with a fixed soldier clip setup. When set is true, Awake assigns wrap
 * modes to the named clips, moves the hit and death clips to higher layers, and limits the fire
 * and hit clips to branches of the Bip001 skeleton with mixing transforms. Every named clip must
 * exist on the Animation, because each line indexes it directly.
 */
using UnityEngine;
using UniRx;

public class SoldierAnimation : CombatantAnimation {
    /// <summary>
    /// When false, Awake only runs the base setup, and every clip keeps the wrap mode, layer and
    /// mixing it already has.
    /// </summary>
    public bool set = false;
    /// <summary>
    /// Controls only the neck mixing for the two stand_fire clips; the hit clip mixing is applied
    /// whenever set is true.
    /// </summary>
    public bool mixingTransform = true;
    
    public override void Awake() {
        // Runs first so that selfAnimation is assigned before any clip is looked up.
        base.Awake();
        
        if (set) {
            // ClampForever keeps sampling the last frame after the clip ends, so these change and
            // leg-switch poses hold until another clip takes over.
            this.selfAnimation["crouch_change_left"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["crouch_change_right"].wrapMode = WrapMode.ClampForever;
            // Loop clips restart from the beginning each time they reach the end.
            this.selfAnimation["crouch_left"].wrapMode = WrapMode.Loop;
            this.selfAnimation["crouch_right"].wrapMode = WrapMode.Loop;
            this.selfAnimation["crouch_front"].wrapMode = WrapMode.Loop;
            this.selfAnimation["crouch_front_left"].wrapMode = WrapMode.Loop;
            this.selfAnimation["crouch_front_right"].wrapMode = WrapMode.Loop;
            this.selfAnimation["crouch_shoot_left"].wrapMode = WrapMode.Loop;
            this.selfAnimation["crouch_shoot_right"].wrapMode = WrapMode.Loop;
            // Once clips stop on their own when they reach the end.
            this.selfAnimation["crouch2stand_left"].wrapMode = WrapMode.Once;
            this.selfAnimation["crouch2stand_right"].wrapMode = WrapMode.Once;
            this.selfAnimation["crouch2run_right"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["changeleg_left"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["changeleg_right"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["changeleg_left02"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["changeleg_right02"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["changeleg_left03"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["changeleg_right03"].wrapMode = WrapMode.ClampForever;
            // The hit reactions play once; their layer and mixing are set further down.
            this.selfAnimation["hited_idle_left"].wrapMode = WrapMode.Once;
            this.selfAnimation["hited_idle_right"].wrapMode = WrapMode.Once;
            this.selfAnimation["hited_shoot_left"].wrapMode = WrapMode.Once;
            this.selfAnimation["hited_shoot_right"].wrapMode = WrapMode.Once;

            // Reload clips loop, so they keep playing until another clip replaces them.
            this.selfAnimation["crouch_reload_left"].wrapMode = WrapMode.Loop;
            this.selfAnimation["crouch_reload_right"].wrapMode = WrapMode.Loop;
            this.selfAnimation["stand_reload_left"].wrapMode = WrapMode.Loop;
            this.selfAnimation["stand_reload_right"].wrapMode = WrapMode.Loop;
            // idle_01 through idle_09 must all exist, and each of them loops.
            this.selfAnimation["idle_01"].wrapMode = WrapMode.Loop;
            this.selfAnimation["idle_02"].wrapMode = WrapMode.Loop;
            this.selfAnimation["idle_03"].wrapMode = WrapMode.Loop;
            this.selfAnimation["idle_04"].wrapMode = WrapMode.Loop;
            this.selfAnimation["idle_05"].wrapMode = WrapMode.Loop;
            this.selfAnimation["idle_06"].wrapMode = WrapMode.Loop;
            this.selfAnimation["idle_07"].wrapMode = WrapMode.Loop;
            this.selfAnimation["idle_08"].wrapMode = WrapMode.Loop;
            this.selfAnimation["idle_09"].wrapMode = WrapMode.Loop;
            // run2crouch_left loops, unlike crouch2run_right above, which holds its last frame.
            this.selfAnimation["run2crouch_left"].wrapMode = WrapMode.Loop;
            this.selfAnimation["stand_change_left"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["stand_change_right"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["stand_shoot2change_left"].wrapMode = WrapMode.Once;
            this.selfAnimation["stand_shoot2change_right"].wrapMode = WrapMode.Once;
            this.selfAnimation["stand_fire_left"].wrapMode = WrapMode.Once;
            this.selfAnimation["stand_fire_right"].wrapMode = WrapMode.Once;
            this.selfAnimation["stand_left"].wrapMode = WrapMode.Loop;
            this.selfAnimation["stand_right"].wrapMode = WrapMode.Loop;
            this.selfAnimation["stand_run_left"].wrapMode = WrapMode.Loop;
            this.selfAnimation["stand_run_right"].wrapMode = WrapMode.Loop;
            this.selfAnimation["stand_shoot_left"].wrapMode = WrapMode.Loop;
            this.selfAnimation["stand_shoot_right"].wrapMode = WrapMode.Loop;
            // The throw and RPG clips hold their last frame, like the change clips.
            this.selfAnimation["crouch_throw_left"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["crouch_throw_right"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["stand_RPG_left"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["stand_RPG_right"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["gatlinggun_01"].wrapMode = WrapMode.Loop;

            // The death clips hold their final pose indefinitely.
            this.selfAnimation["special_crouch2dead_left"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["special_crouch2dead_right"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["special_crouch2dead_back"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["special_stand2dead_back"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["special_stand2dead_back02"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["special_stand2dead_back03"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["special_stand2dead_back04"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["special_run2dead_01"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["special_stand2dead_front"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["special_stand2dead_left"].wrapMode = WrapMode.ClampForever;
            this.selfAnimation["special_stand2dead_right"].wrapMode = WrapMode.ClampForever;

            // The two run clips and the two TNT clips loop.
            this.selfAnimation["H1run_01"].wrapMode = WrapMode.Loop;
            this.selfAnimation["H2run_01"].wrapMode = WrapMode.Loop;

            this.selfAnimation["TNT_idle_left"].wrapMode = WrapMode.Loop;
            this.selfAnimation["TNT_run_left"].wrapMode = WrapMode.Loop;

            // Layer 10 places the hit clips above the default layer 0; Unity gives higher layers
            // their weight first, so a hit plays over whatever the lower layer shows.
            this.selfAnimation["hited_idle_left"].layer = 10;
            this.selfAnimation["hited_idle_right"].layer = 10;
            this.selfAnimation["hited_shoot_left"].layer = 10;
            this.selfAnimation["hited_shoot_right"].layer = 10;

            // The death clips on layer 999 also sit above the hit clips, so a death overrides
            // both.
            this.selfAnimation["special_crouch2dead_left"].layer = 999;
            this.selfAnimation["special_crouch2dead_right"].layer = 999;
            this.selfAnimation["special_crouch2dead_back"].layer = 999;
            this.selfAnimation["special_stand2dead_back"].layer = 999;
            this.selfAnimation["special_stand2dead_back02"].layer = 999;
            this.selfAnimation["special_stand2dead_back03"].layer = 999;
            this.selfAnimation["special_stand2dead_back04"].layer = 999;
            this.selfAnimation["special_run2dead_01"].layer = 999;
            this.selfAnimation["special_stand2dead_front"].layer = 999;
            this.selfAnimation["special_stand2dead_left"].layer = 999;
            this.selfAnimation["special_stand2dead_right"].layer = 999;

            // With mixing, the stand_fire clips animate only the Neck transform and its children,
            // leaving the rest of the body to other clips.
            if (mixingTransform) {
                this.selfAnimation["stand_fire_left"].AddMixingTransform(transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck"));
                this.selfAnimation["stand_fire_right"].AddMixingTransform(transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck"));

            }
            // The hit clips are limited to Spine1 and the bones under it, so bones outside that
            // branch keep the lower layer's motion.
            this.selfAnimation["hited_idle_left"].AddMixingTransform(transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1"));
            this.selfAnimation["hited_idle_right"].AddMixingTransform(transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1"));
            this.selfAnimation["hited_shoot_left"].AddMixingTransform(transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1"));
            this.selfAnimation["hited_shoot_right"].AddMixingTransform(transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1"));
        }
    }
}
