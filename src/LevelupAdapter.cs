/*
 * Holds scene references to a level label and a reward icon and count.
 */
using UnityEngine;

public class LevelupAdapter : MonoBehaviour
{
    public UILabel level;
    public UISprite rewardIcon;
    public UILabel rewardCount;
}
