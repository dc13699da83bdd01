/*
 * Hovering plays AnimName on Target at normal speed; leaving rewinds it to the start and freezes
 * it at speed 0.
 */
using UnityEngine;

public class SakuraRotate : MonoBehaviour {
	public GameObject Target;
	public string AnimName;
	
	
	void OnHover(bool isEnable){
		if(isEnable){
			Target.animation[AnimName].speed = 1;
			Target.animation.Play(AnimName);
		}else{
			Target.animation[AnimName].time = 0;
			Target.animation[AnimName].speed = 0;
		}
	}
}
