/*
 * Offers short factory calls that build the message switches and type switches from the Jalrinor
 * library, each forwarding its arguments unchanged.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Shooter.Messages;

public class ShooterMessageHelper {
    public static SwitchMessage<MessageType, T> OnMessage<T>( MessageType messageType, params object[] messages ) {
        return new SwitchMessage<MessageType, T>( messageType, messages );
    }

    /// <summary>
    /// The non-generic forms fix the type parameter to int so callers can omit it.
    /// </summary>
    public static SwitchMessage<MessageType, int> OnMessage( MessageType messageType, params object[] messages ) {
        return new SwitchMessage<MessageType, int>( messageType, messages );
    }

    public static SwitchMessageC<MessageType> OnMessageC( MessageType messageType, params object[] messages ) {
        return new SwitchMessageC<MessageType>( messageType, messages );
    }

    public static SwitchType<T> OnType<T>( params object[] messages ) {
        return SwitchType<T>.On<T>( messages );
    }

    public static SwitchType<int> OnType( params object[] messages ) {
        return SwitchType<int>.On<int>( messages );
    }

    /// <summary>
    /// The C variants build the non-generic switch classes.
    /// </summary>
    public static SwitchTypeC OnTypeC( params object[] messages ) {
        return SwitchTypeC.On( messages );
    }
}
