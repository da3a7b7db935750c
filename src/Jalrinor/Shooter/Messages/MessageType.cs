namespace Jalrinor.Shooter.Messages {
    /// <summary>
    /// Kinds of messages between battle items and commanders; also cooldown keys.
    /// </summary>
    public enum MessageType {
        Aim,
        Aimed,
        UnAimed,
        AimedExtra,
        Hitted,
        Damaged,
        Explode,
        Warning,
        IsShow,
        IsTarget,
        UseSkill1,
        UseSkill2,
        UseSkill3,
        UseGrenade,
        UseHeal,
        UseRpg
    }
}
