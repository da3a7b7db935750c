namespace Jalrinor.UI {
    // What a tap on a button asks of the scene's handler: nothing but the tap itself (the handler
    // routes it by the object's name), the state named by the action value, going back, or the
    // handler method named by the action value.
    public enum UIAction {
        Click,
        Next,
        Back,
        Call,
    }
}
