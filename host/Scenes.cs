using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.UI;
using UnityEngine;

namespace Host {
    /// <summary>
    /// Unity's part for the game: builds the objects each scene holds, runs the frames and turns
    /// typed input into the events NGUI's event system would send.
    /// </summary>
    public static partial class Scenes {
        // Seconds of frames run after each input, so the coroutines it starts move on.
        public const float SETTLE = 0.1f;
        public const float FRAME = 1f / 30;

        static Dictionary<UILabel, string> shown = new Dictionary<UILabel, string>();

        // Opens a scene as the game starts it; ShooterPlaying takes the mission to play.
        public static void Open( string scene, string missionId ) {
            Engine.sceneBuilder = Build;
            com.veltevia.gameserver.shooter.ShooterClientPool.server = new GameServer.ShooterServer( Application.persistentDataPath ).Handle;
            if ( missionId != null ) {
                MissionInfo mission = ShooterData.Instance.GetDataItem<MissionInfo>( missionId );
                if ( mission == null ) {
                    throw new ArgumentException( "no mission " + missionId );
                }
                ShooterSceneParam.GetSceneParam<PlayingSceneParam>( "ShooterPlaying" ).missionInfo = mission;
            }
            shown.Clear();
            Application.LoadLevel( scene );
            Engine.Run( SETTLE, FRAME );
        }

        static void Build( string scene ) {
            switch ( scene ) {
            case "ShooterMain":
                ShooterMain();
                break;
            case "ShooterLoading":
            case "ShooterLoadingMission":
                ShooterLoading();
                break;
            case "ShooterPlaying":
                ShooterPlaying();
                break;
            default:
                throw new ArgumentException( "no scene " + scene );
            }
        }

        public static void Command( string line ) {
            string[] words = line.Trim().Split( new char[] { ' ' }, 2 );
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch ( words[0] ) {
            case "tap":
            case "press":
            case "release":
                // NGUI sends no event to an object that is not active, nor through a collider turned off.
                GameObject go = Find( arg );
                if ( !go.activeInHierarchy ) {
                    Console.WriteLine( "refused: " + arg + " is not active" );
                    return;
                }
                Collider collider = go.GetComponent<Collider>();
                if ( collider != null && !collider.enabled ) {
                    Console.WriteLine( "refused: " + arg + " has its collider off" );
                    return;
                }
                if ( words[0] == "tap" ) {
                    UIActionHandler.Instance.Tap( go );
                } else {
                    UIActionHandler.Instance.Press( go, words[0] == "press" );
                }
                break;
            case "back":
                ShooterUIManager.Instance.Back();
                break;
            case "type":
                string[] t = arg.Split( new char[] { ' ' }, 2 );
                Find( t[0] ).GetComponent<UILabel>().text = t.Length > 1 ? t[1] : "";
                break;
            case "drag":
                string[] d = arg.Split( ' ' );
                Drag( new Vector2( Number( d[0] ), Number( d[1] ) ) );
                break;
            case "wait":
                Engine.Run( Number( arg ), FRAME );
                return;
            default:
                throw new ArgumentException( "unknown command " + words[0] );
            }
            Engine.Run( SETTLE, FRAME );
        }

        // The current UI state and every label whose text changed since the last report.
        public static string Report() {
            StringBuilder sb = new StringBuilder();
            sb.Append( "state: " ).Append( ShooterUIManager.Instance.currentStateName ).Append( '\n' );
            foreach ( UILabel label in Resources.FindObjectsOfTypeAll<UILabel>() ) {
                string old;
                if ( ( !shown.TryGetValue( label, out old ) || old != label.text ) && label.text.Length > 0 ) {
                    sb.Append( "  " ).Append( Path( label.transform ) ).Append( ": " ).Append( label.text ).Append( '\n' );
                }
                shown[label] = label.text;
            }
            return sb.ToString();
        }

        // An object by name, or by a path from a named object ("row/btn") for one inside a list row.
        public static GameObject Find( string name ) {
            string[] path = name.Split( new char[] { '/' }, 2 );
            GameObject go = GameObjectPool.Instance.Find( path[0] );
            if ( go != null && path.Length > 1 ) {
                Transform child = go.transform.Find( path[1] );
                go = child == null ? null : child.gameObject;
            }
            if ( go == null ) {
                throw new ArgumentException( "no object " + name );
            }
            return go;
        }

        // NGUI sends OnDrag(GameObject, Vector2) to the scripts that handle dragging on the screen.
        static void Drag( Vector2 delta ) {
            foreach ( MonoBehaviour mb in Resources.FindObjectsOfTypeAll<MonoBehaviour>() ) {
                MethodInfo m = mb.GetType().GetMethod( "OnDrag", new Type[] { typeof( GameObject ), typeof( Vector2 ) } );
                if ( m != null && mb.gameObject.activeInHierarchy ) {
                    m.Invoke( mb, new object[] { null, delta } );
                }
            }
        }

        static float Number( string s ) {
            return float.Parse( s, CultureInfo.InvariantCulture );
        }

        static string Path( Transform t ) {
            return t.parent == null ? t.name : Path( t.parent ) + "/" + t.name;
        }

        // The object at a '/' path from a scene root, made with its parents where missing.
        public static GameObject Go( string path, params Type[] components ) {
            string[] names = path.Split( '/' );
            Transform t = null;
            foreach ( string name in names ) {
                Transform child = t == null ? Root( name ) : t.Find( name );
                if ( child == null ) {
                    child = new GameObject( name ).transform;
                    if ( t != null ) {
                        child.parent = t;
                    }
                }
                t = child;
            }
            foreach ( Type type in components ) {
                if ( t.gameObject.GetComponent( type ) == null ) {
                    t.gameObject.AddComponent( type );
                }
            }
            return t.gameObject;
        }

        public static T Add<T>( string path ) where T : Component {
            GameObject go = Go( path );
            T c = go.GetComponent<T>();
            return c != null ? c : go.AddComponent<T>();
        }

        public static UILabel Label( string path, string text = "" ) {
            UILabel label = Add<UILabel>( path );
            label.text = text;
            return label;
        }

        // A button whose tap the scene's handler takes: Next opens a state, Call runs a handler method.
        public static GameObject Button( string path, UIAction action = UIAction.Click, string value = null ) {
            GameObject go = Go( path );
            UIEvent e = go.AddComponent<UIEvent>();
            e.action = action;
            e.actionValue = value;
            return go;
        }

        // A panel hidden until its state shows it.
        public static GameObject Panel( string path ) {
            GameObject go = Go( path );
            go.SetActiveRecursively( false );
            return go;
        }

        static Transform Root( string name ) {
            foreach ( GameObject go in Resources.FindObjectsOfTypeAll<GameObject>() ) {
                if ( go.transform.parent == null && go.name == name ) {
                    return go.transform;
                }
            }
            return null;
        }
    }
}
