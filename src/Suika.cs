/*
 * Launches two rigidbody halves apart with random spin and forces along a randomly yawed Forward
 * direction, then destroys the whole object once LifeTime seconds have passed. Start first resets
 * the rotation to identity before applying any impulses.
 */
using UnityEngine;

public class Suika : MonoBehaviour
{

	float mElapsed;

	public float LifeTime = 1f;

	public Vector3 Forward = Vector3.right;

	public float ForceYMin, ForceYMax;

	public float ForceUpperMinX, ForceUpperMaxX;

	public float ForceLowerMinX, ForceLowerMaxX;

	public float TorqueLow;

	public float TorqueHigh;

	public Rigidbody RightObject;
	public Rigidbody LeftObject;

	public float ForwardAngle;

	void Start()
	{
		transform.rotation = Quaternion.identity;

		// Yaw is drawn within plus or minus ForwardAngle degrees about the world Y axis, so 30
		// spreads launches over a 60 degree arc.
		Quaternion angle = Quaternion.Euler(0f, Random.Range(-ForwardAngle, ForwardAngle), 0f);

		Vector3 forward = angle*Forward;
		float torqueL = Random.Range(TorqueLow, TorqueHigh);
		float torqueR = Random.Range(TorqueLow, TorqueHigh);
		float yL = Random.Range(ForceYMin, ForceYMax);
		float yR = Random.Range(ForceYMin, ForceYMax);
		float lowerX = Random.Range(ForceLowerMinX, ForceLowerMaxX);
		float upperX = Random.Range(ForceUpperMinX, ForceUpperMaxX);

		// Each half gets its own Y torque from TorqueLow to TorqueHigh, plus a small random 1 to 2
		// spin on X and Z.
		RightObject.AddTorque(Random.Range(1f,2f),torqueR,Random.Range(1f,2f));
		LeftObject.AddTorque(Random.Range(1f,2f),torqueL,Random.Range(1f,2f));

		// The right half takes its push from the upper X range and the left half from the lower
		// range.
		Vector3 rightForce = forward*upperX+Vector3.up*yR;
		Vector3 leftForce = forward*lowerX+Vector3.up*yL;

		RightObject.AddForce(rightForce);
		LeftObject.AddForce(leftForce);
	}

	void Update()
	{
		mElapsed += Time.deltaTime;
		if (mElapsed < LifeTime)
		{
			return;
		}

		Destroy(gameObject);
	}
}
