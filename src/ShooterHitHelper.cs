/*
 * Wraps several kinds of hit in one AbsShooterHit shape so callers can read object, point,
 * distance and normal the same way, and ShooterHitHelper produces them. Raycast combines a physics
 * ray with precise triangle tests. A coarse collider carrying an SmcHandler only acts as a gate,
 * and its skinned or static mesh colliders decide whether the ray really struck, so a ray can pass
 * a gate and reach a farther collider. OverlapSphere wraps each collider found in a sphere with no
 * ordering and no filtering beyond the layer mask.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Common view of a hit; each subclass forwards these getters to the data it was built from.
/// </summary>
public abstract class AbsShooterHit {
    /// <summary>
    /// Null unless it is set after construction; none of the constructors here set it.
    /// </summary>
    public AbsShooterHit extraHit = null;

    public abstract GameObject gameObject { get; }
    public abstract Vector3 point { get; }
    public abstract float distance { get; }
    public abstract Vector3 normal { get; }
}

/// <summary>
/// Wraps a Unity RaycastHit; gameObject is read from the hit collider, so that collider must still
/// exist when it is read.
/// </summary>
public class ShooterRaycastHit : AbsShooterHit {
    RaycastHit hit;

    public ShooterRaycastHit( RaycastHit hit ) {
        this.hit = hit;
    }

    public override GameObject gameObject {
        get {
            return hit.collider.gameObject;
        }
    }

    public override Vector3 point {
        get {
            return hit.point;
        }
    }

    public override float distance {
        get {
            return hit.distance;
        }
    }

    public override Vector3 normal {
        get {
            return hit.normal;
        }
    }
}

public partial class ShooterSkinnedMeshHit : AbsShooterHit {
    /// <summary>
    /// Nearest triangle hit on a skinned mesh; its transform is the SkinnedMeshCollider's object,
    /// not the gate collider that the physics ray struck.
    /// </summary>
    public SkinnedMeshCollider.HitInfo hit;

    /// <summary>
    /// Region name that TextureMap finds at the hit UV, or "Nothing" when the map has no regions.
    /// </summary>
    public string hitTag = "";

    public ShooterSkinnedMeshHit( SkinnedMeshCollider.HitInfo hit, string hitTag ) {
        this.hit = hit;
        this.hitTag = hitTag;
    }

    public override GameObject gameObject {
        get {
            return hit.transform.gameObject;
        }
    }

    public override Vector3 point {
        get {
            return hit.point;
        }
    }


    public override float distance {
        get {
            return hit.distance;
        }
    }

    public override Vector3 normal {
        get {
            return hit.normal;
        }
    }

    public virtual Vector2 uv {
        get {
            return hit.uv;
        }
    }
}

public partial class ShooterStaticMeshHit : AbsShooterHit {
    /// <summary>
    /// Nearest triangle hit on a static mesh; unlike the skinned wrapper, it carries no region tag.
    /// </summary>
    public StaticMeshCollider.HitInfo hit;

    public ShooterStaticMeshHit( StaticMeshCollider.HitInfo hit ) {
        this.hit = hit;
    }

    public override GameObject gameObject {
        get {
            return hit.transform.gameObject;
        }
    }

    public override Vector3 point {
        get {
            return hit.point;
        }
    }


    public override float distance {
        get {
            return hit.distance;
        }
    }

    public override Vector3 normal {
        get {
            return hit.normal;
        }
    }

    public virtual Vector2 uv {
        get {
            return hit.uv;
        }
    }
}

/// <summary>
/// Wraps a collider found by an overlap test, which gives no contact data, so point is the
/// collider's transform position.
/// </summary>
public class ShooterOverlapSphereHit : AbsShooterHit {
    public Collider collider;

    public ShooterOverlapSphereHit( Collider collider ) {
        this.collider = collider;
    }

    public override GameObject gameObject {
        get {
            return collider.gameObject;
        }
    }

    public override Vector3 point {
        get {
            return collider.transform.position;
        }
    }


    /// <summary>
    /// Distance and normal are fixed at zero, so code that orients effects by the normal gets a
    /// zero vector here.
    /// </summary>
    public override float distance {
        get {
            return 0;
        }
    }

    public override Vector3 normal {
        get {
            return Vector3.zero;
        }
    }
}

public class ShooterGameObjectHit : AbsShooterHit {
    public GameObject go;

    public ShooterGameObjectHit( GameObject go ) {
        this.go = go;
    }

    public override GameObject gameObject {
        get {
            return go;
        }
    }

    public override Vector3 point {
        get {
            return go.transform.position;
        }
    }


    public override float distance {
        get {
            return 0;
        }
    }

    public override Vector3 normal {
        get {
            return Vector3.zero;
        }
    }
}

public class ShooterHitHelper {
    /// <summary>
    /// The default range of 999 is used whenever a caller leaves the distance out.
    /// </summary>
    public static bool Raycast( Ray ray, out AbsShooterHit shooterHit, int layerMask ) {
        return Raycast( ray, out shooterHit, 999, layerMask );
    }

    public static bool Raycast( Ray ray, out AbsShooterHit shooterHit, float distance ) {
        // A mask of -1 sets every bit, so all layers are tested.
        return Raycast( ray, out shooterHit, distance, -1 );
    }

    public static bool Raycast( Ray ray, out AbsShooterHit shooterHit ) {
        // Chains through the distance overload and ends with range 999 and all layers.
        return Raycast( ray, out shooterHit, 999 );
    }

    /// <summary>
    /// First the nearest physics hit is taken if it is on a plain layer; otherwise the hits are
    /// checked from the nearest against precise meshes, and the first mesh hit or plain collider wins.
    /// </summary>
    public static bool Raycast( Ray ray, out AbsShooterHit shooterHit, float distance, int layerMask ) {
        bool isHit = false;
        AbsShooterHit hit = null;

        RaycastHit hitInfo = new RaycastHit();

        // When the nearest collider's object falls in the mask LayerHelper builds from "Enermy"
        // and "Player", no triangle test runs and the RaycastHit is returned directly.
        if ( Physics.Raycast( ray, out hitInfo, distance, layerMask ) ) {
            if ( LayerHelper.IsLayerMask( LayerHelper.ExceptLayer( "Enermy", "Player" ), hitInfo.transform.gameObject ) ) {
                hit = new ShooterRaycastHit( hitInfo );
                isHit = true;
                shooterHit = hit;
                return isHit;
            }
        }

        // Results from RaycastAll are in no guaranteed order, so they are sorted nearest first.
        RaycastHit[] hitInfos = Physics.RaycastAll( ray, distance, layerMask );
        System.Array.Sort( hitInfos, ( a, b ) => a.distance.CompareTo( b.distance ) );

        for ( int i = 0; i < hitInfos.Length; i++ ) {
            RaycastHit _hitInfo = hitInfos[i];
            // When none of a gate's mesh colliders is struck, the loop moves on to the next,
            // farther physics hit.
            SmcHandler smc = _hitInfo.collider.gameObject.GetComponent<SmcHandler>();
            if ( smc != null ) {
                // Skinned meshes are tried before static ones, and the first mesh with a struck
                // triangle wins even if a later mesh is nearer.
                for ( int j = 0; j < smc.skinnedMeshColliders.Count; j++ ) {
                    SkinnedMeshCollider skinMesh = smc.skinnedMeshColliders[j];
                    // Each mesh gets a fresh list because RayCast appends to it and reports true
                    // whenever the list is non-empty.
                    List<SkinnedMeshCollider.HitInfo> infos = new List<SkinnedMeshCollider.HitInfo>();
                    if ( skinMesh.RayCast( ray, ref infos ) ) {
                        // The region tag and the stored hit are the nearest triangle hit.
                        infos.Sort( ( a, b ) => a.distance.CompareTo( b.distance ) );
                        // Needs a TextureMap on the same object as the skinned mesh; the nearest
                        // hit's UV picks the region tag.
                        string hitTag = skinMesh.GetComponent<TextureMap>().FindRegionByTextureCoordinate( infos[0].uv );
                        hit = new ShooterSkinnedMeshHit( infos[0], hitTag );
                        isHit = true;
                        shooterHit = hit;
                        return isHit;
                    }
                }

                for ( int j = 0; j < smc.staticMeshColliders.Count; j++ ) {
                    StaticMeshCollider staticMesh = smc.staticMeshColliders[j];
                    List<StaticMeshCollider.HitInfo> infos = new List<StaticMeshCollider.HitInfo>();
                    if ( staticMesh.RayCast( ray, ref infos ) ) {
                        // Sorted so that infos[0] is the nearest triangle of this mesh.
                        infos.Sort( ( a, b ) => a.distance.CompareTo( b.distance ) );
                        hit = new ShooterStaticMeshHit( infos[0] );
                        isHit = true;
                        shooterHit = hit;
                        return isHit;
                    }
                }

                // A mesh hit returns and a plain hit ends the loop, so no hit of an earlier pass is
                // left here to take this collider hit as extra.
                if ( hit != null ) {
                    hit.extraHit = new ShooterRaycastHit( _hitInfo );
                }

            }
            else {
                // A plain collider hit is the nearest left, so it is final.
                hit = new ShooterRaycastHit( _hitInfo );
                isHit = true;
                break;
            }
        }

        // With no hit in range, or only gates whose meshes were missed, this returns false and
        // hands back null.
        shooterHit = hit;
        return isHit;
    }

    public static AbsShooterHit[] OverlapSphere( Vector3 position, float radius ) {
        // Unity returns the colliders in no set order; the wrappers keep that order, one wrapper
        // per collider.
        Collider[] colliders = Physics.OverlapSphere( position, radius );
        AbsShooterHit[] shooterHits = new AbsShooterHit[colliders.Length];

        for ( int j = 0; j < colliders.Length; j++ ) {
            shooterHits[j] = new ShooterOverlapSphereHit( colliders[j] );
        }


        return shooterHits;
    }

    public static AbsShooterHit[] OverlapSphere( Vector3 position, float radius, int layerMask ) {
        Collider[] colliders = Physics.OverlapSphere( position, radius, layerMask );
        AbsShooterHit[] shooterHits = new AbsShooterHit[colliders.Length];

        for ( int j = 0; j < colliders.Length; j++ ) {
            shooterHits[j] = new ShooterOverlapSphereHit( colliders[j] );
        }
        return shooterHits;
    }
}
