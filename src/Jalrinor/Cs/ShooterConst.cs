namespace Jalrinor.Cs {
    /// <summary>
    /// Game constants.
    /// </summary>
    public static class ShooterConst {
        public enum WeaponType {
            SniperGun = 2
        }
    }
}
