using System.Collections;
using Jalrinor.Excel;
using UnityEngine;

namespace Jalrinor.Cs {
    /// <summary>
    /// A weapon as seen by its holder.
    /// </summary>
    public interface IWeapon {
        WeaponInfo GetWeaponInfo();
        void SetWeaponInfo( WeaponInfo weaponInfo );
        IEnumerator Use( IWeaponHolder holder );
        bool CartEnough();
        void LookAt( Vector3 position );
    }
}
