/*
 * On press-down, this plays AnimName and switches GameSequence to GamePlay. Once the animation has
 * stopped, it hides DisableTarget once.
 */
using UnityEngine;

public class MainMenuBeginButton : MonoBehaviour {
	
	public GameObject DisableTarget;
	
	public GameObject AnimTarget;
	public string AnimName;
	public GameSequence Sequence;
	bool mIsRunning;
	
	void OnPress(bool isDown){
		if(!isDown)
			return;
		
		AnimTarget.animation.Play(AnimName);
		
		mIsRunning = true;
		
		// The state changes at once, without waiting for the animation.
		Sequence.CallState(GameSequence.State.GamePlay);
	}
	
	void Update(){
		if(!mIsRunning)
			return;
		
		if(AnimTarget.animation.IsPlaying(AnimName))
			return;
		
		DisableTarget.SetActive(false);
		
		mIsRunning	= false;
		
	}
}
