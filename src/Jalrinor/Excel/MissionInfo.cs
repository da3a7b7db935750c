using System;
using System.Collections.Generic;
using Jalrinor.Cs;
using Jalrinor.Datas.Sqlites.Orm.Attributes;

namespace Jalrinor.Excel {
    /// <summary>
    /// A mission: its scene, rules and three tasks (ids in tasks), the player's lock and try
    /// flags, and finished_task_count, the best number of tasks finished in a win (its stars).
    /// </summary>
    [Serializable]
    public class MissionInfo {
        [Column( IsPrimaryKey = true )]
        public string ID;
        public string name;
        public int type;
        public int mission_group;
        public int star_limit;
        public bool is_locked;
        public bool isTried;
        public string support;
        public string mission_scene;
        public bool night_vision;
        public int energy_cost;
        public int time;
        public string win_trigger;
        public string lose_trigger;
        public string win_settlement;
        public string tasks;
        public string drop_item1;
        public string drop_item2;
        public string drop_item3;
        public bool item1droped;
        public bool item2droped;
        public bool item3droped;
        public int finished_task_count;
        public List<TaskInfo> taskInfos;

        public MissionInfo() {
        }

        /// <summary>
        /// Builds taskInfos from the ids in tasks, each a copy of its row.
        /// </summary>
        public void Init() {
            taskInfos = new List<TaskInfo>();
            if ( string.IsNullOrEmpty( tasks ) ) {
                return;
            }
            string[] ids = tasks.Split( ',' );
            for ( int i = 0; i < ids.Length; i++ ) {
                TaskInfo task = ShooterData.Instance.GetDataItem<TaskInfo>( ids[i].Trim() );
                if ( task != null ) {
                    TaskInfo copy = ClassHelper.DeepClone( task );
                    copy.isFinished = false;
                    taskInfos.Add( copy );
                }
            }
        }

        /// <summary>
        /// Checks every task now and keeps the best finished count.
        /// </summary>
        public void CalcFinishedTaskCount() {
            if ( taskInfos == null ) {
                Init();
            }
            int finished = 0;
            for ( int i = 0; i < taskInfos.Count; i++ ) {
                if ( taskInfos[i].Calc() ) {
                    finished++;
                }
            }
            finished_task_count = Math.Max( finished_task_count, finished );
        }
    }
}
