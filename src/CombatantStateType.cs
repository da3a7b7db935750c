/// <summary>
/// States of a combatant; None is the zero value and the order sets behaviour-tree priority.
/// </summary>
public enum CombatantStateType {
    None,
    Init,
    Idle,
    Stand,
    Crouch,
    Change,
    Reload,
    Aim,
    Attack,
    Goto,
    Patrol,
    Idle1,
    TNT,
    UseSkill,
    Die,
    Disappear,
    DisappearFailed
}
