namespace Jalrinor.Cs {
    /// <summary>
    /// Device class; high by default, a host or test may set it low.
    /// </summary>
    public static class SysInfoManager {
        private static bool isSysLevelHigh = true;

        public static bool IsSysLevelHigh {
            get { return isSysLevelHigh; }
            set { isSysLevelHigh = value; }
        }
    }
}
