/*
 * Shows a round-end reward panel: Open fills the reward lines and a sum line, adds the sum to the
 * total score and starts the fade-in. Update then runs a small state machine from FadeIn to
 * WaitInput to FadeOut and back to Hide. During FadeIn, ValueAtoB counters scramble the money
 * labels before settling on their values. Entering FadeOut asks ScoreUI to clear its icons, and
 * reaching Hide hands control back to GameSequence's GamePlay state and deactivates this object.
 */
using UnityEngine;

public class RoundResult : MonoBehaviour
{
	public bool dDebug ;
	
	public GameSequence GameSequence;
	public UISprite SpriteRound;
	public UISlider BackGroundSlash;
	public GameObject PushAnyKey;
	
	const int LINES = 4;
	
	public float FadeTime = 0.666f;
	UIWidget[] mWidets ;
	
	
	public string EnterAnimName;
	public string ExitAnimName;
	public AudioClip Audio;
	enum State{
		Hide,FadeIn,WaitInput,FadeOut
	}
	
	State mState;
	float mStateElapsed;
	
	/// <summary>
	/// One slot per reward line plus one for the sum; slots for lines that are not shown stay null,
	/// so every loop skips null entries.
	/// </summary>
	ValueAtoB[] maMoveValues;

	
	
	void  Start ()
	{
	}
	
	void  Init ()
	{
		mWidets = GetComponentsInChildren<UIWidget>(true);
		// Set directly rather than through SetState, so opening never calls back into GameSequence
		// or deactivates the object.
		mState = State.Hide;
	}
	
	
	void  SetState ( State iState  )
	{
		mState = iState;
		// Each state's FadeTime is counted from its own entry.
		mStateElapsed = 0;
		switch(iState){
		case State.FadeIn:
			//	アニメ再生スタート
			animation.Play(EnterAnimName);			
			break;
		case State.WaitInput:
			PushAnyKey.SetActive(true);
			break;
		case State.FadeOut:
			ScoreUI.Inst.NeedClean  = true;
			PushAnyKey.SetActive(false);
			animation.Play(ExitAnimName);
			break;
		case State.Hide:
			GameSequence.CallState(GameSequence.State.GamePlay);
			gameObject.SetActive(false);
			break;
		}
	}
	void  Update ()
	{
		if(mState == State.Hide) {
			
			return;
		}
		mStateElapsed += Time.deltaTime;
		switch(mState){
		case State.FadeIn:
			if(Input.anyKeyDown) {
				// A key press during the fade-in skips it: elapsed time jumps to FadeTime, the
				// enter animation jumps to its end, and every counter jumps to its final value.
				mStateElapsed = FadeTime;
				AnimationState s = animation[EnterAnimName];
				s.time = s.length;
				foreach(ValueAtoB vv in maMoveValues) {
					if(vv == null) {
						continue;
					}
					vv.End();
				}
			}
			foreach(UIWidget w in mWidets){
				float a = Mathf.Min(mStateElapsed / FadeTime ,1.0f);
				
				
				Color c = w.color;
				c.a =  a;
				w.color = c;
				
				
				float v = 0;
				// The slash slider stays at 0 until alpha passes 0.2, then rises 2.5 times as
				// fast: alpha 0.3 gives 0.75, and alpha 0.4 or more gives 1.
				if(a > 0.2f) {
					v = Mathf.Min(2.5f * a, 1.0f);
				}
				BackGroundSlash.sliderValue = v;
			}
			
			bool bAllDone = true;
			foreach(ValueAtoB vv in maMoveValues) {
				if(vv == null) {
					continue;
				}
				vv.Update(Time.deltaTime);
				bAllDone &= vv.IsDone;
			}
			
			// Waiting input starts only when the fade time is over, every counter has settled and
			// the enter animation has stopped.
			if(mStateElapsed >= FadeTime) {
				if(bAllDone) {
					if(! animation.IsPlaying(EnterAnimName) ){
						SetState( State.WaitInput);
					}
				}
			}
			
			break;
		case State.WaitInput:
			if(Input.anyKeyDown) {
				SetState(State.FadeOut);
				if(null != Audio) {
					AudioSource.PlayClipAtPoint(Audio, Vector3.zero);
				}
			}
			break;
		case State.FadeOut:
			foreach(UIWidget w in mWidets){
				float a = Mathf.Min(mStateElapsed / FadeTime ,1.0f);
				
				
				Color c = w.color;
				c.a =  1.0f - a;
				w.color = c;
				
			}
			
			if(mStateElapsed >= FadeTime) {
				if(! animation.IsPlaying(ExitAnimName) ){
					
					SetState( State.Hide);
				}
					
			}
			
			
			break;
		}
	}
	void  SetLineText ( int iLineNum , string iTitle , int iMoney , bool iShowUnit  )
	{
		Transform trsLine =  transform.FindChild(string.Format("Line{0}",iLineNum));
		trsLine.gameObject.SetActive(true);
		 
		trsLine.FindChild("Title").GetComponent<UILabel>().text = iTitle;
		// Zero money with no unit leaves both labels empty. Otherwise the line gets a counter
		// whose wait index is iLineNum-1, so later lines settle later.
		if((iMoney == 0) && ! iShowUnit) {
			trsLine.FindChild("Money_Num").GetComponent<UILabel>().text = string.Empty;
			trsLine.FindChild("Money_Unit").GetComponent<UILabel>().text = string.Empty;
		}else{
			maMoveValues[ iLineNum -1] = new ValueAtoB( (iLineNum - 1),iMoney,trsLine.FindChild("Money_Num").GetComponent<UILabel>() );
			
			trsLine.FindChild("Money_Num").GetComponent<UILabel>().text = iMoney.ToString();
			trsLine.FindChild("Money_Unit").GetComponent<UILabel>().text = "両";
		}
	}
	
	
	
	public void  Open ( int iRound, 
		int iFee , 
		int iNoDamage ,
		int iPerfect , 
		int iSlashMelon 
	)
	{
		gameObject.SetActive(true);
		Init();
		maMoveValues = new ValueAtoB[LINES+1];
		
		// iRound is zero-based: round 0 shows sprite RoundEnd1.
		SpriteRound.spriteName = string.Format("RoundEnd{0}",(iRound+1));
		BackGroundSlash.sliderValue = 0;
		
		
		PushAnyKey.SetActive(false);
		
		foreach (UIWidget w in mWidets  ){
			Color c = w.color;
			c.a = 0;
			w.color = c;
		}
		
		
		
		for(int i = 0; i < LINES; i++) {
			Transform t = transform.FindChild(string.Format("Line{0}",(i+1)));
			//アクティブを切り、UITweenで表示管理できるようにする
			t.gameObject.SetActive(false);
		
		}
		int len = 1;
		
		int sum = iFee + iNoDamage + iPerfect + iSlashMelon;
		
		// Line1 is always shown. With no reward at all it has empty money labels; otherwise it
		// shows the fee with its unit, even when the fee is 0.
		if(sum == 0) {
			//報酬なし
			SetLineText(len,"報酬無し",0,false);
			
		}else{
			//剣戟報酬
			SetLineText(len,"剣戟報酬",iFee,true);
		}
		len++;
		
		// Each bonus above zero takes the next free line, so the shown lines pack from Line1
		// without gaps.
		if(iNoDamage > 0) {
			//掠り傷の一つも無し
			SetLineText(len,"掠り傷の一つも無し",iNoDamage,true);
			len++;
		}
		if(iPerfect > 0) {
			//連続斬り千手の如し
			SetLineText(len,"連続斬り千手の如し",iPerfect,true);
			len++;
		}
		
		if(iSlashMelon > 0) {
			//西瓜討ち取ったり
			SetLineText(len,"西瓜討ち取ったり",iSlashMelon,true);
			len++;
		}
		
		
		// The sum counter takes the slot after the last shown line. For example, the fee plus one
		// bonus gives len 3, slot 2 and an end time of 0.5+2×0.25=1.0 s. Its label text is set
		// only by this counter.
		maMoveValues[len-1] = new ValueAtoB( (len-1),sum,transform.FindChild("LineSum").FindChild("Money_Num").GetComponent<UILabel>() );
		
		Score.Inst.TotalScore += sum;
		
		SetState(State.FadeIn);
		
		
	}
	
	void  OnGUI ()
	{
		if(! dDebug) {
			return;
		}
		// Debug-only button that opens the panel with fixed sample values.
		Rect r  =new Rect(0,0,100,100);
		if( GUI.Button(r ,"Open") ) {
			Open(1,30,29,300,9);
		}
		
	}
}
