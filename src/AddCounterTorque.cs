using UnityEngine;

/// <summary>
/// Records the target rotation each frame and nothing more.
/// </summary>
public class AddCounterTorque : MonoBehaviour {

	public Rigidbody Target;
	
	Quaternion mLastRot;

	// Use this for initialization
	void Start () {
		mLastRot = Target.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		mLastRot = Target.rotation;
	}
}
