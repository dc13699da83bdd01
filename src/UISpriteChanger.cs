/*
 * Steps a UISprite through SpriteNames every Interval seconds; ExecuteInEditMode makes it run in
 * the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UISpriteChanger : MonoBehaviour {
	public string[] SpriteNames;
	public float Interval;
	
	UISprite mSprite;
	int mIndex;
	float mElapsed;
	
	// Use this for initialization
	void Start () {
		mSprite		= GetComponent<UISprite>();
		
		mIndex		= 0;
		mElapsed	= 0;
	}
	
	// Update is called once per frame
	void Update () {
		if(Interval <= 0f)
			return;
		
		mElapsed	+= Time.deltaTime;
		
		if(mElapsed < Interval)
			return;
		
		// Subtracting keeps the leftover time, but at most one step happens per frame, even after
		// a long pause.
		mElapsed	-= Interval;
		mIndex		++;
		
		// Start doesn't apply index 0, so the first name shown is index 1.
		if(mIndex == SpriteNames.Length)
			mIndex	= 0;
		
		mSprite.spriteName	= SpriteNames[mIndex];
	}
}
