using UnityEngine;

/// <summary>
/// Holds a camera reference and does nothing more.
/// </summary>
public class CameraCopyParam : MonoBehaviour {

	public Camera TargetCamera;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void LateUpdate () {
	}
}
