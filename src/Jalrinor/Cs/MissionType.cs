namespace Jalrinor.Cs {
    /// <summary>
    /// Mission type codes compared with MissionInfo.type (PvP missions use 5).
    /// </summary>
    public static class MissionType {
        public const int Snipe = 3;
        public const int Tutorial = 4;
    }
}
