// Stand-in for the ad SDK's native side: a hidden object that runs the ad completions on later frames.
using UnityEngine;

internal sealed class AdDispatcher : MonoBehaviour {
}
