/*
 * Shows the name-entry dialog immediately. Usurp opens the TipsDialog when a TipsDialog.Message is
 * among the messages and prefills a random "Player" name. It then runs the base dialog entry to
 * completion, and only after that submits NameInputTask on the same label.
 */
using Jalrinor.Cs;
using Jalrinor.Tasks;
using Jalrinor.UI;
using System.Collections;
using UnityEngine;

public class NameInputState : AbsShooterDialogCoroutineUIState
{

    public NameInputState() { }

    public override bool IsShowFeatureView()
    {
        return false;
    }

    public override ShowType GetShowType()
    {
        return ShowType.Immediately;
    }

    public override IEnumerator Usurp(AbsUIState state, params object[] messages)
    {
        ShooterMessageHelper.OnType(messages).Case<TipsDialog.Message>(message =>
        {
            var nameInputDialog = GameObjectPool.Instance.FindComponent<TipsDialog>("NameInputDialog");
            nameInputDialog.Show(message);
        });

        // Unity's integer Random.Range excludes its maximum, so the suffix runs from 1000 to 9998,
        // e.g. "Player4821".
        GameObjectPool.Instance.FindComponent<UILabel>("pvp_name_txt104").text = "Player" + Random.Range(1000,9999);
        // The base coroutine is stepped by hand and each of its yields passed through, so the base
        // entry has finished before the input task is submitted.
        IEnumerator baseUsurp = base.Usurp(state, messages);
        while (baseUsurp.MoveNext())
        {
            yield return baseUsurp.Current;
        }

        Submit(new NameInputTask("pvp_name_txt104"));
    }

    public override string GoName()
    {
        return "pvp_name_pvpname01";
    }

    public override string Key()
    {
        return "STATE_NAME_INPUT";
    }
}
