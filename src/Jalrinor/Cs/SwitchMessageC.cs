using System;

namespace Jalrinor.Cs {
    /// <summary>
    /// Coroutine form of SwitchMessage: holds a message key and its messages.
    /// </summary>
    public class SwitchMessageC<TEnum> {
        private readonly TEnum messageType;
        private readonly object[] messages;

        public SwitchMessageC( TEnum messageType, params object[] messages ) {
            this.messageType = messageType;
            this.messages = messages ?? new object[0];
        }
    }
}
