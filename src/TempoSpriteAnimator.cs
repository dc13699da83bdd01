using UnityEngine;

public class TempoSpriteAnimator : MonoBehaviour {
	
	public string[] SpriteNames;
	UISprite mSprite;
	float mDelta;

	
	// Use this for initialization
	void Start () {
		mSprite			= GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
		
		// Maps the tempo measure onto a repeating range of 0 to 2; values above 0.5 show the
		// second sprite.
		float measure	= 0.5f * (1 + Tempo.Inst.Measure) % 2f;
		
		int index		= 0;
		if(measure > 0.5f){
			index		= 1;
		}
		
		mSprite.spriteName	= SpriteNames[index];
		
	}
}
