using UnityEngine;

/// <summary>
/// Keeps this object a set Distance in front of the camera, facing back toward it, and also runs in
/// the editor.
/// </summary>
[ExecuteInEditMode]
public class CameraBillboard : MonoBehaviour {

	/// <summary>
	/// カメラ位置　必ずメインカメラ
	/// </summary>
	public Transform CameraTransform;
	/// <summary>
	/// カメラ位置からの移動先
	/// </summary>
	public float Distance;

	public Vector3 Offset;
	
	void Awake() {
		// The main camera replaces whatever is set in the inspector; with neither, Update does nothing.
		if (null != Camera.main) { CameraTransform = Camera.main.transform; }
	}
	
	// Update is called once per frame
	void Update () {
		if (null == CameraTransform) { return; }
		Vector3 p = CameraTransform.position + (CameraTransform.forward * Distance);
		p += CameraTransform.right * Offset.x;
		p += CameraTransform.up * Offset.y;
		// Offset.z adds to Distance along the same forward axis.
		p += CameraTransform.forward * Offset.z;
		transform.position = p;
		// Faces back toward the camera.
		transform.forward = -CameraTransform.forward;
	}
}
