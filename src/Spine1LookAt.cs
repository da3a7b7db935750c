/*
 * Each frame after animation, aims a helper transform at the target and copies its position and
 * rotation, plus fixed offsets, onto the spine1 bone.
 */
using UnityEngine;

public class Spine1LookAt : MonoBehaviour
{

    public Transform spine1;
    public Transform fakeSpine1;
    public Transform spine;

    public Transform target;
    public Vector3 positionOffset;
    public Vector3 rotationOffset;

    void LateUpdate()
    {
        this.fakeSpine1.LookAt(this.target.position);
        this.spine1.position = this.fakeSpine1.position + this.positionOffset;
        Quaternion rotaion = this.fakeSpine1.rotation;
        // The rotation offset is added in Euler degrees to the helper's look rotation.
        rotaion.eulerAngles = rotaion.eulerAngles + this.rotationOffset;
        this.spine1.rotation = rotaion;
    }
}
