namespace com.veltevia.gameserver.shooter {
    /// <summary>
    /// A request to the game server; its Type comes back as the response's Code. A GetEnemies
    /// request carries the player (added or updated), a GetShopItems request with an ItemId buys it,
    /// a PlayerContest or EnemiesContest request names the enemy fought in ItemId.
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

        public Types.Type Type { get; set; }
        public string PublicId { get; set; }
        // null keeps the name the server holds.
        public string Name { get; set; }
        public int Level { get; set; }
        public string Weapon1 { get; set; }
        public string Weapon2 { get; set; }
        public string Weapon1Levels { get; set; }
        public string Weapon2Levels { get; set; }
        public string ItemId { get; set; }
        // The player collected the weekly prize.
        public bool Rewarded { get; set; }
    }
}
