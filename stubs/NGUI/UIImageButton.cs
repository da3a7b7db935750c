// Stand-in for NGUI's UIImageButton: a button that names the sprite to show in each state.
using UnityEngine;

public class UIImageButton : MonoBehaviour {
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
}
