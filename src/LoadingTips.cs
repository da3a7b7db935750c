/*
 * Shows a random tip on the loading screen and keeps replacing it with another random tip every 5
 * to 10 seconds while the object exists.
 */
using System.Collections;
using UnityEngine;

public class LoadingTips : MonoBehaviour
{
    public UILabel tipsLabel;
    /// <summary>
    /// Awake replaces this array, so values set in the Inspector never reach the label.
    /// </summary>
    public string[] tips = new string[]{
            "Increase HP and energy limit by level up.",
            "Upgrade weapons and purchase supplies before missions.",
            "Open crate can gain random gun fragments and weapon upgrade fragments.",
            "The bomber can effectively against a wide range of the enemy.",
            "Random effects can be obtained from random boosters.",
            "Package of weapons and supplies are sold in the shop.",
            "Use cards to exchange free supplies and lottery spins.",
            "Upgrade weapons to increase weapon power and supplies damage.",
            "You have one free lottery chance every 12 hours.",
            "Use shield to reduce grenade and rpg damage in the gatlin mode."
        };

    void Awake()
    {
        tips = new[]{
            "Increase HP and energy limit by level up.",
            "Upgrade weapons and purchase supplies before missions.",
            "Open crate can gain random gun fragments and weapon upgrade fragments.",
            "The bomber can effectively against a wide range of the enemy.",
            "Random effects can be obtained from random boosters.",
            "Package of weapons and supplies are sold in the shop.",
            "Use cards to exchange free supplies and lottery spins.",
            "Upgrade weapons to increase weapon power and supplies damage.",
            "You have one free lottery chance every 12 hours.",
            "Use shield to reduce grenade and rpg damage in the gatlin mode."
        };
        // Unity's float Random.Range includes its maximum, so the bound is Length - 0.1 rather
        // than Length; with 10 tips the value lies from 0 to 9.9 and the cast gives an index from
        // 0 to 9. The same tip can come up twice in a row.
        tipsLabel.text = tips[(int)Random.Range(0, tips.Length - 0.1f)];
        StartCoroutine(RandomTips());
    }

    IEnumerator RandomTips()
    {
        while (gameObject != null)
        {
            tipsLabel.text = tips[(int)Random.Range(0, tips.Length - 0.1f)];
            // Each wait is drawn anew, so the gaps between tips vary from 5 to 10 seconds.
            yield return new WaitForSeconds(Random.Range(5f, 10f));
        }
    }
}
