/*
 * Drives the animation helpers through the stub engine and checks their timing. Each test puts an
 * Animation on a GameObject, with clips registered as clip0, clip1 and so on in argument order. It
 * then advances time with Engine.Run and asserts on callback counts, clip times or wrap modes. Two
 * tests set Time.timeScale to 0, so whatever they expect to advance must follow real time.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Shooter.Tests {
    /// <summary>
    /// Empty behaviour whose only use here is to host the coroutines returned by PlayC.
    /// </summary>
    public class Runner : MonoBehaviour {
    }

    public class AnimationTests : EngineTest {
        static Animation Clips( GameObject go, params AnimationClip[] clips ) {
            Animation animation = go.AddComponent<Animation>();
            for ( int i = 0; i < clips.Length; i++ ) {
                animation.AddClip( clips[i], "clip" + i );
            }
            return animation;
        }

        [Fact]
        public void PlayCRunsOnRealTimeWhileTheGameIsPausedAndEndsOnce() {
            Runner runner = Add<Runner>( "ui" );
            Animation animation = Clips( runner.gameObject, new AnimationClip( 1f, WrapMode.Once ), new AnimationClip( 1f, WrapMode.Loop ) );
            int done = 0, loopDone = 0;
            // With game time frozen, the expected normalizedTime of 0.5 after half a second of
            // running can only come from real time.
            Time.timeScale = 0;
            runner.StartCoroutine( animation.PlayC( "clip0", false, () => done++ ) );

            Engine.Run( 0.5f, 0.1f );
            Assert.Equal( 0.5f, animation["clip0"].normalizedTime, 1 );
            Engine.Run( 1.5f, 0.1f );
            Assert.Equal( 1, done );

            // A looping clip never reaches an end, so its callback is expected not to fire within
            // three seconds.
            runner.StartCoroutine( animation.PlayC( "clip1", false, () => loopDone++ ) );
            Engine.Run( 3f, 0.1f );
            Assert.Equal( 0, loopDone );
        }

        [Fact]
        public void PlayCListenersFireInTimeOrderOnePerFrame() {
            Runner runner = Add<Runner>( "ui" );
            Animation animation = Clips( runner.gameObject, new AnimationClip( 2f, WrapMode.Once ) );
            List<string> fired = new List<string>();
            Time.timeScale = 0;
            runner.StartCoroutine( animation.PlayC( "clip0",
                new AnimationExt.AnimationListener( () => fired.Add( "now" ) ),
                new AnimationExt.AnimationListener( 0.2f, () => fired.Add( "title" ) ),
                new AnimationExt.AnimationListener( 0.2f, () => fired.Add( "stats" ) ),
                new AnimationExt.AnimationListener( 1.5f, () => fired.Add( "button" ) ) ) );

            // By 0.35 s the listener given no time and both listeners at 0.2 s have fired, in the
            // order they were passed; the one at 1.5 s has not.
            Engine.Run( 0.35f, 0.1f );
            Assert.Equal( new[] { "now", "title", "stats" }, fired );
            Engine.Run( 3f, 0.1f );
            Assert.Equal( new[] { "now", "title", "stats", "button" }, fired );
        }

        [Fact]
        public void LoopAnimationRestartsItsClipEveryPeriod() {
            GameObject go = new GameObject( "radar" );
            Animation animation = Clips( go, new AnimationClip( 5f, WrapMode.Loop ) );
            CombatantAnimation events = go.AddComponent<CombatantAnimation>();
            int starts = 0;
            events.onAnimationStart += name => starts++;
            LoopAnimation loop = go.AddComponent<LoopAnimation>();
            loop.name = "clip0";
            loop.time = 2f;

            // With a period of 2 s over 4.5 s, the clip starts at 0, 2 and 4 s, which gives three
            // starts and a clip time of 0.5 s since the last restart.
            Engine.Run( 4.5f, 0.05f );
            Assert.Equal( 3, starts );
            Assert.Equal( 0.5f, animation["clip0"].time, 1 );
        }

        [Fact]
        public void RandomAnimationCrossFadesClipsOfItsListInLoops() {
            GameObject go = new GameObject( "hostage" );
            // The object stays inactive until randomAnims and sa are assigned, so both components
            // become active with these already set.
            go.active = false;
            Animation animation = Clips( go, new AnimationClip( 1f, WrapMode.Once ), new AnimationClip( 1f, WrapMode.Once ), new AnimationClip( 1f, WrapMode.Once ) );
            SoldierAnimation soldier = go.AddComponent<SoldierAnimation>();
            RandomAnimation random = go.AddComponent<RandomAnimation>();
            random.randomAnims = new List<string> { "clip0", "clip1" };
            random.sa = soldier;
            go.active = true;

            HashSet<string> picked = new HashSet<string>();
            // Forty half-second runs cover 20 s, long enough to expect both listed clips to be
            // picked. clip0 is expected to be switched to Loop, while clip2, which is not listed,
            // keeps Once.
            for ( int i = 0; i < 40; i++ ) {
                Engine.Run( 0.5f, 0.05f );
                picked.Add( soldier.currentAnim );
                Assert.True( animation.IsPlaying( soldier.currentAnim ) );
            }
            Assert.Equal( new HashSet<string> { "clip0", "clip1" }, picked );
            Assert.Equal( WrapMode.Loop, animation["clip0"].wrapMode );
            Assert.Equal( WrapMode.Once, animation["clip2"].wrapMode );
        }
    }
}
