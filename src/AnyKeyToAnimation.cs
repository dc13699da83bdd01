/*
 * On each frame with a key down, this replays AnimName on Target and plays Audio. If Target has an
 * ActiveAnimation, it enables it and hides DisableTarget.
 */
using UnityEngine;

public class AnyKeyToAnimation : MonoBehaviour {

	public GameObject Target;
	public string AnimName;
	public AudioClip Audio;
	public GameObject DisableTarget;
	
	void Update () {
		if(!(Input.anyKeyDown))
			return;

		Target.animation.Play(AnimName);
		
		if(null != Audio){ 
			AudioSource.PlayClipAtPoint(Audio, Vector3.zero);
		}
		
		if(Target.GetComponent<ActiveAnimation>()){
			Target.GetComponent<ActiveAnimation>().enabled = true;
			DisableTarget.SetActive(false);
		}	
	}
}
