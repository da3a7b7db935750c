using System;

namespace Jalrinor.GUI {
    /// <summary>
    /// A progress source: func is called each time the bar reads its value.
    /// </summary>
    public class FuncData<T> {
        public Func<T> func;
    }
}
