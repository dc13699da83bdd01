/*
 * Drives a slot-machine-style number label: until mEndTime (0.5 s plus 0.25 s per wait step), each
 * Update writes a random number with as many digits as mTo, then writes mTo itself. End jumps
 * straight to the final value.
 */
using UnityEngine;

public class ValueAtoB {
	public const float WAIT_RATE = 0.25f;
	public const float BASE_END_TIME = 0.5f;
	UILabel  mTarget;
	float mElapsed;
	float mEndTime;
	int mTo;
	
	public ValueAtoB( int iWait , int iTo  , UILabel iTarget) {
		mTarget = iTarget;
		mElapsed = 0;
		mEndTime = BASE_END_TIME + iWait * WAIT_RATE;
		mTo = iTo;
	}
	public void End() {
		Update(mEndTime);
	}
	public void Update(float iDeltaTime) {
		
		int Length = mTo.ToString().Length;
		mElapsed = Mathf.Min(mElapsed + iDeltaTime,mEndTime);
		float rate = mElapsed / mEndTime;
		
		int Number = mTo;
		
		if(rate < 1.0f ) {
			Number = (int) UnityEngine.Random.Range(Mathf.Pow(10,Length-1),Mathf.Pow(10,Length));
		}
		
		mTarget.text = Number.ToString();
	}
	
	public bool IsDone {
		get {
			return mElapsed >= mEndTime;
		}
	}
}
