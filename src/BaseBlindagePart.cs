using UnityEngine;

/// <summary>
/// A child part of a cover; the cover fills blindage in its Awake.
/// </summary>
public class BaseBlindagePart : MonoBehaviour {
    public AbsBlindage blindage;
}
