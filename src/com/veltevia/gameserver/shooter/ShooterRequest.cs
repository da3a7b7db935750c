namespace com.veltevia.gameserver.shooter {
    /// <summary>
    /// A request to the game server; its Type comes back as the response's Code.
    /// </summary>
    public sealed class ShooterRequest {
        public static class Types {
            public enum Type {
                GetEnemies,
                PlayerContest,
                EnemiesContest,
                GetRewardInfos,
                GetShopItems
            }
        }
    }
}
