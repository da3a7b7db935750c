using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// A named waypoint of the mission terrain (its id is the object's name); it may carry a cover.
    /// </summary>
    public class MissionPoint : MonoBehaviour {
    }
}
