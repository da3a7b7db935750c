/*
 * Player-side commander that runs CampCommander's behavior with no changes.
 */
using Jalrinor.Cs;

using UnityEngine;

public class PlayerCampCommader : CampCommander
{
    #region 生命周期
    public override void Awake()
    {
        base.Awake();
    }

    public void Start()
    {
    }
    #endregion
}
