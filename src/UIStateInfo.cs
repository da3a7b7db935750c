using UnityEngine;

/// <summary>
/// Button state: isPressed is true while the button is held (NGUI's OnPress message).
/// </summary>
public class UIStateInfo : MonoBehaviour {
    public bool isPressed;

    void OnPress( bool pressed ) {
        isPressed = pressed;
    }
}
