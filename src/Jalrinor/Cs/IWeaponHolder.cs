using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// The holder a weapon asks where it aims and whether to show flash and tracer, and hands its
    /// recoil, damage and reload back to.
    /// </summary>
    public interface IWeaponHolder {
        Vector3 GetAimPosition();
        bool IsShowFire();
        bool IsShowTrajectory();
        void Recoil( IWeapon weapon );
        void Damage( IWeapon weapon );
        void Reload( IWeapon weapon );
    }
}
