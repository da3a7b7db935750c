using Jalrinor.Scenes;

namespace Jalrinor.Cs {
    /// <summary>
    /// Base of the scene parameters. GetSceneParam reads SceneManager's store; a scene that was
    /// given none gets a default one, stored for later reads.
    /// </summary>
    public class ShooterSceneParam {
        public static T GetSceneParam<T>( string sceneName ) where T : ShooterSceneParam, new() {
            T param = SceneManager.Instance.GetSceneParam( sceneName ) as T;
            if ( param == null ) {
                param = new T();
                SceneManager.Instance.SetSceneParam( sceneName, param );
            }
            return param;
        }
    }
}
