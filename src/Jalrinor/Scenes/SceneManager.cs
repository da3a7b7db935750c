using System.Collections.Generic;
using Jalrinor.Cs;

namespace Jalrinor.Scenes {
    // The parameter objects handed to scenes, by scene name; kept across scene loads.
    public class SceneManager : Singleton<SceneManager> {
        private readonly Dictionary<string, object> sceneParams = new Dictionary<string, object>();

        public object GetSceneParam( string sceneName ) {
            object param;
            sceneParams.TryGetValue( sceneName, out param );
            return param;
        }

        public void SetSceneParam( string sceneName, object param ) {
            sceneParams[sceneName] = param;
        }
    }
}
