/*
 * Pops child rigidbodies upward, bounces any that reach y = 0 off that plane, and destroys the
 * object after LifeTIme seconds.
 */
using UnityEngine;

public class SuikaCrash : MonoBehaviour
{

	float mElapsed;

	private Rigidbody[] mRigids;

	public float LifeTIme = 1f;

	public float AddForceYMin,AddForceYMax;

	void Start()
	{
		mRigids = GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rigid in mRigids)
		{
			rigid.AddForce(0f,Random.Range(AddForceYMin,AddForceYMax),0f);
		}
	}

	void Update()
	{
		foreach (Rigidbody rigid in mRigids)
		{
			if (rigid.transform.position.y <= 0f)
				{
					Vector3 pos = rigid.transform.position;
					Vector3 velocity = rigid.velocity;
					// Mirrors position and vertical velocity together, so y -0.2 with vy -3
					// becomes 0.2 with 3, a bounce with no speed loss.
					velocity.y *= -1f;
					pos.y *= -1f;
					rigid.velocity = velocity;
					rigid.transform.position = pos;
				}
		}
		mElapsed += Time.deltaTime;
		if (mElapsed < LifeTIme)
		{
			return;
		}

		Destroy(gameObject);
	}
}
