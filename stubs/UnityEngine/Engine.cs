// Stand-in for Unity's player loop (stand-in only, not a Unity type): scene registry, life cycle, frames, coroutines, destroy, level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<Component> pending = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<(Type, string, int), List<MethodInfo>> receivers = new Dictionary<(Type, string, int), List<MethodInfo>>();
        static int deferDepth;
        static bool stepping;
        static string pendingLevel;
        internal static bool inEndOfFrame;

        // Builds the objects of a scene by name; Application.LoadLevel calls it inside Engine.Load.
        public static Action<string> sceneBuilder;

        // Set by Application.Quit().
        public static bool quit;

        // One frame: a level load requested outside a frame, clocks, Start, Update, coroutines, LateUpdate, end-of-frame coroutines, destroys, a requested level load.
        public static void Step( float dt ) {
            // Step never reads quit, so frames keep running after Application.Quit, where a Unity
            // player exits. A frame here also sends no FixedUpdate or OnGUI and runs no physics
            // step, unlike Unity's frame.
            if ( stepping ) {
                throw new InvalidOperationException( "Engine.Step called from inside a frame." );
            }
            if ( pendingLevel != null ) {
                DoLoadLevel( pendingLevel );
            }
            stepping = true;
            try {
                Time.frameCount++;
                Time.realtimeD += dt;
                Time.deltaTime = dt * Time.timeScale;
                Time.timeD += Time.deltaTime;
                List<Behaviour> behaviours = LiveBehaviours();
                foreach ( Behaviour b in behaviours ) {
                    if ( !b.started && IsLive( b ) ) {
                        b.started = true;
                        Call( b, "Start" );
                    }
                }
                foreach ( Behaviour b in behaviours ) {
                    if ( b.started && IsLive( b ) ) {
                        Call( b, "Update" );
                    }
                }
                RunCoroutines( false );
                foreach ( Behaviour b in behaviours ) {
                    if ( b.started && IsLive( b ) ) {
                        Call( b, "LateUpdate" );
                    }
                }
                inEndOfFrame = true;
                RunCoroutines( true );
                inEndOfFrame = false;
                // Destroyed objects are removed only after the end-of-frame coroutines have run,
                // so those coroutines still see them. Unity finishes Destroy before rendering,
                // which comes before WaitForEndOfFrame resumes.
                ProcessDestroyQueue();
                if ( pendingLevel != null ) {
                    string level = pendingLevel;
                    stepping = false;
                    DoLoadLevel( level );
                }
            } finally {
                stepping = false;
                inEndOfFrame = false;
            }
        }

        // Steps frames of dt until that much real time has passed.
        public static void Run( float seconds, float dt = 1f / 30 ) {
            double end = Time.realtimeD + seconds - dt * 1e-3;
            while ( Time.realtimeD < end ) {
                Step( dt );
            }
        }

        // A restart: drops every object without messages, the clocks, coroutines, prefabs, the level name and the PlayerPrefs cache.
        public static void Reset() {
            foreach ( GameObject go in objects ) {
                MarkDestroyed( go );
            }
            foreach ( GameObject prefab in prefabs.Values ) {
                MarkDestroyedRecursively( prefab );
            }
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            pending.Clear();
            prefabs.Clear();
            deferDepth = 0;
            stepping = false;
            inEndOfFrame = false;
            pendingLevel = null;
            quit = false;
            Time.Reset();
            Application.loadedLevelName = "";
            PlayerPrefs.DropCache();
        }

        // Runs build as a scene load: Awake/OnEnable wait until build returns, then run in creation order.
        public static void Load( Action build ) {
            deferDepth++;
            try {
                build();
            } catch {
                if ( deferDepth == 1 ) {
                    pending.Clear();
                }
                throw;
            } finally {
                deferDepth--;
            }
            if ( deferDepth == 0 ) {
                Component[] woken = pending.ToArray();
                pending.Clear();
                foreach ( Component c in woken ) {
                    Wake( c );
                }
            }
        }

        // Makes prefab an asset (out of the scene, never updated or found) that Resources.Load(path) returns.
        public static void RegisterPrefab( string path, GameObject prefab ) {
            if ( (object)prefab.transform.parent != null ) {
                prefab.transform.AttachTo( null );
            }
            MarkAsset( prefab );
            prefabs[path] = prefab;
        }

        internal static GameObject FindPrefab( string path ) {
            prefabs.TryGetValue( path, out GameObject prefab );
            return prefab;
        }

        internal static void Register( GameObject go ) {
            objects.Add( go );
        }

        internal static List<GameObject> SceneObjects() {
            return objects;
        }

        // Components of type T on objects active in hierarchy (Behaviours only when enabled).
        internal static IEnumerable<T> Active<T>() where T : Component {
            var found = new List<T>();
            foreach ( GameObject go in objects ) {
                if ( !go.activeInHierarchy ) {
                    continue;
                }
                foreach ( Component c in go.components ) {
                    if ( c is T t && !c.destroyed && ( !( c is Behaviour b ) || b.enabledFlag ) ) {
                        found.Add( t );
                    }
                }
            }
            return found;
        }

        // Calls the method of that name (any access, matching arguments) on every MonoBehaviour of go.
        internal static void SendMessage( GameObject go, string method, params object[] args ) {
            // Unlike Unity's SendMessage, this accepts any number of arguments and logs nothing
            // when no component has a matching method. Unity's default, RequireReceiver, reports
            // an error in that case.
            foreach ( Component c in go.components.ToArray() ) {
                if ( !( c is MonoBehaviour ) || c.destroyed ) {
                    continue;
                }
                foreach ( MethodInfo m in Receivers( c.GetType(), method, args.Length ) ) {
                    if ( Accepts( m, args ) ) {
                        Invoke( m, c, args );
                        break;
                    }
                }
            }
        }

        static List<MethodInfo> Receivers( Type type, string method, int count ) {
            if ( receivers.TryGetValue( ( type, method, count ), out List<MethodInfo> found ) ) {
                return found;
            }
            found = new List<MethodInfo>();
            for ( Type t = type; t != null && t != typeof( object ); t = t.BaseType ) {
                foreach ( MethodInfo m in t.GetMethods( Declared ) ) {
                    if ( m.Name == method && !m.IsGenericMethodDefinition && m.GetParameters().Length == count ) {
                        found.Add( m );
                    }
                }
            }
            receivers[( type, method, count )] = found;
            return found;
        }

        static bool Accepts( MethodInfo m, object[] args ) {
            ParameterInfo[] ps = m.GetParameters();
            for ( int i = 0; i < ps.Length; i++ ) {
                Type pt = ps[i].ParameterType;
                if ( args[i] == null ? pt.IsValueType : !pt.IsInstanceOfType( args[i] ) ) {
                    return false;
                }
            }
            return true;
        }

        // Life cycle ------------------------------------------------------------

        internal static void StartLifeCycle( List<Component> added ) {
            if ( deferDepth > 0 ) {
                pending.AddRange( added );
                return;
            }
            foreach ( Component c in added ) {
                Wake( c );
            }
        }

        static void Wake( Component c ) {
            Behaviour b = c as Behaviour;
            if ( (object)b == null || b.destroyed || b.awoken || !b.gameObject.activeInHierarchy ) {
                return;
            }
            b.awoken = true;
            Call( b, "Awake" );
            RefreshEnabled( b );
        }

        internal static void RefreshEnabled( Behaviour b ) {
            bool live = b.enabledFlag && b.awoken && !b.destroyed && (object)b.gameObject != null && b.gameObject.activeInHierarchy;
            if ( live && !b.enableCalled ) {
                b.enableCalled = true;
                Call( b, "OnEnable" );
            } else if ( !live && b.enableCalled ) {
                b.enableCalled = false;
                Call( b, "OnDisable" );
            }
        }

        internal static List<KeyValuePair<GameObject, bool>> ActiveStates( GameObject root ) {
            var states = new List<KeyValuePair<GameObject, bool>>();
            CollectStates( root, states );
            return states;
        }

        static void CollectStates( GameObject go, List<KeyValuePair<GameObject, bool>> states ) {
            states.Add( new KeyValuePair<GameObject, bool>( go, go.activeInHierarchy ) );
            foreach ( Transform child in go.transform.children ) {
                CollectStates( child.gameObject, states );
            }
        }

        // Sends OnEnable/OnDisable (and a first Awake) to the objects whose activeInHierarchy changed.
        internal static void ApplyActivation( List<KeyValuePair<GameObject, bool>> before ) {
            foreach ( var state in before ) {
                GameObject go = state.Key;
                bool now = go.activeInHierarchy;
                if ( now == state.Value ) {
                    continue;
                }
                foreach ( Component c in go.components.ToArray() ) {
                    Behaviour b = c as Behaviour;
                    if ( (object)b == null || b.destroyed ) {
                        continue;
                    }
                    if ( now && !b.awoken ) {
                        if ( deferDepth > 0 ) {
                            pending.Add( b );
                        } else {
                            Wake( b );
                        }
                        continue;
                    }
                    RefreshEnabled( b );
                    if ( !now && b is MonoBehaviour mb ) {
                        StopCoroutines( mb );
                    }
                }
            }
        }

        static bool IsLive( Behaviour b ) {
            return !b.destroyed && b.enabledFlag && b.awoken && b.gameObject.activeInHierarchy;
        }

        static List<Behaviour> LiveBehaviours() {
            var found = new List<Behaviour>();
            foreach ( GameObject go in objects ) {
                if ( !go.activeInHierarchy ) {
                    continue;
                }
                foreach ( Component c in go.components ) {
                    if ( c is Behaviour b && IsLive( b ) ) {
                        found.Add( b );
                    }
                }
            }
            return found;
        }

        static void Call( Behaviour b, string message ) {
            MethodInfo m = Message( b.GetType(), message );
            if ( m == null ) {
                return;
            }
            object result = Invoke( m, b, null );
            // Any message that returns an IEnumerator, including Awake, Update or OnEnable, is
            // started as a coroutine here. Unity accepts a coroutine only from messages such as
            // Start, and it reports an error for an Update written as one.
            if ( result is IEnumerator routine && b is MonoBehaviour mb && mb.gameObject.activeInHierarchy ) {
                StartCoroutine( mb, routine );
            }
        }

        // The most derived declaration of a parameterless message, public or private.
        static MethodInfo Message( Type type, string name ) {
            if ( messages.TryGetValue( ( type, name ), out MethodInfo found ) ) {
                return found;
            }
            for ( Type t = type; t != null && found == null && t != typeof( object ); t = t.BaseType ) {
                foreach ( MethodInfo m in t.GetMethods( Declared ) ) {
                    if ( m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == 0 ) {
                        found = m;
                        break;
                    }
                }
            }
            messages[( type, name )] = found;
            return found;
        }

        static object Invoke( MethodInfo m, object target, object[] args ) {
            try {
                return m.Invoke( target, args );
            } catch ( TargetInvocationException e ) {
                Debug.LogException( e.InnerException );
                return null;
            }
        }

        // Coroutines ------------------------------------------------------------

        internal static Coroutine StartCoroutine( MonoBehaviour owner, IEnumerator routine ) {
            var co = new Coroutine( owner, routine );
            coroutines.Add( co );
            co.Advance();
            return co;
        }

        internal static void StopCoroutines( MonoBehaviour owner ) {
            foreach ( Coroutine co in coroutines ) {
                if ( ReferenceEquals( co.owner, owner ) ) {
                    co.done = true;
                }
            }
        }

        static void RunCoroutines( bool endOfFrame ) {
            foreach ( Coroutine co in coroutines.ToArray() ) {
                if ( co.done ) {
                    continue;
                }
                if ( co.owner.destroyed || !co.owner.gameObject.activeInHierarchy ) {
                    co.done = true;
                    continue;
                }
                if ( co.Ready( endOfFrame ) ) {
                    co.Advance();
                }
            }
            // A routine that waits on one that ended in this pass resumes in the same frame.
            bool resumed = !endOfFrame;
            while ( resumed ) {
                resumed = false;
                foreach ( Coroutine co in coroutines.ToArray() ) {
                    if ( !co.done && co.wait == Coroutine.Wait.Routine && co.waitFor.done && co.owner.gameObject.activeInHierarchy ) {
                        co.Advance();
                        resumed = true;
                    }
                }
            }
            coroutines.RemoveAll( co => co.done );
        }

        // Destroy ---------------------------------------------------------------

        internal static void QueueDestroy( Object obj ) {
            if ( !destroyQueue.Contains( obj ) ) {
                destroyQueue.Add( obj );
            }
        }

        static void ProcessDestroyQueue() {
            while ( destroyQueue.Count > 0 ) {
                Object[] list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach ( Object obj in list ) {
                    if ( obj.destroyed ) {
                        continue;
                    }
                    if ( obj is GameObject go ) {
                        DestroyHierarchy( go );
                    } else if ( obj is Transform ) {
                        Debug.LogError( "Destroying the Transform of '" + obj.name + "' is not allowed; destroy its GameObject." );
                    } else if ( obj is Component c ) {
                        TearDown( c );
                        c.destroyed = true;
                        c.gameObject.components.Remove( c );
                    } else {
                        obj.destroyed = true;
                    }
                }
            }
        }

        static void DestroyHierarchy( GameObject root ) {
            var all = new List<GameObject>();
            foreach ( var state in ActiveStates( root ) ) {
                all.Add( state.Key );
            }
            foreach ( GameObject go in all ) {
                foreach ( Component c in go.components.ToArray() ) {
                    TearDown( c );
                }
            }
            root.transform.AttachTo( null );
            foreach ( GameObject go in all ) {
                MarkDestroyed( go );
                objects.Remove( go );
            }
        }

        static void TearDown( Component c ) {
            if ( c is Behaviour b && !b.destroyed ) {
                if ( b.enableCalled ) {
                    b.enableCalled = false;
                    Call( b, "OnDisable" );
                }
                if ( b.awoken ) {
                    Call( b, "OnDestroy" );
                }
            }
            if ( c is MonoBehaviour mb ) {
                StopCoroutines( mb );
            }
        }

        static void MarkDestroyed( GameObject go ) {
            go.destroyed = true;
            foreach ( Component c in go.components ) {
                c.destroyed = true;
            }
        }

        static void MarkDestroyedRecursively( GameObject go ) {
            MarkDestroyed( go );
            foreach ( Transform child in go.transform.children ) {
                MarkDestroyedRecursively( child.gameObject );
            }
        }

        static void MarkAsset( GameObject go ) {
            go.isAsset = true;
            objects.Remove( go );
            foreach ( Transform child in go.transform.children ) {
                MarkAsset( child.gameObject );
            }
        }

        // Levels ----------------------------------------------------------------

        internal static void LoadLevel( string name ) {
            pendingLevel = name;
        }

        // Destroys the scene (OnDisable/OnDestroy), then builds the named scene.
        static void DoLoadLevel( string name ) {
            pendingLevel = null;
            // Every root that is not yet destroyed is torn down, with no check for any mark that
            // keeps an object. Unity keeps objects marked with DontDestroyOnLoad across a level
            // load.
            for ( int pass = 0; pass < 4 && objects.Count > 0; pass++ ) {
                foreach ( GameObject go in objects.ToArray() ) {
                    if ( !go.destroyed && (object)go.transform.parent == null ) {
                        DestroyHierarchy( go );
                    }
                }
                objects.RemoveAll( go => go.destroyed );
            }
            destroyQueue.Clear();
            coroutines.RemoveAll( co => co.done || co.owner.destroyed );
            Application.loadedLevelName = name;
            Load( () => {
                if ( sceneBuilder != null ) {
                    sceneBuilder( name );
                }
            } );
        }
    }
}
