using System;
using System.Globalization;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

namespace Jalrinor.Excel {
    /// <summary>
    /// One weapon: table stats, the four upgrade levels (indexes into the *_list columns) and the
    /// player's ownership, unlock and sale flags. Init builds the working stats of the current
    /// levels; power grows by power_up_percent per upgrade level.
    /// </summary>
    [Serializable]
    public class WeaponInfo {
        [Column( IsPrimaryKey = true )]
        public string ID;
        public string name;
        public string icon_id;
        public int type;
        public float power_init;
        public float power_up_percent;
        public int cart;
        public int currentCart;
        public int auto;
        public int auto_dmg;
        public float spe;
        public float dmg_range;
        public string dmg_list;
        public string dmg_extra_list;
        public string cri_list;
        public string rld_list;
        public string acc_list;
        public int dmg_level;
        public int cri_level;
        public int rld_level;
        public int acc_level;
        public string download_url;
        public string model_id;
        public string fire_id1;
        public string fire_id2;
        public string sound;
        public bool isOwned;
        public bool isNewUnlock;
        public bool isSpecialSale;
        public string special_price_tye;
        public int special_price;
        public bool limit_unlocked;
        public int limit_level;
        public string limit_price_type;
        public int limit_price_count;

        // Working stats of the current levels, built by Init.
        public float dmg;
        public float dmg_extra;
        public float cri;
        public float rld;
        public float acc;

        public WeaponInfo() {
        }

        public int power {
            get { return CalcPower( dmg_level + cri_level + rld_level + acc_level ); }
        }

        public int powerMax {
            get { return CalcPower( MaxLevel( dmg_list ) + MaxLevel( cri_list ) + MaxLevel( rld_list ) + MaxLevel( acc_list ) ); }
        }

        public void Init() {
            dmg = ListValue( dmg_list, dmg_level );
            dmg_extra = ListValue( dmg_extra_list, dmg_level );
            cri = ListValue( cri_list, cri_level );
            rld = ListValue( rld_list, rld_level );
            acc = ListValue( acc_list, acc_level );
            currentCart = cart;
        }

        /// <summary>
        /// True while any of the four stats has a level left in its list.
        /// </summary>
        public bool IsUpdatable() {
            return dmg_level < MaxLevel( dmg_list ) || cri_level < MaxLevel( cri_list )
                || rld_level < MaxLevel( rld_list ) || acc_level < MaxLevel( acc_list );
        }

        private int CalcPower( int levels ) {
            // Rounded: float steps such as 180 × 1.3 land just under the whole number.
            return (int)Math.Round( power_init * ( 1.0 + levels * (double)power_up_percent ) );
        }

        private static int MaxLevel( string list ) {
            if ( string.IsNullOrEmpty( list ) ) {
                return 0;
            }
            return list.Split( ',' ).Length - 1;
        }

        private static float ListValue( string list, int level ) {
            if ( string.IsNullOrEmpty( list ) ) {
                return 0;
            }
            string[] values = list.Split( ',' );
            int index = Math.Max( 0, Math.Min( level, values.Length - 1 ) );
            return float.Parse( values[index].Trim(), CultureInfo.InvariantCulture );
        }
    }
}
