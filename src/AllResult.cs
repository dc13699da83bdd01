/*
 * Runs the end-of-game result screen as a three-state machine. Open shows the total score and
 * starts the opening animation. Update waits for that animation, then for a key, then plays the
 * fade-out and hands control to the Title state of MainSeq before deactivating this object. A key
 * pressed during either animation jumps it to its end.
 */
using UnityEngine;

public class AllResult : MonoBehaviour {
	enum State{
		Opening,
		WaitKey,
		FadeOut,
	}
	
	public bool dDebug;
	
	public AnimationClip OpenAnimation;
	public AnimationClip FadeOutAnimation;
	public GameObject SakuraParticle;
	public GameObject FadeOutWPlane;
	public GameObject FadeOutPlane;
	public UILabel Label;
	public GameObject WaitKey;
	public GameSequence MainSeq;
	public FocusToPlayer FocusCamera;
	public AudioClip Audio;
	
	State mState;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		switch(mState){
		case State.Opening:
			// This shrinks every frame, so the decay depends on frame rate: after 60 frames the
			// rate is about 0.966^60 ≈ 0.125 of its start.
			FocusCamera.FollowRate *= 0.966f;
			
			if(Input.anyKeyDown){
				// Jumping the clip to its end lets the IsPlaying check below end the Opening
				// state.
				AnimationState state	= animation[OpenAnimation.name];
				state.time	= state.length;
			}
			
			if(animation.IsPlaying(OpenAnimation.name))
				break;
			
			mState					= State.WaitKey;
			
			WaitKey.SetActive(true);
			break;
		case State.WaitKey:
			if(!Input.anyKeyDown)
				break;

			AudioSource.PlayClipAtPoint(Audio, Vector3.zero);
			
			mState					= State.FadeOut;
			animation.Play(FadeOutAnimation.name);
			WaitKey.SetActive(false);
			break;
		case State.FadeOut:
			// This is set every frame of the fade, replacing the value decayed during Opening.
			FocusCamera.FollowRate = 0.91f;
			
			if(Input.anyKeyDown){
				AnimationState state	= animation[FadeOutAnimation.name];
				state.time	= state.length;
			}
			
			if(animation.IsPlaying(FadeOutAnimation.name))
				break;
			
			

			// The fade plane's tint alpha goes back to 0, so it starts transparent the next time
			// the screen is used.
			Color col			= FadeOutPlane.renderer.material.GetColor("_TintColor");
			col.a				= 0f;
			FadeOutPlane.renderer.material.SetColor("_TintColor", col);						

			
			MainSeq.CallState(GameSequence.State.Title);
			
			gameObject.SetActive(false);
			
			break;
		}
	}
	
	public void Open(int iScore){
		mState						= State.Opening;
		
		// Open resets the white plane's alpha, hides the key prompt and starts the particles, so
		// the screen can be reopened after an earlier run.
		Color col					= FadeOutWPlane.renderer.material.GetColor("_TintColor");
		col.a						= 0f;
		FadeOutWPlane.renderer.material.SetColor("_TintColor", col);
		
		WaitKey.SetActive(false);
		SakuraParticle.SetActive(true);
		animation.Play(OpenAnimation.name);
		Label.text					= string.Format("総計　{0}両",  iScore);
		
		gameObject.SetActive(true);
	}
	
	void OnGUI(){
		if(!dDebug)
			return;

		if(	GUI.Button(new Rect(0, 0, 100, 100), "Restart") ){
			// Random.value can be 1, so the test score runs from 0 up to 1000000.
			int score = (int)(UnityEngine.Random.value * 1000000f);
			Open(score);
		}
	}
}
