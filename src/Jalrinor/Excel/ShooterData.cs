using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using Jalrinor.Cs;
using Jalrinor.Datas.Sqlites.Orm.Attributes;
using Jalrinor.Events;
using UnityEngine;

namespace Jalrinor.Excel {
    /// <summary>
    /// The game's tables (Resources/ShooterData.json, one array of rows per row class) and the
    /// player's share of them: rows changed through Update or UpdateItemInfo are kept in a save
    /// file under Application.persistentDataPath and laid over the tables on the next load.
    /// </summary>
    public class ShooterData {
        public const string DATA_PATH = "ShooterData";
        public const string SAVE_FILE = "ShooterData.save.json";
        public const string ID_BUCKS = "item01";
        public const string ID_COINS = "item02";
        public const string ID_ENERGY = "item03";
        public const string ID_EXTRA_SLOT = "extra_slot";
        public const string ID_RANDOM_SKILL = "random_skill";

        /// <summary>
        /// An item event: NotEnough when the price item of itemInfo runs short.
        /// </summary>
        public class ItemInfoEvent : IEvent {
            public enum Type {
                NotEnough
            }

            public ItemInfoEvent.Type type;
            public ItemInfo itemInfo;

            public ItemInfoEvent( ItemInfo itemInfo, ItemInfoEvent.Type type ) {
                this.itemInfo = itemInfo;
                this.type = type;
            }
        }

        private static readonly object sync = new object();
        private static ShooterData instance;

        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        private readonly Dictionary<System.Type, IList> tables = new Dictionary<System.Type, IList>();
        private readonly Dictionary<System.Type, FieldInfo> keys = new Dictionary<System.Type, FieldInfo>();
        // Rows the player changed, by table name and key; written whole to the save file.
        private readonly Dictionary<string, Dictionary<string, object>> changed = new Dictionary<string, Dictionary<string, object>>();
        private readonly object locker = new object();

        public static ShooterData Instance {
            get {
                lock ( sync ) {
                    if ( instance == null ) {
                        instance = new ShooterData();
                        instance.Load();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Drops the loaded tables, so the next Instance reads the data and the save file again
        /// (as a restart of the game does).
        /// </summary>
        public static void Reload() {
            lock ( sync ) {
                instance = null;
            }
        }

        public static string SavePath {
            get { return Path.Combine( Application.persistentDataPath, SAVE_FILE ); }
        }

        public T GetDataItem<T>( string id ) where T : class {
            if ( id == null ) {
                return null;
            }
            lock ( locker ) {
                IList table;
                if ( !tables.TryGetValue( typeof( T ), out table ) ) {
                    return null;
                }
                int index = IndexOf( table, typeof( T ), id );
                return index >= 0 ? (T)table[index] : null;
            }
        }

        public List<T> SelectAll<T>() {
            lock ( locker ) {
                IList table;
                if ( !tables.TryGetValue( typeof( T ), out table ) ) {
                    return new List<T>();
                }
                return new List<T>( (List<T>)table );
            }
        }

        /// <summary>
        /// Copies of the AI rows of the current mission (GameContext.tmp_current_mission), each
        /// with a copy of its character; null when the mission has none.
        /// </summary>
        public List<AIInfo> GetMissionAIInfos() {
            string missionId = GameContext.Instance.tmp_current_mission;
            List<AIInfo> rs = new List<AIInfo>();
            List<AIInfo> all = SelectAll<AIInfo>();
            for ( int i = 0; i < all.Count; i++ ) {
                if ( all[i].mission_id == missionId ) {
                    AIInfo aiInfo = ClassHelper.DeepClone( all[i] );
                    aiInfo.characterInfo = ClassHelper.DeepClone( GetDataItem<CharacterInfo>( aiInfo.character_id ) );
                    rs.Add( aiInfo );
                }
            }
            return rs.Count > 0 ? rs : null;
        }

        public List<WeaponInfo> GetWeaponInfos( int type ) {
            return SelectAll<WeaponInfo>().FindAll( w => w.type == type );
        }

        public WeaponInfo GetWeaponInfo( string id ) {
            return GetDataItem<WeaponInfo>( id );
        }

        public WeaponInfo Weapon1() {
            return GetWeaponInfo( GameContext.Instance.player_weapon1 );
        }

        public WeaponInfo Weapon2() {
            return GetWeaponInfo( GameContext.Instance.player_weapon2 );
        }

        /// <summary>
        /// The support weapon the mission lends the player, or null.
        /// </summary>
        public WeaponInfo GetTriedWeaponInfo( MissionInfo mission ) {
            if ( mission == null || string.IsNullOrEmpty( mission.support ) ) {
                return null;
            }
            return GetWeaponInfo( mission.support );
        }

        /// <summary>
        /// The first weapon in table order the player does not own, or null.
        /// </summary>
        public WeaponInfo GetNotOwnedWeapon() {
            return SelectAll<WeaponInfo>().Find( w => !w.isOwned );
        }

        /// <summary>
        /// The first weapon not owned whose level lock the player's level has reached and that
        /// was not announced yet (limit_unlocked still clear); it is marked isNewUnlock.
        /// </summary>
        public WeaponInfo GetNewUnlock() {
            int level = GameContext.Instance.player_level;
            WeaponInfo weapon = SelectAll<WeaponInfo>().Find( w => !w.isOwned && !w.limit_unlocked && w.limit_level > 0 && w.limit_level <= level );
            if ( weapon != null ) {
                weapon.isNewUnlock = true;
            }
            return weapon;
        }

        /// <summary>
        /// The group (from 1) of the last unlocked mission in table order.
        /// </summary>
        public int GetLatestMissionGroup() {
            int group = 1;
            List<MissionInfo> missions = SelectAll<MissionInfo>();
            for ( int i = 0; i < missions.Count; i++ ) {
                if ( !missions[i].is_locked ) {
                    group = missions[i].mission_group;
                }
            }
            return group;
        }

        // The mission before this one in the table; the first mission where none stands before it.
        public MissionInfo GetLastMissionInfo( string missionId ) {
            List<MissionInfo> missions = SelectAll<MissionInfo>();
            int index = missions.FindIndex( m => m.ID == missionId );
            return index > 0 ? missions[index - 1] : missions[0];
        }

        public MissionInfo GetNextMissionInfo( string missionId ) {
            List<MissionInfo> missions = SelectAll<MissionInfo>();
            int index = missions.FindIndex( m => m.ID == missionId );
            return index >= 0 && index < missions.Count - 1 ? missions[index + 1] : null;
        }

        /// <summary>
        /// Stars of every mission: the best count of tasks finished in a win.
        /// </summary>
        public int GetMissionStarCount() {
            int stars = 0;
            List<MissionInfo> missions = SelectAll<MissionInfo>();
            for ( int i = 0; i < missions.Count; i++ ) {
                stars += missions[i].finished_task_count;
            }
            return stars;
        }

        public bool IsNeedDownload( int group ) {
            MissionGroup missionGroup = GetDataItem<MissionGroup>( group.ToString( CultureInfo.InvariantCulture ) );
            return missionGroup != null && !string.IsNullOrEmpty( missionGroup.download_urls );
        }

        public bool IsDownloaded( int group ) {
            MissionGroup missionGroup = GetDataItem<MissionGroup>( group.ToString( CultureInfo.InvariantCulture ) );
            return missionGroup == null || missionGroup.isDownloaded();
        }

        /// <summary>
        /// The row of the player's level.
        /// </summary>
        public Levelup GetLevelup() {
            return LevelupAt( GameContext.Instance.player_level - 1 );
        }

        /// <summary>
        /// The row of the level before the player's.
        /// </summary>
        public Levelup GetLastLevelup() {
            return LevelupAt( GameContext.Instance.player_level - 2 );
        }

        public ItemInfo GetItemInfo( string id ) {
            return GetDataItem<ItemInfo>( id );
        }

        /// <summary>
        /// The currency item that item id is paid with.
        /// </summary>
        public ItemInfo GetCostItemInfo( string id ) {
            ItemInfo item = GetItemInfo( id );
            return item != null ? GetItemInfo( item.price ) : null;
        }

        public ItemInfo GetEnergyInfo() {
            return GetItemInfo( ID_ENERGY );
        }

        public ItemInfo GetExtraSlot() {
            return GetItemInfo( ID_EXTRA_SLOT );
        }

        public ItemInfo GetRandomSkill() {
            return GetItemInfo( ID_RANDOM_SKILL );
        }

        public SkillInfo GetSkillInfo( string id ) {
            return GetDataItem<SkillInfo>( id );
        }

        /// <summary>
        /// One of the skills not sold in packs (the random extra skill of a mission).
        /// </summary>
        public SkillInfo RandomSkill() {
            return RandomOf( SelectAll<SkillInfo>().FindAll( s => !s.buyable ) );
        }

        /// <summary>
        /// One of the skills sold in packs.
        /// </summary>
        public SkillInfo RandomBuySkill() {
            return RandomOf( SelectAll<SkillInfo>().FindAll( s => s.buyable ) );
        }

        /// <summary>
        /// Label markup that shows the sprite of an atlas icon ("UI/All0.gold_02" gives
        /// ":gold_02:").
        /// </summary>
        public string GetEmotionStr( string icon ) {
            if ( string.IsNullOrEmpty( icon ) ) {
                return string.Empty;
            }
            return ":" + icon.Substring( icon.LastIndexOf( '.' ) + 1 ) + ":";
        }

        /// <summary>
        /// Adds delta (negative to take) to the item's count for reason ("Use", "Buy", "Reward",
        /// "Video", "Mission"); save writes the save file now (otherwise the change is written
        /// with the next save), post posts the item through EventManager.
        /// </summary>
        public void UpdateItemInfo( string reason, ItemInfo item, int delta, bool save, bool post ) {
            if ( item == null ) {
                throw new ArgumentNullException( "item", "UpdateItemInfo(" + reason + ") without an item" );
            }
            lock ( locker ) {
                item.count += delta;
                Keep( item, save );
            }
            if ( post ) {
                EventManager.Instance.Post( item );
            }
        }

        public void UpdateItemInfo( string reason, string itemId, int delta, bool save, bool post ) {
            UpdateItemInfo( reason, KnownItem( itemId ), delta, save, post );
        }

        public void UpdateItemInfo( string reason, string itemId, int delta ) {
            UpdateItemInfo( reason, KnownItem( itemId ), delta, true, true );
        }

        /// <summary>
        /// Saves and posts an item whose count the caller changed directly.
        /// </summary>
        public void UpdateItemInfo( string reason, ItemInfo item ) {
            UpdateItemInfo( reason, item, 0, true, true );
        }

        /// <summary>
        /// Pays price_count × count of the price item and adds count of the item, then calls
        /// onBought; short of the price item nothing changes and a NotEnough ItemInfoEvent is
        /// posted. A weapon's item makes the weapon owned. Energy is bought as a fill, which the
        /// buyer's onBought does (EnergyManager.FillEnergy), so none is added here.
        /// </summary>
        public void BuyItemInfo( ItemInfo item, int count, Action<ItemInfo> onBought ) {
            ItemInfo priceItem = GetItemInfo( item.price );
            if ( !Pay( priceItem, item.price_count * count ) ) {
                EventManager.Instance.Post( new ItemInfoEvent( item, ItemInfoEvent.Type.NotEnough ) );
                return;
            }
            if ( item.ID != ID_ENERGY ) {
                UpdateItemInfo( "Buy", item, count, true, true );
            }
            WeaponInfo weapon = GetWeaponInfo( item.ID );
            if ( weapon != null ) {
                weapon.isOwned = true;
                weapon.isNewUnlock = false;
                Update( weapon );
            }
            if ( onBought != null ) {
                onBought( item );
            }
        }

        public void BuyItemInfo( string itemId, int count, Action<ItemInfo> onBought ) {
            BuyItemInfo( KnownItem( itemId ), count, onBought );
        }

        /// <summary>
        /// Buys a weapon on special sale for special_price of special_price_tye; the sale ends.
        /// </summary>
        public void BuySpecial( WeaponInfo weapon, Action<WeaponInfo> onBought ) {
            if ( !Pay( GetItemInfo( weapon.special_price_tye ), weapon.special_price ) ) {
                EventManager.Instance.Post( new ItemInfoEvent( PriceOf( weapon.ID, weapon.special_price_tye, weapon.special_price ), ItemInfoEvent.Type.NotEnough ) );
                return;
            }
            Own( weapon );
            weapon.isSpecialSale = false;
            Update( weapon );
            if ( onBought != null ) {
                onBought( weapon );
            }
        }

        /// <summary>
        /// Early unlock below the weapon's limit_level: pays limit_price_count of limit_price_type
        /// and gives the weapon, then calls onUnlocked with the weapon's item. A weapon already
        /// unlocked or owned costs nothing and goes to onAlreadyUnlocked. Short of the price
        /// item a NotEnough ItemInfoEvent is posted.
        /// </summary>
        public void UnlockWeaponInfo( WeaponInfo weapon, Action<ItemInfo> onUnlocked, Action<ItemInfo> onAlreadyUnlocked ) {
            if ( weapon.isOwned || weapon.limit_unlocked ) {
                if ( onAlreadyUnlocked != null ) {
                    onAlreadyUnlocked( GetItemInfo( weapon.ID ) );
                }
                return;
            }
            if ( !Pay( GetItemInfo( weapon.limit_price_type ), weapon.limit_price_count ) ) {
                EventManager.Instance.Post( new ItemInfoEvent( PriceOf( weapon.ID, weapon.limit_price_type, weapon.limit_price_count ), ItemInfoEvent.Type.NotEnough ) );
                return;
            }
            weapon.limit_unlocked = true;
            Own( weapon );
            Update( weapon );
            if ( onUnlocked != null ) {
                onUnlocked( GetItemInfo( weapon.ID ) );
            }
        }

        /// <summary>
        /// Saves a row (found by its primary key) so that the next load reads it back.
        /// </summary>
        public void Update<T>( T row ) {
            lock ( locker ) {
                Keep( row, true );
            }
        }

        /// <summary>
        /// The items of reward bundle bundleId, each count times its rewardCount; with grant they
        /// are added to the player's items.
        /// </summary>
        public List<RewardInfo> Reward( string bundleId, int count, bool grant ) {
            List<RewardInfo> rs = new List<RewardInfo>();
            List<RewardInfo> rows = SelectAll<RewardInfo>();
            for ( int i = 0; i < rows.Count; i++ ) {
                if ( rows[i].bundle_id == bundleId ) {
                    RewardInfo reward = new RewardInfo();
                    reward.ID = rows[i].ID;
                    reward.bundle_id = bundleId;
                    reward.ItemInfo_ID = rows[i].ItemInfo_ID;
                    reward.rewardCount = rows[i].rewardCount * count;
                    rs.Add( reward );
                }
            }
            if ( grant ) {
                for ( int i = 0; i < rs.Count; i++ ) {
                    UpdateItemInfo( "Reward", rs[i].ItemInfo_ID, rs[i].rewardCount, true, true );
                }
            }
            return rs;
        }

        private void Load() {
            TextAsset asset = Resources.Load( DATA_PATH ) as TextAsset;
            if ( asset == null ) {
                throw new FileNotFoundException( "Resources/" + DATA_PATH + " is missing" );
            }
            using ( JsonDocument doc = JsonDocument.Parse( asset.text ) ) {
                foreach ( JsonProperty table in doc.RootElement.EnumerateObject() ) {
                    System.Type type = RowType( table.Name );
                    tables[type] = (IList)table.Value.Deserialize( typeof( List<> ).MakeGenericType( type ), options );
                }
            }
            if ( File.Exists( SavePath ) ) {
                using ( JsonDocument doc = JsonDocument.Parse( File.ReadAllText( SavePath ) ) ) {
                    foreach ( JsonProperty table in doc.RootElement.EnumerateObject() ) {
                        System.Type type = RowType( table.Name );
                        IList rows;
                        if ( !tables.TryGetValue( type, out rows ) ) {
                            continue;
                        }
                        foreach ( JsonProperty saved in table.Value.EnumerateObject() ) {
                            int index = IndexOf( rows, type, saved.Name );
                            if ( index >= 0 ) {
                                rows[index] = saved.Value.Deserialize( type, options );
                                Changed( type )[saved.Name] = rows[index];
                            }
                        }
                    }
                }
            }
            foreach ( WeaponInfo weapon in SelectAll<WeaponInfo>() ) {
                weapon.Init();
            }
            foreach ( MissionInfo mission in SelectAll<MissionInfo>() ) {
                mission.Init();
            }
        }

        private static System.Type RowType( string name ) {
            System.Type type = typeof( ShooterData ).Assembly.GetType( typeof( ShooterData ).Namespace + "." + name );
            if ( type == null ) {
                throw new InvalidDataException( "ShooterData: no row class for table " + name );
            }
            return type;
        }

        private FieldInfo KeyField( System.Type type ) {
            FieldInfo field;
            if ( !keys.TryGetValue( type, out field ) ) {
                foreach ( FieldInfo f in type.GetFields( BindingFlags.Public | BindingFlags.Instance ) ) {
                    ColumnAttribute column = f.GetCustomAttribute<ColumnAttribute>();
                    if ( column != null && column.IsPrimaryKey ) {
                        field = f;
                        break;
                    }
                }
                if ( field == null ) {
                    throw new InvalidDataException( "ShooterData: " + type.Name + " has no primary key column" );
                }
                keys[type] = field;
            }
            return field;
        }

        private string KeyOf( object row ) {
            return Convert.ToString( KeyField( row.GetType() ).GetValue( row ), CultureInfo.InvariantCulture );
        }

        private int IndexOf( IList table, System.Type type, string id ) {
            FieldInfo field = KeyField( type );
            for ( int i = 0; i < table.Count; i++ ) {
                if ( id == Convert.ToString( field.GetValue( table[i] ), CultureInfo.InvariantCulture ) ) {
                    return i;
                }
            }
            return -1;
        }

        private Dictionary<string, object> Changed( System.Type type ) {
            Dictionary<string, object> rows;
            if ( !changed.TryGetValue( type.Name, out rows ) ) {
                rows = new Dictionary<string, object>();
                changed[type.Name] = rows;
            }
            return rows;
        }

        // Marks a row as the player's; a row given in place of the table's row replaces it.
        // Called under locker.
        private void Keep( object row, bool write ) {
            System.Type type = row.GetType();
            string key = KeyOf( row );
            IList table;
            if ( tables.TryGetValue( type, out table ) ) {
                int index = IndexOf( table, type, key );
                if ( index >= 0 && !ReferenceEquals( table[index], row ) ) {
                    table[index] = row;
                }
            }
            Changed( type )[key] = row;
            if ( write ) {
                Write();
            }
        }

        private void Write() {
            Directory.CreateDirectory( Application.persistentDataPath );
            string tmp = SavePath + ".tmp";
            File.WriteAllText( tmp, JsonSerializer.Serialize( changed, options ) );
            File.Move( tmp, SavePath, true );
        }

        private bool Pay( ItemInfo priceItem, int cost ) {
            lock ( locker ) {
                if ( priceItem == null || priceItem.count < cost ) {
                    return false;
                }
            }
            UpdateItemInfo( "Buy", priceItem, -cost, true, true );
            return true;
        }

        private void Own( WeaponInfo weapon ) {
            weapon.isOwned = true;
            weapon.isNewUnlock = false;
            ItemInfo item = GetItemInfo( weapon.ID );
            if ( item != null ) {
                UpdateItemInfo( "Buy", item, 1, true, true );
            }
        }

        private ItemInfo KnownItem( string itemId ) {
            ItemInfo item = GetItemInfo( itemId );
            if ( item == null ) {
                throw new ArgumentException( "ShooterData: no item " + itemId );
            }
            return item;
        }

        private static ItemInfo PriceOf( string id, string price, int priceCount ) {
            ItemInfo info = new ItemInfo();
            info.ID = id;
            info.price = price;
            info.price_count = priceCount;
            return info;
        }

        private Levelup LevelupAt( int index ) {
            List<Levelup> rows = SelectAll<Levelup>();
            if ( rows.Count == 0 ) {
                return null;
            }
            return rows[Math.Max( 0, Math.Min( index, rows.Count - 1 ) )];
        }

        private static SkillInfo RandomOf( List<SkillInfo> skills ) {
            if ( skills.Count == 0 ) {
                return null;
            }
            return skills[UnityEngine.Random.Range( 0, skills.Count )];
        }

        // The PvP rank badge: one step up for each tenfold better rank, the lowest for unranked.
        public static string GetMilitaryIcon( long rank ) {
            int step = 6;
            for ( long limit = 10; step > 1 && ( rank < 0 || rank >= limit ); limit *= 10 ) {
                step--;
            }
            return "military_0" + step;
        }
    }
}
