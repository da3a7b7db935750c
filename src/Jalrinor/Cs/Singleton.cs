namespace Jalrinor.Cs {
    /// <summary>
    /// Plain singleton: one T made on first access and returned ever after.
    /// </summary>
    public class Singleton<T> where T : class, new() {
        private static readonly object sync = new object();
        private static T instance;

        public static T Instance {
            get {
                if ( instance == null ) {
                    lock ( sync ) {
                        if ( instance == null ) {
                            instance = new T();
                        }
                    }
                }
                return instance;
            }
        }
    }
}
