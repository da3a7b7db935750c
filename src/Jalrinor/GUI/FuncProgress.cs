using UnityEngine;

namespace Jalrinor.GUI {
    /// <summary>
    /// A progress ring: each frame it reads theData into value and onto a UIProgressBar of its
    /// object, if there is one.
    /// </summary>
    public class FuncProgress : MonoBehaviour {
        public FuncData<float> theData;
        public float value;

        void Update() {
            if ( theData == null || theData.func == null ) {
                return;
            }
            value = theData.func();
            var bar = GetComponent<UIProgressBar>();
            if ( bar != null ) {
                bar.value = value;
            }
        }
    }
}
