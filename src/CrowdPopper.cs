/*
 * Keeps the number of objects tagged "Crowd" between PopMin and PopMax by counting them every
 * frame. Below PopMin it spawns one crowd per frame with no fade-in. From PopMin up to PopMax it
 * waits a random interval from IntervalRange between spawns, and those crowds fade in.
 */
using UnityEngine;

public class CrowdPopper : MonoBehaviour {

	public Rect PopArea;
	public GameObject CrowdObject;
	public float PopMin = 3.0f;
	public float PopMax = 8.0f;
	public Vector2 IntervalRange = new Vector2(3.0f, 6.0f);
	float mTimeDown;

	public float OffsetZ = 100.0f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (PopMax <= GameObject.FindGameObjectsWithTag("Crowd").Length) { return; }
		bool noWait = true;
		if (PopMin <= GameObject.FindGameObjectsWithTag("Crowd").Length) {
			noWait = false;
			mTimeDown -= Time.deltaTime;
			if (0.0f < mTimeDown) { return; }
			else { mTimeDown += Random.Range(IntervalRange.x, IntervalRange.y); }
		}
		var obj = (GameObject)Instantiate(CrowdObject, Vector3.zero, Quaternion.identity);
		var crowd = obj.GetComponent<Crowd>();
		var offsetZ = OffsetZ;
		if (0.5f > Random.value) { offsetZ *= -1.0f; }
		// PopArea acts as a centre plus half extents: x and y are drawn within ±width and ±height
		// around PopArea.x and PopArea.y, and the sign of OffsetZ is flipped half the time.
		var offset = new Vector3(PopArea.x + Random.Range(-PopArea.width, PopArea.width), PopArea.y + Random.Range(-PopArea.height, PopArea.height), offsetZ);
		crowd.Setup(Random.Range(0, Crowd.NOF_TYPES), offset, noWait);
	}

	void OnDrawGizmos() {
		
	}
}
