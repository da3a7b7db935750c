/// <summary>
/// Weapon type codes compared with WeaponInfo.type (1 assault, 2 sniper).
/// </summary>
public static class WeaponType {
    public const int MACHINE_GUN = 3;
}
