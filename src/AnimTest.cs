/*
 * Test harness for Animation blending: each key press cross-fades to the other of two test clips
 * and blends in the base clip, while OnGUI shows one button per clip that sets it to loop and
 * plays it.
 */
using UnityEngine;

public class AnimTest : MonoBehaviour {
	public string TestAnimNameA;
	public string TestAnimNameB;
	public string BaseAnimName = "RunOrg";
	public float BaseAnimWeight = 1f;
	public float BaseAnimFadeTime = 0.5f;
	public float TestAnimFadeTime = 0.25f;
	bool mIsPlayingA = false;
	public Transform AddTransBase;
	public float AnimRate = 1.7006803f;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.anyKeyDown){
			SwitchTestAnim();
		}
	}
	
	void SwitchTestAnim(){
		if(mIsPlayingA){
			animation.CrossFade(TestAnimNameA, TestAnimFadeTime);
		}else{
			animation.CrossFade(TestAnimNameB, TestAnimFadeTime);
		}
		
		// The flag starts false, so the first key press cross-fades to clip B.
		mIsPlayingA = !mIsPlayingA;
		
		animation.Blend(BaseAnimName, BaseAnimWeight, BaseAnimFadeTime);
	}
	
	void OnGUI(){
		
		Rect r		= new Rect(0, 0, 100, 20);
		foreach(AnimationState state in animation){
			if(GUI.Button(r, state.name)){
				state.wrapMode = WrapMode.Loop;
				animation.Play(state.name);
			}
			
			// Buttons are 20 pixels tall and stacked downward, one per AnimationState.
			r.y	+= r.height;
			
		}
		
	}
}
