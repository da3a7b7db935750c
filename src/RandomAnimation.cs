/*
 * Sets each listed clip to loop, then repeatedly crossfades a randomly picked one through the
 * SoldierAnimation and waits for that clip's length.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RandomAnimation : MonoBehaviour {
    public List<string> randomAnims;
    public SoldierAnimation sa;

    void Start() {
        var anim = animation;
        for (int i = 0; i < randomAnims.Count; ++i) {
            anim[randomAnims[i]].wrapMode = WrapMode.Loop;
        }
        StartCoroutine(Random());
    }

    IEnumerator Random() {
        do {
            // A float in the range 0 to Count minus 0.1, truncated, gives an index from 0 to
            // Count-1; with 3 clips, a draw of 2.9 casts to 2.
            string anim = randomAnims[(int)UnityEngine.Random.Range(0f, randomAnims.Count - 0.1f)];
            sa.CrossFade(anim);
            yield return new WaitForSeconds(animation[anim].length);
        } while (gameObject != null);
    }

}
