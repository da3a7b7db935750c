/*
 * Replays the named clip on this object's Animation every time seconds (10 by default) for as long
 * as the component runs.
 */
using UnityEngine;
using System.Collections;

public class LoopAnimation : MonoBehaviour {

    public string name;
    public float time = 10f;

    void Start() {
        StartCoroutine(PlayC());
    }

    IEnumerator PlayC() {
        while (true) {
            animation.Play(name);
            yield return new WaitForSeconds(time);
        }
    }
}
