using System.Reflection;
using com.veltevia.gameserver.shooter;
using Jalrinor.Tasks;
using Jalrinor.UI;
using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// The scene's UI controller: takes the taps UIActionHandler delivers, changes UI states and
    /// submits tasks. By default Next opens the state named by the action value, Back goes back,
    /// and Call runs the handler method of that name (public or private, static or not), giving
    /// it the tapped object's name when it takes a string (null for another parameter); a handler
    /// of a server reply becomes the callback of the PvP login sent through STATE_NET.
    /// </summary>
    public abstract class ShooterUIHandler : MonoBehaviour {
        public virtual void Awake() {
            UIActionHandler.Instance.onAction = OnHandleAction;
        }

        public virtual void BackState() {
            SingletonScript<ShooterUIManager>.Instance.Last();
        }

        public virtual bool OnHandleAction( UIAction uiAction, string actionValue, UIEvent uiEvent ) {
            switch ( uiAction ) {
            case UIAction.Next:
                ChangeState( actionValue );
                return true;
            case UIAction.Back:
                BackState();
                return true;
            case UIAction.Call:
                MethodInfo method = GetType().GetMethod( actionValue, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic );
                ParameterInfo[] parameters = method.GetParameters();
                if ( parameters.Length == 1 && parameters[0].ParameterType == typeof( ShooterResponse ) ) {
                    ChangeState( "STATE_NET", ShooterClientPool.Instance.Login(), (System.Action<ShooterResponse>)System.Delegate.CreateDelegate( typeof( System.Action<ShooterResponse> ), this, method ) );
                    return true;
                }
                object[] args = parameters.Length == 0 ? null : new object[] { parameters[0].ParameterType == typeof( string ) ? uiEvent.gameObject.name : null };
                try {
                    method.Invoke( method.IsStatic ? null : this, args );
                } catch ( TargetInvocationException e ) {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
                }
                return true;
            }
            return false;
        }

        public void ChangeState( string stateName, params object[] args ) {
            SingletonScript<ShooterUIManager>.Instance.Next( stateName, args );
        }

        public void Submit( AbsTask task ) {
            TaskManager.Instance.Submit( task );
        }
    }
}
