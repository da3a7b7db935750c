/*
 * Shows the level-up dialog. On entry it activates the levelup_01panel hierarchy, credits the
 * current level's reward item and fills in the level text, reward icon and count. It then
 * schedules a timed reveal through Handler.HandleDelay: the title's scale and alpha tweens restart
 * at 0.1 s, a halo particle and a sound play at 0.75 s, a second sound plays at 1.5 s, and at 1.7
 * s the money widget, the HP and energy comparison, the button and a second halo appear. Usurp
 * yields once right after scheduling, so the reveal plays out after the coroutine has ended.
 * Leaving or being suppressed deactivates the panel.
 */
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.Tasks;
using Jalrinor.UI;
using System.Collections;
using UnityEngine;

public class LevelupState : AbsShooterDialogCoroutineUIState
{

    public LevelupState() { }

    public override bool IsShowFeatureView()
    {
        return true;
    }

    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {
        GameObjectPool.Instance.Find("levelup_01panel").SetActiveRecursively(true);

        var levelupAdapter = GameObjectPool.Instance.FindComponent<LevelupAdapter>("_UI");

        // The reward comes from the current level's entry and is credited at once, before any
        // delayed animation runs, so the item is granted even if the dialog is left before the
        // reveal finishes.
        var dataLevelup = ShooterData.Instance.GetLevelup();
        var rewardInfo = ShooterData.Instance.GetItemInfo(dataLevelup.type);
        ShooterData.Instance.UpdateItemInfo("Mission", rewardInfo, dataLevelup.count, true, true);

        NGUIRes.SetText(levelupAdapter.level, "Level " + GameContext.Instance.player_level);
        NGUIRes.SetIcon(levelupAdapter.rewardIcon, rewardInfo.icon);
        NGUIRes.SetText(levelupAdapter.rewardCount, "+ " + dataLevelup.count);

        // The money widget is hidden here and only re-enabled by the 1.7 s callback, so the reward
        // row shows up together with the stat comparison.
        GameObjectPool.Instance.FindComponent<UIWidget>("levelup_01_money01").enabled = false;

        // Each delay counts from its own HandleDelay call, so the callbacks are not chained. The
        // 0.75 s and 1.7 s delays each have two callbacks, and Handler decides their order within
        // each pair.
        SingletonScript<Handler>.Instance.HandleDelay(delegate
        {
            TweenScale ts = GameObjectPool.Instance.FindComponent<TweenScale>("levelup_01_levelup01");
            TweenAlpha ta = GameObjectPool.Instance.FindComponent<TweenAlpha>("levelup_01_levelup01");
            // ResetToBeginning before enabling makes the tween replay from its start on every
            // level-up rather than stay at the state where it last ended.
            ts.ResetToBeginning();
            ts.enabled = true;
            ta.ResetToBeginning();
            ta.enabled = true;
        }, 0.1f);

        SingletonScript<Handler>.Instance.HandleDelay(delegate
        {
            // Puts the game tricker's time scale back to 1 when the halo starts; the 1.7 s
            // callback sets it to 1 again.
            SingletonScript<ShooterGameTricker>.Instance.timeScale = 1;
            Singleton<TaskManager>.Instance.Submit(new UIParticleTask("levelup_01_levelup01", "UIHalo101Loader"));
        }, 0.75f);

        // setp 2
        SingletonScript<Handler>.Instance.HandleDelay(delegate
        {
            GameObjectPool.Instance.FindComponent<UIWidget>("levelup_01_money01").enabled = true;
            GameObjectPool.Instance.FindComponent<UIWidget>("levelup_01_txt03").enabled = true;
            GameObjectPool.Instance.FindComponent<UIWidget>("levelup_01_txt102").enabled = true;

            // Both levels are read inside the callback, 1.7 s after entry. lastLevel gives the old
            // value and level the new one, so 100 and 120 HP render as "HP: 100 ->
            // [00ff00]120[-]", with the new value coloured green by NGUI markup.
            var level = ShooterData.Instance.GetLevelup();
            var lastLevel = ShooterData.Instance.GetLastLevelup();
            GameObjectPool.Instance.FindComponent<UILabel>("levelup_01_txt103").text = string.Format("HP: {0} -> [00ff00]{1}[-]", lastLevel.hp, level.hp);
            GameObjectPool.Instance.FindComponent<UILabel>("levelup_01_txt104").text = string.Format("Energy: {0} -> [00ff00]{1}[-]", lastLevel.energy, level.energy);
            GameObjectPool.Instance.FindComponent<UIWidget>("levelup_01_txt103").enabled = true;
            GameObjectPool.Instance.FindComponent<UIWidget>("levelup_01_txt104").enabled = true;

            GameObjectPool.Instance.FindComponent<UIWidget>("levelup_01_btn01").enabled = true;
            GameObjectPool.Instance.FindComponent<UIWidget>("levelup_01_txt105").enabled = true;
        }, 1.7f);

        SingletonScript<Handler>.Instance.HandleDelay(delegate
        {
            SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_levelup", false);
        }, 0.75f);

        SingletonScript<Handler>.Instance.HandleDelay(delegate
        {
            SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_levelup1", false);
        }, 1.5f);

        SingletonScript<Handler>.Instance.HandleDelay(delegate
        {
            SingletonScript<ShooterGameTricker>.Instance.timeScale = 1;
            Singleton<TaskManager>.Instance.Submit(new UIParticleTask("levelup_01_money01", "UIHalo103Loader"));
        }, 1.7f);

        yield return null;
    }

    public override IEnumerator Usurped(AbsUIState state, params object[] messages)
    {
        // Hides the whole panel hierarchy when another state takes over; callbacks already queued
        // with Handler are not cancelled here.
        GameObjectPool.Instance.Find("levelup_01panel").SetActiveRecursively(false);

        yield return null;
    }

    public override IEnumerator Suppressed(AbsUIState state, params object[] messages)
    {
        // Suppression hides the panel the same way Usurped does.
        GameObjectPool.Instance.Find("levelup_01panel").SetActiveRecursively(false);

        yield return null;
    }

    public override string Key()
    {
        return "STATE_LEVELUP";
    }

    public override string GoName()
    {
        return "levelup_01panel";
    }

    /// <summary>
    /// The getter always reports true. The setter still forwards to the base, so a stored value
    /// changes without affecting what this getter returns.
    /// </summary>
    public override bool IsAvailable
    {
        get
        {
            return true;
        }
        set
        {
            base.IsAvailable = value;
        }
    }
}
