/*
 * An ICameraAction implementation that declares no members of its own.
 */
namespace Jalrinor.Cs {
    public class IdleAction : ICameraAction {
    }
}
