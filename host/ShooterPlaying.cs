/*
 * Lays out a mission scene: the UI handlers and HUD, then prefabs registered with Engine under the
 * paths the game loads, then a terrain of covers and colliders, the player soldier, an optional
 * teammate and the commanders. Soldier builds every combatant from the same bone paths, clip list
 * and hit parts. PreciseHit and BodyMesh give each one a mesh of boxes whose texture map tells
 * body hits from head hits. Cover places a Blindage with an empty BlindageInfo, which the player's
 * three covers then replace. WeaponPrefabs is shared with the menu scene.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Jalrinor.Cs;
using Jalrinor.GUI;
using Jalrinor.Shooter.Skills;
using Jalrinor.UI;
using UnityEngine;

namespace Host {
    public static partial class Scenes {
        /// <summary>
        /// This is the spine bone's path from the soldier root. Soldier hangs the neck and both
        /// hands under it, and ShooterMain's weapon loader finds the player's right hand through it
        /// too.
        /// </summary>
        const string SPINE1 = "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1";

        // Every clip the soldiers' code plays; deaths and transitions last 1 s, the rest 0.5 s.
        static readonly string[] Clips = {
            "idle_01", "idle_02", "idle_03", "idle_04", "idle_05", "idle_06", "idle_07", "idle_08", "idle_09",
            "stand_left", "stand_right", "walk", "stand_run_left", "stand_run_right",
            "crouch2run_right", "run2crouch_left", "crouch_front", "crouch_front_left", "crouch_front_right", "crouch_left", "crouch_right",
            "crouch2stand_left", "crouch2stand_right", "crouch_change_left", "crouch_change_right", "crouch_reload_left", "crouch_reload_right",
            "crouch_shoot_left", "crouch_shoot_right", "crouch_throw_left", "crouch_throw_right", "changeleg_left", "changeleg_left02",
            "changeleg_left03", "changeleg_right", "changeleg_right02", "changeleg_right03", "stand_shoot_left", "stand_shoot_right",
            "stand_shoot2change_left", "stand_shoot2change_right", "stand_change_left", "stand_change_right", "stand_fire_left",
            "stand_fire_right", "stand_reload_left", "stand_reload_right", "stand_throw_left", "stand_throw_right", "stand_RPG_left",
            "stand_RPG_right", "hited_idle_left", "hited_idle_right", "hited_shoot_left", "hited_shoot_right", "TNT_idle_left", "TNT_run_left",
            "special_crouch2dead_back", "special_crouch2dead_left", "special_crouch2dead_right", "special_run2dead_01", "special_stand2dead_back",
            "special_stand2dead_back02", "special_stand2dead_back03", "special_stand2dead_back04", "special_stand2dead_front",
            "special_stand2dead_left", "special_stand2dead_right"
        };

        // A mission: the player behind three covers facing +z, the enemies' spawn covers 20 units ahead,
        // a crate to the left, the ground and a wall behind the enemies, the commanders and the HUD.
        static void ShooterPlaying() {
            // The back key is on from the start: back from play opens the pause screen.
            Add<ShooterUIManager>( "_UI" ).canBack = true;
            // Only the UI manager, action handler and playing handler go on _UI here, fewer than
            // in the menu scene.
            Add<UIActionHandler>( "_UI" );
            Add<PlayingUIHandler>( "_UI" );
            Hud();
            Prefabs();

            Add<MissionTerrain>( "Terrain" );
            // The player's covers sit 3 units apart along x at z 0, and all face +z (turn 0).
            Blindage left = Cover( "Terrain/player_cover_01", new Vector3( -3, 0, 0 ), 0 );
            Blindage middle = Cover( "Terrain/player_cover_02", Vector3.zero, 0 );
            Blindage right = Cover( "Terrain/player_cover_03", new Vector3( 3, 0, 0 ), 0 );
            // The covers are chained left to right through lastBlindage and nextBlindage. Left
            // gets no lastBlindage and right no nextBlindage, so the chain ends at both sides.
            middle.lastBlindage = left;
            middle.nextBlindage = right;
            left.nextBlindage = middle;
            right.lastBlindage = middle;
            // The view from the player's covers, in every mode: 10° up or down, 40° either side.
            Vector2 pitch = new Vector2( -10, 10 ), yaw = new Vector2( -40, 40 );
            // This replaces the empty BlindageInfo that Cover gave each of the three. Vector2 is a
            // struct, so every field gets its own copy of pitch and yaw.
            foreach ( Blindage cover in new Blindage[] { left, middle, right } ) {
                cover.blindageInfo = new AbsBlindage.BlindageInfo { idleEulerXRange = pitch, idleEulerYRange = yaw, aimEulerXRange = pitch,
                    aimEulerYRange = yaw, sniperEulerXRange = pitch, sniperEulerYRange = yaw };
            }
            PlayerBlindageGroup group = Add<PlayerBlindageGroup>( "Terrain" );
            group.defaultBlindage = middle;
            group.playerStart = Go( "Terrain/player_start" ).transform;
            // The start point is 6 units behind the middle cover, on the side away from the
            // enemies.
            group.playerStart.position = new Vector3( 0, 0, -6 );
            // Enemy covers turn 180 to face -z, back toward the player, and each also carries a
            // MissionPoint. spawn_03 at z 12 is the nearest and point_01 at z 24 the farthest.
            Cover( "Terrain/spawn_01", new Vector3( 0, 0, 20 ), 180 ).gameObject.AddComponent<MissionPoint>();
            Cover( "Terrain/spawn_02", new Vector3( 6, 0, 20 ), 180 ).gameObject.AddComponent<MissionPoint>();
            Cover( "Terrain/spawn_03", new Vector3( -4, 0, 12 ), 180 ).gameObject.AddComponent<MissionPoint>();
            Cover( "Terrain/point_01", new Vector3( -8, 0, 24 ), 180 ).gameObject.AddComponent<MissionPoint>();
            Cover( "Terrain/spawn_04", new Vector3( -6, 0, 20 ), 180 ).gameObject.AddComponent<MissionPoint>();
            Cover( "Terrain/point_03", new Vector3( -4, 0, 16 ), 180 ).gameObject.AddComponent<MissionPoint>();
            // point_02 is a MissionPoint only, with no Blindage, at x 10, z 30.
            Go( "Terrain/point_02", typeof( MissionPoint ) ).transform.position = new Vector3( 10, 0, 30 );
            Add<BossBlindageGroup>( "Terrain/boss_covers" );
            Cover( "Terrain/boss_covers/boss_cover_01", new Vector3( 3, 0, 26 ), 180 );
            Cover( "Terrain/boss_covers/boss_cover_02", new Vector3( -3, 0, 26 ), 180 );
            // The teammate's cover is 3 units right of the right player cover and faces +z like
            // the player's covers.
            Add<TeammateBlindageGroup>( "Terrain/teammate_covers" ).defaultBlindage = Cover( "Terrain/teammate_covers/teammate_cover_01", new Vector3( 6, 0, 0 ), 0 );
            // A 2-unit cube whose centre is 1 unit up, so it rests on y 0. It stands left of the
            // enemies' line, at x -10.
            BoxCollider crate = Add<BoxCollider>( "Terrain/crate" );
            crate.gameObject.AddComponent<BackgroundItem>();
            crate.transform.position = new Vector3( -10, 0, 15 );
            crate.center = new Vector3( 0, 1, 0 );
            crate.size = new Vector3( 2, 2, 2 );
            // Every aim that view can take meets the ground or the wall.
            BoxCollider ground = Add<BoxCollider>( "Terrain/ground" );
            // The ground's top face is at y 0 (centre -0.5, height 1). It spans x from -60 to 60
            // and z from -40 to 80.
            ground.center = new Vector3( 0, -0.5f, 20 );
            ground.size = new Vector3( 120, 1, 120 );
            BoxCollider wall = Add<BoxCollider>( "Terrain/wall" );
            // The wall stands from y 0 to y 40 at z 40 and is 120 wide, beyond every cover and
            // point above.
            wall.center = new Vector3( 0, 20, 40 );
            wall.size = new Vector3( 120, 40, 1 );

            Add<Camera>( "PlayerCamera" );
            Add<CameraAction>( "PlayerCamera" );
            // The player is built by Soldier like every enemy, but on the Player layer with the
            // input controller. Its weapons list starts empty at index 0, and weaponBack is the
            // weapon_back path the menu loader also uses.
            GameObject player = Soldier( "player", "Player", typeof( InputSoldierController ) );
            InputSoldierController input = player.GetComponent<InputSoldierController>();
            input.weapons = new System.Collections.Generic.List<AbsWeapon>();
            input.weaponIndex = 0;
            input.weaponBack = Go( "player/Bip001/weapon_back" ).transform;

            // The harbor mission's scene holds a teammate with its gun.
            if ( ShooterSceneParam.GetSceneParam<PlayingSceneParam>( "ShooterPlaying" ).missionInfo.mission_scene == "ShooterMission02" ) {
                // The teammate stands 6 units behind its cover, just as the player start stands
                // behind the middle cover.
                GameObject mate = Soldier( "teammate", "Player", typeof( TeammateSoldierController ) );
                mate.transform.position = new Vector3( 6, 0, -6 );
                // Soldier adds DummyLookAt and LookAt only for an AISoldierController, so the
                // teammate gets them here, with the dummy one disabled as in Soldier.
                mate.AddComponent<DummyLookAt>().enabled = false;
                mate.AddComponent<LookAt>();
                // The gun is instantiated from Resources and takes its stats from ShooterData's
                // Weapon_01 entry.
                AbsWeapon gun = ( (GameObject)UnityEngine.Object.Instantiate( Resources.Load( "Prefabs/Weapon/WP_submachine_01" ) ) ).GetComponent<AbsWeapon>();
                gun.SetWeaponInfo( Jalrinor.Excel.ShooterData.Instance.GetWeaponInfo( "Weapon_01" ) );
                mate.GetComponent<TeammateSoldierController>().weapon = gun;
                // Not drawn from a pool: its recycle item holds nothing, so its body stays lying.
                mate.GetComponent<TeammateSoldierController>().recycleItem = new GameObjectRecycle.GoRecycleItem();
            }
            Go( "_GameCommander", typeof( PlayerCampCommader ), typeof( AICampCommander ), typeof( GameCommander ), typeof( GameManager ) );
            PlayingPanels();
        }

        // The playing, pause, win and lose panels.
        static partial void PlayingPanels();

        static void Hud() {
            string[] widgets = { "war_01_aim01", "war_01_idle01", "war_01_sniper01", "war_01_hit01", "war_01_attacked01", "war_01_boss01",
                "war_01_warning101", "war_01_warning102", "war_01_gun2D_01", "war_01_gun2D_02",
                "war_01_item_01", "war_01_item_02", "war_01_item_03", "war_01_item_ring_01", "war_01_item_ring_02", "war_01_item_ring_03" };
            foreach ( string name in widgets ) {
                Add<UISprite>( "_UI/war_01panel/" + name );
            }
            // Each of the three item rings gets a FuncProgress on top of the sprite the list above
            // gave it, and its background gets a Button call with no UIAction.
            for ( int i = 1; i <= 3; i++ ) {
                Add<FuncProgress>( "_UI/war_01panel/war_01_item_ring_0" + i );
                Button( "_UI/war_01panel/war_01_item_bg_0" + i );
            }
            // These buttons are given a path only, with no UIAction.
            foreach ( string name in new string[] { "war_01_fire_01", "war_01_crouch_01", "war_01_shield_01", "war_01_change_01", "war_01_reload_01",
                "war_01_btn51", "war_01_btn52", "war_01_btn51box", "war_01_btn52box", "war_01_pause_01" } ) {
                Button( "_UI/war_01panel/" + name );
            }
            Add<UIProgressBar>( "_UI/war_01panel/war_01_reload_bar01" );
            // Shown on demand.
            foreach ( string name in new string[] { "war_01_boss01", "war_01_warning101", "war_01_warning102", "war_01_reload_bar01" } ) {
                // These widgets already got their sprite or progress bar above.
                // SetActiveRecursively(false) turns off each object together with all its
                // children.
                Go( "_UI/war_01panel/" + name ).SetActiveRecursively( false );
            }
            Label( "_UI/war_01panel/war_01_combo_01" );
            // The player panel and the two enemy info panels share the anchor, hp bar and name
            // layout. Only enemy_info_02panel also has a load bar.
            foreach ( string name in new string[] { "player_info_01panel", "enemy_info_01panel", "enemy_info_02panel" } ) {
                Add<UIAnchor>( "_UI/" + name );
                Add<UIProgressBar>( "_UI/" + name + "/hp" );
                Label( "_UI/" + name + "/name" );
            }
            Add<UIProgressBar>( "_UI/enemy_info_02panel/load" );
        }

        // The prefabs the mission's data and the combat code name; effects, skill items and masks are blank.
        static void Prefabs() {
            // Four soldier prefabs on the Enermy layer, registered under Prefabs/Enemy/<id>. Only
            // boss_01 gets BossSoldierController.
            foreach ( string id in new string[] { "enemy_01", "enemy_02", "boss_01", "enemy_pvp_01" } ) {
                Engine.RegisterPrefab( "Prefabs/Enemy/" + id, Soldier( id, "Enermy", id == "boss_01" ? typeof( BossSoldierController ) : typeof( AISoldierController ) ) );
            }
            GameObject carrier = Go( "carrier_01", typeof( AICarrierController ) );
            carrier.layer = LayerMask.NameToLayer( "Enermy" );
            // The carrier's agent speed of 3 is half the soldiers' 6.
            carrier.AddComponent<NavMeshAgent>().speed = 3;
            BoxCollider body = carrier.AddComponent<BoxCollider>();
            body.center = new Vector3( 0, 1, 0 );
            body.size = new Vector3( 2, 2, 4 );
            // One hit box that matches the collider: half width 1, half length 2, from y 0 to 2,
            // with u 0.25. So every hit on the carrier reads as body.
            PreciseHit( carrier, new float[,] { { 1, 2, 0, 2, 0.25f } } );
            Engine.RegisterPrefab( "Prefabs/Enemy/carrier_01", carrier );
            GameObject drum = Go( "oil_01" );
            drum.layer = LayerMask.NameToLayer( "Item" );
            drum.AddComponent<OilDrumController>();
            // A 1 × 1.8 × 1 box standing on y 0 (centre 0.9).
            BoxCollider box = drum.AddComponent<BoxCollider>();
            box.center = new Vector3( 0, 0.9f, 0 );
            box.size = new Vector3( 1, 1.8f, 1 );
            Engine.RegisterPrefab( "Prefabs/Item/oil_01", drum );
            WeaponPrefabs();
            Engine.RegisterPrefab( "Prefabs/Weapon/WP_gatling_01", Weapon( "WP_gatling_01", typeof( PlayerGatlinGun ) ) );
            // The missile is a child object of the launcher, taken by path.
            GameObject rpg = Weapon( "WP_RPG_01", typeof( Rpg ) );
            rpg.GetComponent<Rpg>().missile = Go( "WP_RPG_01/missile" );
            // The launcher's stats as its prefab holds them: one rocket, a 0.5 s interval.
            rpg.GetComponent<Rpg>().weaponInfo = new Jalrinor.Excel.WeaponInfo { ID = "WP_RPG_01", cart = 1, currentCart = 1, spe = 6, acc = 100 };
            // This one is registered under Prefabs/Skill, unlike the other guns' Prefabs/Weapon
            // paths.
            Engine.RegisterPrefab( "Prefabs/Skill/WP_RPG_01", rpg );
            Engine.RegisterPrefab( "Prefabs/Weapon/Laser", Go( "Laser", typeof( LineRenderer ) ) );
            Engine.RegisterPrefab( "Prefabs/Skill/Grenade", Go( "Grenade", typeof( GrenadeItem ) ) );
            Engine.RegisterPrefab( "Prefabs/Skill/Bomb", Go( "Bomb", typeof( GrenadeItem ) ) );
            Engine.RegisterPrefab( "Prefabs/Skill/Rocket", Go( "Rocket", typeof( RpgItem ) ) );
            // Each of these gets a bare GameObject named by its full path.
            foreach ( string name in new string[] { "Prefabs/Skill/Projector", "Prefabs/Enemy/TNT_01" } ) {
                Engine.RegisterPrefab( name, new GameObject( name ) );
            }
            // One bare object per EffectType name, registered at Effects/<name>. A new enum value
            // gets its own prefab here without any change to this code.
            foreach ( string name in Enum.GetNames( typeof( Jalrinor.Effect.EffectsManager.EffectType ) ) ) {
                Engine.RegisterPrefab( "Effects/" + name, new GameObject( name ) );
            }
        }

        // The guns' prefabs, which the menus' player model shows too.
        static void WeaponPrefabs() {
            // Five submachine guns, WP_submachine_00 to 04, and then three snipers, WP_sniper_00
            // to 02, each registered under Prefabs/Weapon/ with its own name.
            for ( int i = 0; i <= 4; i++ ) {
                Engine.RegisterPrefab( "Prefabs/Weapon/WP_submachine_0" + i, Weapon( "WP_submachine_0" + i, typeof( SubmachineGun ) ) );
            }
            for ( int i = 0; i <= 2; i++ ) {
                Engine.RegisterPrefab( "Prefabs/Weapon/WP_sniper_0" + i, Weapon( "WP_sniper_0" + i, typeof( SniperGun ) ) );
            }
        }

        static Blindage Cover( string path, Vector3 position, float turn ) {
            Blindage cover = Add<Blindage>( path );
            cover.transform.position = position;
            // The cover turns about y only: 0 faces +z and 180 faces -z. Its BlindageInfo is a
            // fresh default one, and the cover's own transform is used as its shirkerPosition.
            cover.transform.eulerAngles = new Vector3( 0, turn, 0 );
            cover.blindageInfo = new AbsBlindage.BlindageInfo();
            cover.shirkerPosition = cover.transform;
            return cover;
        }

        // A soldier: the bones the code finds by path inside a 2-unit body box, hands in front of it,
        // every clip, and its controller with both hands' pose info.
        static GameObject Soldier( string name, string layer, Type controller ) {
            GameObject go = Go( name );
            go.layer = LayerMask.NameToLayer( layer );
            // The root bone is 1 unit above the soldier's origin. Spine1, Neck and UITag each sit
            // 0.3 above their parent.
            Go( name + "/Bip001" ).transform.localPosition = new Vector3( 0, 1, 0 );
            Go( name + "/" + SPINE1 ).transform.localPosition = new Vector3( 0, 0.3f, 0 );
            Go( name + "/" + SPINE1 + "/Bip001 Neck" ).transform.localPosition = new Vector3( 0, 0.3f, 0 );
            Go( name + "/" + SPINE1 + "/Bip001 Neck/Bip001 Head/UITag" ).transform.localPosition = new Vector3( 0, 0.3f, 0 );
            // The hands are 0.2 either side of Spine1 and 0.6 toward +z.
            Transform right = Go( name + "/" + SPINE1 + "/Bip001 R Hand" ).transform;
            right.localPosition = new Vector3( 0.2f, 0, 0.6f );
            Transform left = Go( name + "/" + SPINE1 + "/Bip001 L Hand" ).transform;
            left.localPosition = new Vector3( -0.2f, 0, 0.6f );
            // The eye is 1.6 up, level with the top of the body hit box below and the bottom of
            // the head box.
            Transform eye = Go( name + "/eye" ).transform;
            eye.localPosition = new Vector3( 0, 1.6f, 0 );
            // The collider is 0.8 wide and deep and runs from y 0 to y 2 (centre 1).
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = new Vector3( 0, 1, 0 );
            box.size = new Vector3( 0.8f, 2, 0.8f );
            // A body box and a head box on it.
            PreciseHit( go, new float[,] { { 0.4f, 0.4f, 0, 1.6f, 0.25f }, { 0.2f, 0.2f, 1.6f, 2, 0.75f } } );
            Animation animation = go.AddComponent<Animation>();
            foreach ( string clip in Clips ) {
                // For example, crouch2stand_left and special_run2dead_01 play once over 1 s, while
                // walk loops at 0.5 s. Any name holding a 2, such as idle_02 or changeleg_left02,
                // also matches.
                bool once = clip.StartsWith( "special" ) || clip.Contains( "2" );
                animation.AddClip( new AnimationClip( once ? 1f : 0.5f, once ? WrapMode.Once : WrapMode.Loop ), clip );
            }
            go.AddComponent<CombatantAnimation>();
            go.AddComponent<NavMeshAgent>().speed = 6;
            // The cast needs controller to derive from AbsSoldierController. Otherwise it throws
            // InvalidCastException after the component has been added.
            AbsSoldierController soldier = (AbsSoldierController)go.AddComponent( controller );
            // The two pose infos mirror each other: leftInfo holds the gun in the right hand and
            // throws with the left, and rightInfo does the reverse. Both look from the eye.
            soldier.leftInfo = new AbsSoldierController.AnimInfo { handTrans = right, throwHandTrans = left, cameraTrans = eye };
            soldier.rightInfo = new AbsSoldierController.AnimInfo { handTrans = left, throwHandTrans = right, cameraTrans = eye };
            // Only controllers that are AISoldierController or derive from it get the look-at
            // parts here.
            AISoldierController ai = soldier as AISoldierController;
            if ( ai != null ) {
                ai.dummyLookAt = go.AddComponent<DummyLookAt>();
                ai.dummyLookAt.enabled = false;
                ai.lookAt = go.AddComponent<LookAt>();
            }
            return go;
        }

        // The precise-hit parts (the aim reads the AbsItem of the hit's object): a placeholder body of
        // boxes skinned to the root and its texture map's regions.
        static void PreciseHit( GameObject go, float[,] boxes ) {
            SkinnedMeshRenderer skin = go.AddComponent<SkinnedMeshRenderer>();
            // The mesh has one bone, the root itself, so the boxes move with the soldier.
            skin.sharedMesh = BodyMesh( boxes );
            skin.bones = new Transform[] { go.transform };
            TextureMap map = go.AddComponent<TextureMap>();
            // A 2 × 1 texture: texel 0 is green and texel 1 is red, matched below to the body and
            // head regions.
            map.mapTexture = new Texture2D( 2, 1 );
            map.mapTexture.SetPixel( 0, 0, Color.green );
            map.mapTexture.SetPixel( 1, 0, Color.red );
            // regions is a private field and is set by reflection. GetField returns null if
            // TextureMap has no such field, and calling SetValue on that null then throws
            // NullReferenceException.
            typeof( TextureMap ).GetField( "regions", BindingFlags.NonPublic | BindingFlags.Instance ).SetValue( map, new List<TextureMap.Reigon> {
                new TextureMap.Reigon { nameTag = "body", ColorTag = Color.green },
                new TextureMap.Reigon { nameTag = "head", ColorTag = Color.red }
            } );
            // One SkinnedMeshCollider on the same object, plus an empty static collider list.
            SmcHandler smc = go.AddComponent<SmcHandler>();
            smc.skinnedMeshColliders = new List<SkinnedMeshCollider> { go.AddComponent<SkinnedMeshCollider>() };
            smc.staticMeshColliders = new List<StaticMeshCollider>();
        }

        // Boxes given as half width, half length, bottom, top and u; faces wound clockwise seen from
        // outside. A u of 0.25 reads the map's left texel (body), 0.75 the right one (head).
        static Mesh BodyMesh( float[,] boxes ) {
            // Twelve triangles, three indices each, over one box's eight corners.
            int[] faces = { 0, 3, 1, 0, 2, 3, 4, 5, 7, 4, 7, 6, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7 };
            int count = boxes.GetLength( 0 );
            Vector3[] vertices = new Vector3[8 * count];
            Vector2[] uv = new Vector2[8 * count];
            int[] triangles = new int[36 * count];
            BoneWeight[] weights = new BoneWeight[8 * count];
            for ( int i = 0; i < vertices.Length; i++ ) {
                // Vertex i belongs to box i / 8, and its low three bits choose the corner.
                int b = i / 8;
                // Bit 0 picks the -x or +x half width, bit 1 the bottom or top, and bit 2 the -z
                // or +z half length. For example, corner 5 (binary 101) of the head box is (0.2,
                // 1.6, 0.2).
                vertices[i] = new Vector3( ( i & 1 ) == 0 ? -boxes[b, 0] : boxes[b, 0], ( i & 2 ) == 0 ? boxes[b, 2] : boxes[b, 3], ( i & 4 ) == 0 ? -boxes[b, 1] : boxes[b, 1] );
                // Every corner of a box shares the box's u, so the whole box samples one texel.
                uv[i] = new Vector2( boxes[b, 4], 0 );
                // A weight0 of 1, with boneIndex0 left at 0, binds each vertex fully to the single
                // bone, whose bind pose is identity.
                weights[i].weight0 = 1;
            }
            for ( int i = 0; i < triangles.Length; i++ ) {
                // Box b's triangles use corners 8b to 8b+7. With two boxes, indices from 36 onward
                // repeat faces plus 8, so the head's first triangle is 8, 11, 9.
                triangles[i] = faces[i % 36] + i / 36 * 8;
            }
            Mesh mesh = new Mesh();
            mesh.vertices = vertices;
            mesh.uv = uv;
            mesh.triangles = triangles;
            mesh.boneWeights = weights;
            mesh.bindposes = new Matrix4x4[] { Matrix4x4.identity };
            return mesh;
        }

        static GameObject Weapon( string name, Type gun ) {
            GameObject go = Go( name, gun );
            go.layer = LayerMask.NameToLayer( "Weapon" );
            // The fire and bullet points sit 0.3 ahead of the weapon root on +z.
            Go( name + "/Dummy_gun_fire" ).transform.localPosition = new Vector3( 0, 0, 0.3f );
            Go( name + "/Dummy_gun_bullet" ).transform.localPosition = new Vector3( 0, 0, 0.3f );
            return go;
        }
    }
}
