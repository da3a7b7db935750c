// Stand-in for the PvP game server: keeps players, the medal shop and weekly prizes in a file and answers ShooterClientPool's requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using com.veltevia.gameserver.shooter;
using R = com.veltevia.gameserver.shooter.ShooterResponse.Types;

namespace GameServer {
    public class ShooterServer {
        public const long WEEK = 7L * 24 * 3600 * 1000;
        const int ENEMIES = 5;

        // The server's clock in ms (stand-in: a test may set it).
        public static Func<long> clock = () => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        public class Player {
            public string Id, Name, Weapon1, Weapon2, Weapon1Levels, Weapon2Levels;
            public int Level;
            public long Score, Medal;
            public List<string> Challengers = new List<string>();
            // The weekly prize won and not collected yet: its rank, -1 for none.
            public long PrizeRank = -1;
        }

        public class State {
            public List<Player> Players = new List<Player>();
            public long Start, End;
        }

        class Bracket {
            public int RankMax;
            public string Title;
            public R.Reward[] Rewards;
        }

        static readonly Bracket[] brackets = {
            new Bracket { RankMax = 1, Title = "Champion", Rewards = Rewards( "medal", 500, "item01", 100, "Fragment4", 5 ) },
            new Bracket { RankMax = 10, Title = "Top 10", Rewards = Rewards( "medal", 200, "item01", 30, "Fragment3", 3 ) },
            new Bracket { RankMax = 100, Title = "Top 100", Rewards = Rewards( "medal", 100, "item02", 2000, "Fragment3", 1 ) },
            new Bracket { RankMax = 1000, Title = "Top 1000", Rewards = Rewards( "medal", 50, "item02", 500, "Skill_01", 2 ) },
        };

        static readonly R.ShopItem[] shop = {
            Item( "Fragment3", 1, "Fragment 3", "UI/All0.fragment_03", 60, true ),
            Item( "Fragment4", 1, "Fragment 4", "UI/All0.fragment_04", 80, true ),
            Item( "part_frag01", 1, "Part Fragment 1", "UI/All0.part_frag_01", 150, true ),
            Item( "Skill_03", 3, "Rpg Support", "UI/All0.skill_rpg", 40, true ),
            Item( "Weapon_05", 1, "AWP", "UI/All0.gun_05", 400, false ),
        };

        static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };

        readonly string file;
        readonly object sync = new object();
        State state;

        /// <summary>
        /// This stub keeps every player, the medal balances and the prize period in one local
        /// gameserver.json under the given folder. It does not use a remote game server. On the
        /// first run, with no file, it starts from eight seeded players and a period aligned to a
        /// whole week of the clock.
        /// </summary>
        public ShooterServer( string folder ) {
            file = Path.Combine( folder, "gameserver.json" );
            state = File.Exists( file ) ? JsonSerializer.Deserialize<State>( File.ReadAllText( file ), json ) : Seed();
        }

        static State Seed() {
            State s = new State();
            string[] names = { "Viper", "Hawk", "Ghost", "Blaze", "Rook", "Nova", "Flint", "Moss" };
            int[] scores = { 900, 700, 520, 400, 260, 150, 60, 0 };
            for ( int i = 0; i < names.Length; i++ ) {
                s.Players.Add( new Player {
                    Id = "p" + i, Name = names[i], Level = 12 - i, Score = scores[i], Medal = 200,
                    Weapon1 = i < 4 ? "Weapon_04" : "Weapon_01", Weapon2 = i < 2 ? "Weapon_05" : "Weapon_02",
                    Weapon1Levels = string.Format( "{0},{0},{1},{1}", 4 - i / 2, 3 - i / 3 ), Weapon2Levels = "2,2,1,1" } );
            }
            s.Start = clock() / WEEK * WEEK;
            s.End = s.Start + WEEK;
            return s;
        }

        public ShooterResponse Handle( ShooterRequest request ) {
            lock ( sync ) {
                ClosePeriods();
                Player me = Find( request.PublicId );
                ShooterResponse response = new ShooterResponse();
                response.Code = (uint)request.Type;
                switch ( request.Type ) {
                case ShooterRequest.Types.Type.GetShopItems:
                    if ( request.ItemId != null ) {
                        R.ShopItem item = shop.First( i => i.ItemId == request.ItemId );
                        response.Consume = new R.Consume { Done = me.Medal >= item.PriceCount };
                        if ( response.Consume.Done ) {
                            me.Medal -= item.PriceCount;
                        }
                    }
                    response.ShopItems = Shop();
                    break;
                case ShooterRequest.Types.Type.GetRewardInfos:
                    response.RewardInfos = Infos();
                    break;
                case ShooterRequest.Types.Type.GetEnemies:
                    me = AddOrUpdate( request );
                    if ( request.Rewarded && me.PrizeRank >= 0 ) {
                        Bracket b = Won( me.PrizeRank );
                        me.Medal += b.Rewards.Where( r => r.ItemId == "medal" ).Sum( r => r.ItemCount );
                        me.Score += b.Rewards.Where( r => r.ItemId == "score" ).Sum( r => r.ItemCount );
                        me.PrizeRank = -1;
                    } else if ( me.PrizeRank >= 0 ) {
                        response.RewardRank = me.PrizeRank;
                        response.Rewards = new R.Rewards { RewardList = Won( me.PrizeRank ).Rewards.ToList() };
                    }
                    Bundle( response, me );
                    break;
                default:
                    // me beat (PlayerContest) or lost to (EnemiesContest) the player named by ItemId.
                    Player enemy = Find( request.ItemId );
                    Player winner = request.Type == ShooterRequest.Types.Type.PlayerContest ? me : enemy;
                    winner.Medal += MedalReward( winner, winner == me ? enemy : me );
                    winner.Score += 20;
                    if ( !enemy.Challengers.Contains( me.Id ) ) {
                        enemy.Challengers.Add( me.Id );
                    }
                    Bundle( response, me );
                    break;
                }
                if ( me != null ) {
                    response.Player = User( me, me );
                }
                File.WriteAllText( file, JsonSerializer.Serialize( state, json ) );
                return response;
            }
        }

        Player Find( string id ) {
            return state.Players.FirstOrDefault( p => p.Id == id );
        }

        Player AddOrUpdate( ShooterRequest request ) {
            Player me = Find( request.PublicId );
            if ( me == null ) {
                me = new Player { Id = request.PublicId, Name = request.Name ?? "Player", Medal = 100 };
                state.Players.Add( me );
            }
            if ( request.Name != null ) {
                me.Name = request.Name;
            }
            me.Level = request.Level;
            me.Weapon1 = request.Weapon1;
            me.Weapon2 = request.Weapon2;
            me.Weapon1Levels = request.Weapon1Levels;
            me.Weapon2Levels = request.Weapon2Levels;
            return me;
        }

        // At each period's end every ranked player in a bracket wins its prize; a new period starts.
        void ClosePeriods() {
            while ( clock() >= state.End ) {
                foreach ( Player p in state.Players ) {
                    long rank = Rank( p );
                    if ( rank >= 0 && Won( rank ) != null ) {
                        p.PrizeRank = rank;
                    }
                }
                state.Start = state.End;
                state.End += WEEK;
            }
        }

        // Zero-based place by score; -1 for a player who has not scored yet.
        long Rank( Player p ) {
            return p.Score <= 0 ? -1 : state.Players.Count( o => o.Score > p.Score || ( o.Score == p.Score && string.CompareOrdinal( o.Id, p.Id ) < 0 ) );
        }

        static Bracket Won( long rank ) {
            return brackets.FirstOrDefault( b => rank < b.RankMax );
        }

        void Bundle( ShooterResponse response, Player me ) {
            long ranked = state.Players.Count( p => p.Score > 0 );
            Func<Player, long> place = p => Rank( p ) < 0 ? ranked : Rank( p );
            long mine = place( me );
            response.Enemies = new R.Enemies {
                EnemiesList = state.Players.Where( p => p != me ).OrderBy( p => Math.Abs( place( p ) - mine ) ).ThenBy( p => p.Id )
                    .Take( ENEMIES ).Select( p => User( p, me ) ).ToList()
            };
            response.RewardInfos = Infos();
            response.ShopItems = Shop();
        }

        R.ShooterUser User( Player p, Player me ) {
            long medals = p == me ? 0 : MedalReward( me, p );
            return new R.ShooterUser {
                PublicId = p.Id, Name = p.Name, Level = p.Level, Rank = Rank( p ), Score = p.Score, Medal = p.Medal,
                MedalReward = medals, Weapon1 = p.Weapon1, Weapon2 = p.Weapon2, Weapon1Levels = p.Weapon1Levels,
                Weapon2Levels = p.Weapon2Levels, Challengers = string.Join( ",", p.Challengers ),
                Rewards = new R.Rewards { RewardList = Rewards( "medal", (int)medals, "score", 20, "PVP_BOX_01", 1 ).ToList() }
            };
        }

        // Medals for beating an enemy: more for one who has scored more than the winner.
        static long MedalReward( Player winner, Player enemy ) {
            return 10 + Math.Min( 40, Math.Max( 0, enemy.Score - winner.Score ) / 20 );
        }

        R.RewardInfos Infos() {
            return new R.RewardInfos {
                StartTime = state.Start, EndTime = state.End, CurrentTime = clock(),
                RewardInfoList = brackets.Select( b => new R.RewardInfo {
                    RankMax = b.RankMax, Title = b.Title, Icon = "UI/All0.military_0" + ( 6 - Array.IndexOf( brackets, b ) ),
                    Contents = b.RankMax == 1 ? "Rank #1" : "Rank #1 - #" + b.RankMax,
                    Rewards = new R.Rewards { RewardList = b.Rewards.ToList() } } ).ToList()
            };
        }

        static R.ShopItems Shop() {
            return new R.ShopItems { ShopItemList = shop.ToList() };
        }

        static R.Reward[] Rewards( string id1, int n1, string id2, int n2, string id3, int n3 ) {
            return new[] {
                new R.Reward { ItemId = id1, ItemCount = n1, ItemIcon = "UI/All0." + id1 },
                new R.Reward { ItemId = id2, ItemCount = n2, ItemIcon = "UI/All0." + id2 },
                new R.Reward { ItemId = id3, ItemCount = n3, ItemIcon = "UI/All0." + id3 },
            };
        }

        static R.ShopItem Item( string id, int count, string title, string icon, long price, bool consumable ) {
            return new R.ShopItem { ItemId = id, ItemCount = count, ItemTitle = title, ItemIcon = icon, PriceCount = price, IsConsumables = consumable };
        }
    }
}
