/*
 * Aim camera mode; CameraAction checks for this type to pick zoom and ranges.
 */
namespace Jalrinor.Cs {
    public class AimAction : ICameraAction {
    }
}
