// Stand-in for Unity's AnimationState: the playback state of one clip in an Animation.
using System.Collections.Generic;

namespace UnityEngine {
    [System.Serializable]
    public class AnimationState {
        readonly string m_Name;
        readonly float m_Length;
        readonly List<Transform> m_MixingTransforms = new List<Transform>();
        internal float m_Time;
        internal bool m_EndSent;
        internal float m_FadeTarget;
        internal float m_FadeRate;
        internal bool m_Fading;
        internal bool m_StopWhenFaded;

        internal AnimationState( string name, AnimationClip clip ) {
            m_Name = name;
            m_Length = clip.length;
            wrapMode = clip.wrapMode;
            speed = 1f;
        }

        public string name {
            get { return m_Name; }
        }

        public float length {
            get { return m_Length; }
        }

        public float time {
            get { return m_Time; }
            set {
                m_Time = value;
                if ( value < m_Length ) {
                    m_EndSent = false;
                }
            }
        }

        public float normalizedTime {
            get { return m_Length > 0f ? m_Time / m_Length : 0f; }
            set { time = value * m_Length; }
        }

        public float speed { get; set; }
        public WrapMode wrapMode { get; set; }
        public int layer { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }

        // Limits the clip to this bone and its children (recorded; there are no curves to restrict here).
        public void AddMixingTransform( Transform mix ) {
            // There is no recursive flag here, unlike Unity's overload, whose recursive argument
            // defaults to true, and the child transforms are never recorded.
            if ( !m_MixingTransforms.Contains( mix ) ) {
                m_MixingTransforms.Add( mix );
            }
        }

        internal List<Transform> mixingTransforms {
            get { return m_MixingTransforms; }
        }
    }
}
