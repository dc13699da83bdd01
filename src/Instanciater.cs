using UnityEngine;

public class Instanciater : MonoBehaviour {
	public GameObject PopObject;
	public float Rate = 1f;
	float mElapsed;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(PopObject == null)
			return;
		
		if(Rate <= 0)
			return;
		
		mElapsed				+= Time.deltaTime;
		
		if(mElapsed < Rate)
			return;

		Instantiate(PopObject, transform.position, transform.rotation);
		mElapsed				-= Rate;
	}
}
