// Stand-in for Unity's TextAsset: the text of a file loaded from a Resources folder.
namespace UnityEngine {
    public class TextAsset : Object {
        readonly string content;

        internal TextAsset( string name, string text ) {
            objectName = name;
            content = text;
        }

        public string text {
            get { return content; }
        }
    }
}
