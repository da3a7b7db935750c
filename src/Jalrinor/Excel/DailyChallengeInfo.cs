using System;
using Jalrinor.Cs;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

namespace Jalrinor.Excel {
    /// <summary>
    /// A daily challenge: done once the int GameContext value key has risen by goal in total
    /// while registered; claiming it gives reward_count of reward_item.
    /// </summary>
    [Serializable]
    public class DailyChallengeInfo {
        [Column( IsPrimaryKey = true )]
        public string id;
        public int group_id;
        public string description;
        public string key;
        public int goal;
        public int progress;
        public string reward_item;
        public int reward_count;
        public bool is_rewarded;

        public bool isDone {
            get { return progress >= goal; }
        }

        /// <summary>
        /// Starts counting rises of key (once, however often it is called).
        /// </summary>
        public void Register() {
            GameContext.Instance.UnregisterKvListener<int>( key, OnValue );
            GameContext.Instance.RegisterKvListener<int>( key, OnValue );
        }

        /// <summary>
        /// Clears progress and claim for a newly drawn challenge, saves it and starts counting.
        /// </summary>
        public void Reset() {
            progress = 0;
            is_rewarded = false;
            ShooterData.Instance.Update( this );
            Register();
        }

        private void OnValue( string k, int oldValue, int newValue, object[] messages ) {
            if ( newValue > oldValue && !isDone ) {
                progress = Math.Min( goal, progress + newValue - oldValue );
                ShooterData.Instance.Update( this );
            }
        }
    }
}
