/*
 * Spins a transform's local rotation with a per-axis speed. While start is true, the speed ramps
 * from initVelocity up to rotateVelocity by rotateAcceleration; when it is false, the speed ramps
 * back down to initVelocity by rotateDeceleration. Each frame, Update adds the speed to its own
 * copy of the angles and writes that copy to the target.
 */
using UnityEngine;

public class Rotater : MonoBehaviour {
	
	public Transform target;
	
	public Vector3 initVelocity;
	public Vector3 rotateVelocity;
	
	
	public Vector3 rotateAcceleration;
	public Vector3 rotateDeceleration;
	
	public Vector3 currentRotateVelocity;
	
	public bool start = false;
	
	// Kept here, as the angles read back from the transform flip once x passes ninety degrees.
	private Vector3 localEulerAngles;
	
// Use this for initialization
	void Start () {
		if(target == null){
			target = transform;	
		}
		localEulerAngles = target.localEulerAngles;
	}
	
// Update is called once per frame
	void Update () {
		
		if(start){
			currentRotateVelocity.x = CalcAcc(currentRotateVelocity.x, initVelocity.x, rotateVelocity.x, rotateAcceleration.x);
			currentRotateVelocity.y = CalcAcc(currentRotateVelocity.y, initVelocity.y, rotateVelocity.y, rotateAcceleration.y);
			currentRotateVelocity.z = CalcAcc(currentRotateVelocity.z, initVelocity.z, rotateVelocity.z, rotateAcceleration.z);
		}else{
			// The roles swap for slowing down: the offset is measured from rotateVelocity and
			// capped at initVelocity, with the deceleration negated.
			currentRotateVelocity.x = CalcAcc(currentRotateVelocity.x, rotateVelocity.x, initVelocity.x, -rotateDeceleration.x);
			currentRotateVelocity.y = CalcAcc(currentRotateVelocity.y, rotateVelocity.y, initVelocity.y, -rotateDeceleration.y);
			currentRotateVelocity.z = CalcAcc(currentRotateVelocity.z, rotateVelocity.z, initVelocity.z, -rotateDeceleration.z);
		}
		localEulerAngles.x += currentRotateVelocity.x * Time.deltaTime;
		localEulerAngles.y += currentRotateVelocity.y * Time.deltaTime;
		localEulerAngles.z += currentRotateVelocity.z * Time.deltaTime;
		target.localEulerAngles = localEulerAngles;
		
	}
	
	float CalcAcc(float currentVelocity, float initVelocity, float targetVelocity, float acceleration)
	{
		//calc target velocity;
		float velocity = currentVelocity + acceleration * Time.deltaTime;
		float cDVelocity = velocity - initVelocity;
		float eDVelocity = targetVelocity - initVelocity;
		// The cap compares the size of the offset from initVelocity. Example: init 0, target 360,
		// acceleration 180, current 350 and dt 0.1 give 368, which passes 360, so 360 is returned.
		if(Mathf.Abs(cDVelocity) > Mathf.Abs(eDVelocity))
		{
			velocity =  targetVelocity;
		}else{
			velocity = initVelocity + cDVelocity;
		}
		return velocity;
		
	}
	
}
