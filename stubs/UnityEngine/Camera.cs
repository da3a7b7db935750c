// Stand-in for Unity's Camera: the main camera and perspective rays through screen pixels.
using System.Linq;

namespace UnityEngine {
    public class Camera : Behaviour {
        public float fieldOfView = 60f;

        // The first enabled Camera on an active object.
        public static Camera main {
            get { return Engine.Active<Camera>().FirstOrDefault(); }
        }

        public static Camera mainCamera {
            get { return main; }
        }

        // A ray from the camera through the pixel (x, y) of a Screen.width x Screen.height screen, y up.
        public Ray ScreenPointToRay( Vector3 position ) {
            float tanHalf = (float)System.Math.Tan( fieldOfView * 0.5f * Mathf.Deg2Rad );
            float aspect = (float)Screen.width / Screen.height;
            float x = ( 2f * position.x / Screen.width - 1f ) * tanHalf * aspect;
            float y = ( 2f * position.y / Screen.height - 1f ) * tanHalf;
            Vector3 direction = transform.rotation * new Vector3( x, y, 1f );
            return new Ray( transform.position, direction );
        }
    }
}
