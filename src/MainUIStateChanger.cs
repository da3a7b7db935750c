/*
 * Opens the UI state named in the "ShooterMain" scene parameter with its messages, then turns on
 * back navigation through a HandleDelay of 1.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.UI;

public class MainUIStateChanger : MonoBehaviour
{
    void Start()
    {
        MainSceneParam param = ShooterSceneParam.GetSceneParam<MainSceneParam>("ShooterMain");
        SingletonScript<ShooterUIManager>.Instance.Next(param.uiStateName, param.messages);
        SingletonScript<Handler>.Instance.HandleDelay(_ =>
        {
            SingletonScript<ShooterUIManager>.Instance.canBack = true;
        }, 1);
    }
}
