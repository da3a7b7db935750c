namespace Jalrinor.Cs {
    /// <summary>
    /// Event kinds posted through GameManager.Post.
    /// </summary>
    public class GameEvent {
        public enum GameEventType {
            GameOver
        }
    }
}
