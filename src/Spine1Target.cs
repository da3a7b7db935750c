/*
 * Keeps this object ten units in front of the assigned camera, moved every frame.
 */
using UnityEngine;

public class Spine1Target : MonoBehaviour
{

    public Transform cameraTransform;
    public Transform selfTransform;

    void Awake()
    {
        this.selfTransform = this.transform;
    }

    void Update()
    {
        this.selfTransform.position = this.cameraTransform.position + this.cameraTransform.forward * 10;
    }

}
