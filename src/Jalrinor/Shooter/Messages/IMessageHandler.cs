namespace Jalrinor.Shooter.Messages {
    /// <summary>
    /// The source of a message: items and commanders pass themselves.
    /// </summary>
    public interface IMessageHandler {
        T Handle<T>( IMessageHandler source, MessageType messageType, params object[] messages );
    }
}
