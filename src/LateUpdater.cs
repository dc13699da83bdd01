using UnityEngine;

/* アニメーションにより変化しないxz位置 */
public class LateUpdater : MonoBehaviour {
	Vector3 pos;
	Quaternion rot;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Saves the pose before animation runs and puts it back afterwards, which cancels anything
		// animation writes this frame.
		pos	= transform.localPosition;
		rot	= transform.localRotation;
	}
	
	void LateUpdate() {
		transform.localPosition	= pos;
		transform.localRotation	= rot;
	}
}
