/*
 * Drives motion and value components through the test engine's fixed-step clock and checks their
 * state after each run. Each test adds a component with the EngineTest helpers, sets its public
 * fields directly, then calls Engine.Run or Engine.Step and checks transforms, tween offsets or
 * velocities. The last test uses ValueDict on its own, with no engine.
 */
using UnityEngine;
using Xunit;

namespace Shooter.Tests {
    public class MotionTests : EngineTest {
        [Fact]
        public void RotaterRampsUpToItsVelocityAndBackDown() {
            Rotater rotater = Add<Rotater>( "fan" );
            rotater.rotateVelocity = new Vector3( 0, 720, 0 );
            rotater.rotateAcceleration = new Vector3( 0, 360, 0 );
            rotater.rotateDeceleration = new Vector3( 0, 720, 0 );
            rotater.start = true;

            // The velocity starts at zero and gains 360 per second, so one second of 0.1 s steps
            // reaches 360, half the 720 target.
            Engine.Run( 1f, 0.1f );
            Assert.Equal( 360f, rotater.currentRotateVelocity.y, 1 );
            // At that rate two more seconds would give 1080, so reading exactly 720 shows the
            // velocity is capped at rotateVelocity.
            Engine.Run( 2f, 0.1f );
            Assert.Equal( 720f, rotater.currentRotateVelocity.y, 1 );
            Assert.NotEqual( 0f, rotater.transform.localEulerAngles.y );

            // Clearing start switches to deceleration. At 720 per second it takes half a second to
            // fall from 720 to 360 and another half to reach zero. The extra half second in the
            // next run checks that the velocity stays at zero rather than going negative.
            rotater.start = false;
            Engine.Run( 0.5f, 0.1f );
            Assert.Equal( 360f, rotater.currentRotateVelocity.y, 1 );
            Engine.Run( 1f, 0.1f );
            Assert.Equal( 0f, rotater.currentRotateVelocity.y, 1 );
            // The angle is taken once the fan has stopped, so the next second can show that it no
            // longer turns.
            float angle = rotater.transform.localEulerAngles.y;
            Engine.Run( 1f, 0.1f );
            Assert.Equal( angle, rotater.transform.localEulerAngles.y, 3 );
        }

        [Fact]
        public void RotaterSpinsOnXPastNinetyDegrees() {
            Rotater rotater = Add<Rotater>( "wheel" );
            rotater.rotateVelocity = new Vector3( 100, 0, 0 );
            // Starting the current velocity at its target skips the ramp, so the rotation is
            // uniform: 100 degrees per second for 1.5 s gives 150 degrees.
            rotater.currentRotateVelocity = new Vector3( 100, 0, 0 );
            rotater.start = true;

            Engine.Run( 1.5f, 0.1f );
            // Euler angles for an X rotation past 90 come back rewritten, with 150 on X read as 30
            // and 180 on Y and Z. The angle between the two quaternions is the only stable check.
            Assert.InRange( Quaternion.Angle( Quaternion.Euler( 150, 0, 0 ), rotater.transform.localRotation ), 0f, 0.1f );
        }

        [Fact]
        public void TweenUvScrollsItsOwnMaterialFromTo() {
            GameObject go = new GameObject( "water" );
            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            Material shared = new Material();
            renderer.sharedMaterial = shared;
            TweenUv tween = go.AddComponent<TweenUv>();
            tween.from = new Vector2( 0, 0 );
            tween.to = new Vector2( 1, 0.5f );
            tween.duration = 2f;

            // Halfway through the 2 s tween the offset is halfway from from to to: 0.5 on x and
            // 0.25 on y.
            Engine.Run( 1f, 0.05f );
            Assert.Equal( 0.5f, tween.offset.x, 1 );
            Assert.Equal( 0.25f, tween.offset.y, 1 );
            // Running past the duration holds the end value. The unchanged offset on the shared
            // material shows the tween writes only to the renderer's own material.
            Engine.Run( 2f, 0.05f );
            Assert.Equal( 1f, renderer.material.mainTextureOffset.x, 3 );
            Assert.Equal( Vector2.zero, shared.mainTextureOffset );
        }

        [Fact]
        public void Spine1TargetStaysTenUnitsAheadOfTheCamera() {
            Transform camera = new GameObject( "PlayerCamera" ).transform;
            camera.position = new Vector3( 1, 2, 3 );
            // A yaw of 90 turns the camera's forward to +X, so ten units ahead of (1,2,3) gives x
            // 11 and z 3. With the yaw reset, forward is +Z and the target moves to z 13.
            camera.eulerAngles = new Vector3( 0, 90, 0 );
            Spine1Target target = Add<Spine1Target>( "target" );
            target.cameraTransform = camera;

            Engine.Step( 0.02f );
            Assert.Equal( 11f, target.transform.position.x, 3 );
            Assert.Equal( 3f, target.transform.position.z, 3 );
            camera.eulerAngles = Vector3.zero;
            Engine.Step( 0.02f );
            Assert.Equal( 13f, target.transform.position.z, 3 );
        }

        [Fact]
        public void Spine1LookAtTurnsSpine1TowardTheTargetWithItsOffsets() {
            Spine1LookAt look = Add<Spine1LookAt>( "player" );
            look.spine1 = new GameObject( "Bip001 Spine1" ).transform;
            look.fakeSpine1 = new GameObject( "fake" ).transform;
            look.fakeSpine1.position = new Vector3( 0, 1, 0 );
            look.target = new GameObject( "target" ).transform;
            look.target.position = new Vector3( 10, 1, 0 );
            // The position offset lifts spine1 from the fake bone's height of 1 to 1.5. The target
            // lies along +X, a yaw of 90, and the rotation offset adds 10 to give 100 on spine1,
            // while the fake bone keeps the bare 90.
            look.positionOffset = new Vector3( 0, 0.5f, 0 );
            look.rotationOffset = new Vector3( 0, 10, 0 );

            Engine.Step( 0.02f );
            Assert.Equal( 1.5f, look.spine1.position.y, 3 );
            Assert.Equal( 100f, look.spine1.rotation.eulerAngles.y, 2 );
            Assert.Equal( 90f, look.fakeSpine1.rotation.eulerAngles.y, 2 );
        }

        [Fact]
        public void ValueDictKeepsATablePerTypeAndLetsRegisteredAccessorsTakeOver() {
            // Values of different types under one key are kept apart. Setting HP as an int and as
            // a float keeps both, and a key never set reads as the type's default.
            ValueDict values = new ValueDict();
            values.Set( ValueDict.HP, 100 );
            values.Set( ValueDict.HP, 0.5f );
            Assert.Equal( 100, values.Get<int>( ValueDict.HP ) );
            Assert.Equal( 0.5f, values.Get<float>( ValueDict.HP ) );
            Assert.Equal( 0, values.Get<int>( ValueDict.ATK ) );

            int hp = 7;
            // A registered getter and setter replace the table for that key, so Set writes through
            // to the local variable and Get reads it back.
            values.Register<int>( ValueDict.CURRENT_HP, () => hp, v => hp = v );
            values.Set( ValueDict.CURRENT_HP, 3 );
            Assert.Equal( 3, hp );
            Assert.Equal( 3, values.Get<int>( ValueDict.CURRENT_HP ) );

            // POWER is registered with only a getter, so Set has no effect and Get keeps returning
            // 42.
            values.Register<int>( ValueDict.POWER, () => 42 );
            values.Set( ValueDict.POWER, 1 );
            Assert.Equal( 42, values.Get<int>( ValueDict.POWER ) );
        }
    }
}
