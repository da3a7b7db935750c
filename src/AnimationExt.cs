/*
 * Coroutine helpers that drive a legacy Animation clip by hand. Each frame they advance the clip's
 * normalized time from real time and sample it, optionally calling actions at set points or at the
 * end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public static class AnimationExt {
    /// <summary>
    /// When useTimeScale is false, progress comes from Time.realtimeSinceStartup, so the clip keeps
    /// moving even while Time.timeScale is zero; otherwise the clip is simply played and the
    /// coroutine ends.
    /// </summary>
    public static IEnumerator PlayC(this Animation animation, string name, bool useTimeScale, Action onComplete) {
        if (!useTimeScale) {
            AnimationState _currState = animation[name];
            bool isPlaying = true;
            float _startTime = 0.0f;
            float _progressTime = 0.0f;
            float _timeAtLastFrame = 0.0f;
            float _timeAtCurrentFrame = 0.0f;
            float deltaTime = 0.0f;

            animation.Play(name);
            _timeAtLastFrame = Time.realtimeSinceStartup;
            while (isPlaying) {
                _timeAtCurrentFrame = Time.realtimeSinceStartup;
                deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
                _timeAtLastFrame = _timeAtCurrentFrame;
                _progressTime += deltaTime;
                // Example: a 2 s clip after 0.5 s of progress gets normalizedTime 0.25, and Sample
                // applies that pose at once.
                _currState.normalizedTime = _progressTime / _currState.length;
                animation.Sample();
                // Looping clips restart from zero and never finish; any other wrap mode ends the
                // loop after the frame that reaches the clip length.
                if (_progressTime >= _currState.length) {
                    if (_currState.wrapMode != WrapMode.Loop) {
                        isPlaying = false;
                    } else {
                        _progressTime = 0.0f;
                    }
                }
                yield return new WaitForEndOfFrame();
            }
            yield return null;
            if (onComplete != null) {
                onComplete();
            }
        } else {
            animation.Play(name);
        }
    }

    public static IEnumerator PlayC(this Animation animation, string name, params AnimationListener[] listeners) {
        Queue<AnimationListener> listenersQueue = new Queue<AnimationListener>(listeners);
        AnimationState _currState = animation[name];
        bool isPlaying = true;
        float _startTime = 0.0f;
        float _progressTime = 0.0f;
        float _timeAtLastFrame = 0.0f;
        float _timeAtCurrentFrame = 0.0f;
        float deltaTime = 0.0f;

        animation.Play(name);
        _timeAtLastFrame = Time.realtimeSinceStartup;
        while (isPlaying) {
            _timeAtCurrentFrame = Time.realtimeSinceStartup;
            deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
            _timeAtLastFrame = _timeAtCurrentFrame;
            _progressTime += deltaTime;
            _currState.normalizedTime = _progressTime / _currState.length;
            animation.Sample();
            // Only the head of the queue is checked and at most one listener fires per frame, so
            // listeners must be passed in ascending time order; two listeners due on the same
            // frame fire on consecutive frames.
            if (listenersQueue != null && listenersQueue.Count > 0) {
                var time = listenersQueue.Peek().time;
                // A negative time, as set by the action-only constructor, fires on the first frame
                // that the listener reaches the head of the queue.
                if (_progressTime >= time || time < 0) {
                    var listener = listenersQueue.Dequeue();
                    if (listener.action != null)
                        listener.action();
                }
            }
            if (_progressTime >= _currState.length) {
                if (_currState.wrapMode != WrapMode.Loop) {
                    isPlaying = false;
                } else {
                    _progressTime = 0.0f;
                    // Rebuilding the queue on each loop makes every listener fire again in the
                    // next cycle.
                    listenersQueue = new Queue<AnimationListener>(listeners);
                }
            }
            yield return new WaitForEndOfFrame();
        }
        yield return null;
    }


    public class AnimationListener {
        public float time;
        public Action action;

        public AnimationListener(float time, Action action) {
            this.time = time;
            this.action = action;
        }

        public AnimationListener(Action action) {
            this.time = -1.0f;
            this.action = action;
        }
    }

}
