using UnityEngine;

/// <summary>
/// Prints each slider change to the log.
/// </summary>
public class VolumeSliderReciever : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnSliderChange(float iV) {
		Debug.Log(iV);
	}
}
