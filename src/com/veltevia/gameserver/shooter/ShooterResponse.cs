/*
 * A data shape for the server's one response type, with a nested type under Types for each
 * payload. List properties start as empty lists, and Challengers starts as an empty string, so a
 * fresh object reads them as empty. Section objects such as Rewards, Player, Enemies and ShopItems
 * stay null until they are set, so readers check them first; HasRewards does this for the
 * top-level Rewards.
 */
using System.Collections.Generic;

namespace com.veltevia.gameserver.shooter {
    /// <summary>
    /// The one server response for every request; the payload sections present depend on Code.
    /// </summary>
    public sealed class ShooterResponse {
        public static class Types {
            public sealed class Reward {
                public string ItemId { get; set; }
                public string ItemIcon { get; set; }
                public int ItemCount { get; set; }
            }

            public sealed class Rewards {
                public IList<Reward> RewardList { get; set; } = new List<Reward>();

                public Reward GetReward( int index ) {
                    // No bounds check is made here; with the default List, an index outside the
                    // list throws ArgumentOutOfRangeException.
                    return RewardList[index];
                }
            }

            public sealed class ShooterUser {
                public long Rank { get; set; }
                public string Name { get; set; }
                public int Level { get; set; }
                public long Score { get; set; }
                public long Medal { get; set; }
                public long MedalReward { get; set; }
                public string Weapon1 { get; set; }
                public string Weapon2 { get; set; }
                public string Weapon1Levels { get; set; }
                public string Weapon2Levels { get; set; }
                /// <summary>
                /// Starts empty so that HasChallengers is false until the server sends a value.
                /// </summary>
                public string Challengers { get; set; } = "";
                public string PublicId { get; set; }
                public Rewards Rewards { get; set; }

                public bool HasChallengers {
                    get {
                        // Any non-empty string counts, whatever its contents.
                        return Challengers.Length > 0;
                    }
                }
            }

            public sealed class Enemies {
                public IList<ShooterUser> EnemiesList { get; set; } = new List<ShooterUser>();
            }

            public sealed class RewardInfo {
                public int RankMax { get; set; }
                public string Title { get; set; }
                public string Contents { get; set; }
                public string Icon { get; set; }
                public Rewards Rewards { get; set; }
            }

            public sealed class RewardInfos {
                public IList<RewardInfo> RewardInfoList { get; set; } = new List<RewardInfo>();
                public long StartTime { get; set; }
                public long EndTime { get; set; }
                public long CurrentTime { get; set; }
            }

            public sealed class ShopItem {
                public string ItemId { get; set; }
                public int ItemCount { get; set; }
                public string ItemTitle { get; set; }
                public string ItemIcon { get; set; }
                public long PriceCount { get; set; }
                public bool IsConsumables { get; set; }
            }

            public sealed class ShopItems {
                public IList<ShopItem> ShopItemList { get; set; } = new List<ShopItem>();
            }

            public sealed class Consume {
                public bool Done { get; set; }
            }
        }

        /// <summary>
        /// Which sections are filled depends on Code; the values of Code are not defined in this
        /// type.
        /// </summary>
        public uint Code { get; set; }
        public long RewardRank { get; set; }
        public Types.Rewards Rewards { get; set; }
        public Types.ShooterUser Player { get; set; }
        public Types.Enemies Enemies { get; set; }
        public Types.RewardInfos RewardInfos { get; set; }
        public Types.ShopItems ShopItems { get; set; }
        public Types.Consume Consume { get; set; }

        /// <summary>
        /// Checks only the top-level Rewards; a user's own rewards are under Player.Rewards.
        /// </summary>
        public bool HasRewards {
            get {
                return Rewards != null;
            }
        }
    }
}
