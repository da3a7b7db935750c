/*
 * Tweens the main texture offset of this object's MeshRenderer material between from and to as
 * UITweener reports progress.
 */
using UnityEngine;

public class TweenUv : UITweener {
    public Vector2 from;
    public Vector2 to;

    private Material material;

    public Vector2 offset {
        get {
            if (material != null) {
                return material.mainTextureOffset;
            } else {
                return Vector2.zero;
            }
        }
        set {
            if (material != null) {
                material.mainTextureOffset = value;
            }
        }
    }

    void Awake() {
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        // Reading .material gives this renderer its own material instance, so the offset change
        // does not affect other renderers.
        material = meshRenderer.material;
    }

    protected override void OnUpdate(float factor, bool isFinished) {
        // A linear mix: factor 0.25 with from (0,0) and to (1,0) gives (0.25,0).
        offset = from * (1f - factor) + to * factor;
    }
}
