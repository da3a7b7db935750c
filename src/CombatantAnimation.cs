/*
 * Wraps a legacy Animation component for a combatant. It caches the component on Awake, crossfades
 * clips while recording the current one, and hands out one Rx subject per clip name, plus start
 * and end events raised through AnimationStart and AnimationEnd.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;

public class CombatantAnimation : MonoBehaviour {

    public Animation selfAnimation;
    public string currentAnim;
    protected Dictionary<string, Subject<AnimationState>> allTimeSubjects = new Dictionary<string, Subject<AnimationState>>();
    protected Dictionary<string, Subject<AnimationState>> endSubjects = new Dictionary<string, Subject<AnimationState>>();

    public delegate void OnAnimationStart(string name);
    public event OnAnimationStart onAnimationStart;
    public delegate void OnAnimationEnd(string name);
    public event OnAnimationEnd onAnimationEnd;

    /// <summary>
    /// Subjects are created on first request and kept, so repeated calls with the same name return
    /// the same subject; end subjects live in a separate dictionary.
    /// </summary>
    public virtual IObservable<AnimationState> GetObservable(string animationName) {
        Subject<AnimationState> subject = new Subject<AnimationState>();
        if (!allTimeSubjects.TryGetValue(animationName, out subject)) {
            subject = new Subject<AnimationState>();
            allTimeSubjects.Add(animationName, subject);
        }
        return subject;
    }

    public virtual IObservable<AnimationState> GetEndObservable(string animationName) {
        Subject<AnimationState> subject = new Subject<AnimationState>();
        if (!endSubjects.TryGetValue(animationName, out subject)) {
            subject = new Subject<AnimationState>();
            endSubjects.Add(animationName, subject);
        }
        return subject;
    }

    public virtual void Awake() {
        // Uses the legacy animation shortcut for the Animation on the same GameObject.
        this.selfAnimation = this.animation;
    }

    public virtual void AnimationStart(string name) {
        if (onAnimationStart != null) {
            onAnimationStart(name);
        }
    }

    public virtual void AnimationEnd(string name) {
        if (onAnimationEnd != null) {
            onAnimationEnd(name);
        }
    }
    //防止混淆
    public AnimationState GetAnim(string name) {
        return selfAnimation[name];
    }

    public virtual void CrossFade(string name) {
        // Clips longer than 0.3 s fade over 0.3 s and shorter ones over 0.1 s; for example, a 0.5
        // s clip gets 0.3 and a 0.2 s clip gets 0.1.
        if (selfAnimation[name].length > 0.3f) {
            selfAnimation.CrossFade(name, 0.3f);
        } else {
            selfAnimation.CrossFade(name, 0.1f);
        }
        currentAnim = name;
    }

    public virtual void CrossFade(string name, float fadeLength) {
        selfAnimation.CrossFade(name, fadeLength);
        currentAnim = name;
    }

    /// <summary>
    /// Unlike CrossFade, Blend leaves currentAnim unchanged.
    /// </summary>
    public virtual void Blend(string name) {
        selfAnimation.Blend(name);
    }

}
