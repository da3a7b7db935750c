/*
 * Checks the shot-hit lookup: ShooterHitHelper.Raycast casts a physics ray and returns a typed
 * hit. A collider on a plain layer gives a ShooterRaycastHit at once. A box collider on the
 * "Enermy" layer hands the ray to its SmcHandler, which tests its skinned mesh colliders and, when
 * none is hit, its static mesh colliders. Mesh hits carry the nearest point, the distance and a
 * tag read from the TextureMap color at the hit UV. The helpers build such an enemy in code, and
 * each test steps the engine once before casting.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Shooter.Tests {
    public class HitTests : EngineTest {
        // Two quads facing -z (toward a ray going +z); the second lies 1 unit behind the first.
        static Mesh TwoQuads( float firstU, float secondU ) {
            // Both quads span x and y from -1 to 1, at z 0 and z 1. All four corners of a quad
            // share one U, so any hit on that quad samples the same texel.
            Mesh mesh = new Mesh();
            mesh.vertices = new Vector3[] {
                new Vector3( -1, -1, 0 ), new Vector3( 1, -1, 0 ), new Vector3( 1, 1, 0 ), new Vector3( -1, 1, 0 ),
                new Vector3( -1, -1, 1 ), new Vector3( 1, -1, 1 ), new Vector3( 1, 1, 1 ), new Vector3( -1, 1, 1 )
            };
            mesh.uv = new Vector2[] {
                new Vector2( firstU, 0 ), new Vector2( firstU, 0 ), new Vector2( firstU, 0 ), new Vector2( firstU, 0 ),
                new Vector2( secondU, 0 ), new Vector2( secondU, 0 ), new Vector2( secondU, 0 ), new Vector2( secondU, 0 )
            };
            // The winding 0, 2, 1 / 0, 3, 2 makes each quad's front face point toward -z.
            mesh.triangles = new int[] { 0, 2, 1, 0, 3, 2, 4, 6, 5, 4, 7, 6 };
            return mesh;
        }

        // An enemy on the "Enermy" layer whose box collider hands the ray on to its precise meshes.
        static SmcHandler Soldier( Vector3 bonePosition, out SkinnedMeshCollider skinned, out StaticMeshCollider stat ) {
            GameObject soldier = new GameObject( "soldier" );
            soldier.layer = LayerMask.NameToLayer( "Enermy" );
            BoxCollider box = soldier.AddComponent<BoxCollider>();
            // The box spans x and y from -5 to 5 and z from 0 to 10 around the soldier, large
            // enough to catch rays that then miss every mesh inside.
            box.center = new Vector3( 0, 0, 5 );
            box.size = new Vector3( 10, 10, 10 );
            SmcHandler smc = soldier.AddComponent<SmcHandler>();

            GameObject bone = new GameObject( "bone" );
            bone.transform.position = bonePosition;
            Mesh skin = TwoQuads( 0.25f, 0.75f );
            BoneWeight[] weights = new BoneWeight[8];
            // BoneWeight defaults to bone index 0, so weight0 = 1 ties every vertex fully to the
            // one bone.
            for ( int i = 0; i < weights.Length; i++ ) {
                weights[i].weight0 = 1;
            }
            skin.boneWeights = weights;
            // With an identity bind pose, the posed quads sit at the bone's position. A bone at
            // (0, 0, 5) puts them at z 5 and 6.
            skin.bindposes = new Matrix4x4[] { Matrix4x4.identity };
            GameObject body = new GameObject( "body" );
            body.transform.parent = soldier.transform;
            SkinnedMeshRenderer renderer = body.AddComponent<SkinnedMeshRenderer>();
            renderer.sharedMesh = skin;
            renderer.bones = new Transform[] { bone.transform };
            body.AddComponent<MeshCollider>();
            TextureMap map = body.AddComponent<TextureMap>();
            // A 2 × 1 texture: U 0.25 falls on pixel 0 (red, tag "head") and U 0.75 on pixel 1
            // (green, tag "body").
            map.mapTexture = new Texture2D( 2, 1 );
            map.mapTexture.SetPixel( 0, 0, Color.red );
            map.mapTexture.SetPixel( 1, 0, Color.green );
            // The region list is written into the private field regions by reflection.
            typeof( TextureMap ).GetField( "regions", BindingFlags.NonPublic | BindingFlags.Instance ).SetValue( map, new List<TextureMap.Reigon> {
                new TextureMap.Reigon { nameTag = "head", ColorTag = Color.red },
                new TextureMap.Reigon { nameTag = "body", ColorTag = Color.green }
            } );
            skinned = body.AddComponent<SkinnedMeshCollider>();

            GameObject shield = new GameObject( "shield" );
            shield.transform.parent = soldier.transform;
            Mesh plate = TwoQuads( 0.5f, 0.5f );
            // The shield quads lie at x 2 to 4, z 3 and 4, beside the skinned quads that end at x
            // 1. A ray at x = 3 reaches only the shield.
            plate.vertices = new Vector3[] {
                new Vector3( 2, -1, 3 ), new Vector3( 4, -1, 3 ), new Vector3( 4, 1, 3 ), new Vector3( 2, 1, 3 ),
                new Vector3( 2, -1, 4 ), new Vector3( 4, -1, 4 ), new Vector3( 4, 1, 4 ), new Vector3( 2, 1, 4 )
            };
            shield.AddComponent<MeshFilter>().sharedMesh = plate;
            stat = shield.AddComponent<StaticMeshCollider>();

            smc.skinnedMeshColliders = new List<SkinnedMeshCollider> { skinned };
            smc.staticMeshColliders = new List<StaticMeshCollider> { stat };
            return smc;
        }

        static Ray Forward( float x ) {
            // Starts at z = -10 and heads +z, so the distance to a point is its z plus 10.
            return new Ray( new Vector3( x, 0, -10 ), Vector3.forward );
        }

        [Fact]
        public void SkinnedHitIsPosedByItsBonesAndTaggedByTheRegionOfTheNearestHit() {
            SkinnedMeshCollider skinned;
            StaticMeshCollider stat;
            Soldier( new Vector3( 0, 0, 5 ), out skinned, out stat );
            Engine.Step( 0.02f );

            AbsShooterHit hit;
            // At x = 0.5 the ray crosses both skinned quads, at z 5 and z 6.
            Assert.True( ShooterHitHelper.Raycast( Forward( 0.5f ), out hit ) );
            ShooterSkinnedMeshHit skinHit = Assert.IsType<ShooterSkinnedMeshHit>( hit );
            // Both quads are hit; the stored hit is the nearest, the front quad at z = 5.
            Assert.Equal( 5f, skinHit.point.z, 3 );
            // Distance from the origin at z = -10 to the hit at z = 5 is 15.
            Assert.Equal( 15f, skinHit.distance, 3 );
            // The nearest quad has U 0.25, which maps to red and so "head".
            Assert.Equal( "head", skinHit.hitTag );
            // The hit names the object holding the skinned collider, not the soldier carrying the
            // box.
            Assert.Equal( "body", skinHit.gameObject.name );
        }

        [Fact]
        public void StaticMeshIsTestedWhenNoSkinnedMeshIsHit() {
            SkinnedMeshCollider skinned;
            StaticMeshCollider stat;
            Soldier( new Vector3( 0, 0, 5 ), out skinned, out stat );
            Engine.Step( 0.02f );

            AbsShooterHit hit;
            // x = 3 misses the skinned quads and hits the shield's front quad at z = 3.
            Assert.True( ShooterHitHelper.Raycast( Forward( 3f ), out hit ) );
            ShooterStaticMeshHit staticHit = Assert.IsType<ShooterStaticMeshHit>( hit );
            Assert.Equal( 3f, staticHit.point.z, 3 );
            Assert.Equal( "shield", staticHit.gameObject.name );
        }

        [Fact]
        public void PlainColliderOnAPlainLayerIsHitAtOnce() {
            SkinnedMeshCollider skinned;
            StaticMeshCollider stat;
            Soldier( new Vector3( 0, 0, 5 ), out skinned, out stat );
            GameObject wall = new GameObject( "wall" );
            // A default box collider is one unit wide, so its front face is at z = -5.5, before
            // the soldier's box.
            wall.transform.position = new Vector3( 0, 0, -5 );
            wall.AddComponent<BoxCollider>();
            Engine.Step( 0.02f );

            AbsShooterHit hit;
            Assert.True( ShooterHitHelper.Raycast( Forward( 0.2f ), out hit ) );
            Assert.IsType<ShooterRaycastHit>( hit );
            Assert.Equal( "wall", hit.gameObject.name );
            Assert.Equal( -5.5f, hit.point.z, 3 );
        }

        [Fact]
        public void BackFacesAndMissedTrianglesGiveNoHit() {
            SkinnedMeshCollider skinned;
            StaticMeshCollider stat;
            Soldier( new Vector3( 0, 0, 5 ), out skinned, out stat );
            Engine.Step( 0.02f );
            // Starts beyond the soldier at z = 20 and looks back along -z, so it meets the rear
            // sides of the quads.
            Ray fromBehind = new Ray( new Vector3( 0.5f, 0, 20 ), new Vector3( 0, 0, -1 ) );

            AbsShooterHit hit;
            // x = 1.5 enters the box but passes between the skinned quads (x ≤ 1) and the shield
            // (x ≥ 2), so no hit is returned and hit is null.
            Assert.False( ShooterHitHelper.Raycast( Forward( 1.5f ), out hit ) );
            Assert.Null( hit );
            Assert.False( ShooterHitHelper.Raycast( fromBehind, out hit ) );

            skinned.ignoreBackFaces = false;
            // With back faces allowed the same ray hits.
            Assert.True( ShooterHitHelper.Raycast( fromBehind, out hit ) );
            // The nearest quad seen from behind, the rear one, is stored.
            Assert.Equal( 6f, hit.point.z, 3 );
        }

        [Fact]
        public void NearestPlainColliderBeatsAFartherEnemy() {
            SkinnedMeshCollider skinned;
            StaticMeshCollider stat;
            // The ray passes beside the first soldier's meshes, then a crate, then a second soldier's body.
            Soldier( new Vector3( 0, 0, 5 ), out skinned, out stat );
            // The bone is not parented to the soldier, so moving the soldier to z = 20 leaves the
            // bone at (1.5, 0, 25). The second body's quads then span x 0.5 to 2.5 and do lie on
            // the ray.
            Soldier( new Vector3( 1.5f, 0, 25 ), out skinned, out stat ).transform.position = new Vector3( 0, 0, 20 );
            GameObject crate = new GameObject( "crate" );
            // The crate's front face is at z 14.5, nearer than the second soldier's quads at z 25.
            crate.transform.position = new Vector3( 1.5f, 0, 15 );
            crate.AddComponent<BoxCollider>();
            Engine.Step( 0.02f );

            AbsShooterHit hit;
            Assert.True( ShooterHitHelper.Raycast( Forward( 1.5f ), out hit ) );
            // The first soldier's box is crossed without a mesh hit, and the search goes on to the
            // crate instead of ending there.
            Assert.Equal( "crate", hit.gameObject.name );
            Assert.Equal( 14.5f, hit.point.z, 3 );
        }

        [Fact]
        public void MeshTrianglesBehindTheRayOriginAreNoHit() {
            SkinnedMeshCollider skinned;
            StaticMeshCollider stat;
            Soldier( new Vector3( 0, 0, 5 ), out skinned, out stat );
            Engine.Step( 0.02f );

            // Each ray starts past both quads of its mesh and points away from them.
            List<SkinnedMeshCollider.HitInfo> skinInfos = new List<SkinnedMeshCollider.HitInfo>();
            // The skinned quads end at z 6, behind this origin at z 7.
            Assert.False( skinned.RayCast( new Ray( new Vector3( 0.5f, 0, 7 ), Vector3.forward ), ref skinInfos ) );
            List<StaticMeshCollider.HitInfo> staticInfos = new List<StaticMeshCollider.HitInfo>();
            // The shield quads end at z 4, behind this origin at z 5.
            Assert.False( stat.RayCast( new Ray( new Vector3( 3, 0, 5 ), Vector3.forward ), ref staticInfos ) );
        }

        [Fact]
        public void ExtraLayersAreFilteredByTheMask() {
            SkinnedMeshCollider skinned;
            StaticMeshCollider stat;
            Soldier( new Vector3( 0, 0, 5 ), out skinned, out stat );
            Engine.Step( 0.02f );

            AbsShooterHit hit;
            // Excluding the enemy layer leaves nothing to hit; a mask of that layer's bit alone
            // finds the soldier again.
            Assert.False( ShooterHitHelper.Raycast( Forward( 0.5f ), out hit, LayerHelper.ExceptLayer( "Enermy" ) ) );
            Assert.True( ShooterHitHelper.Raycast( Forward( 0.5f ), out hit, 1 << LayerMask.NameToLayer( "Enermy" ) ) );
        }
    }
}
