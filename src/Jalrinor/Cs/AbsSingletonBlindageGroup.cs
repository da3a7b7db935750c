namespace Jalrinor.Cs {
    /// <summary>
    /// A cover group with one instance in the scene.
    /// </summary>
    public class AbsSingletonBlindageGroup<T> : AbsBlindageGroup where T : AbsBlindageGroup {
        public static T Instance {
            get { return SingletonScript<T>.Instance; }
        }
    }
}
