/*
 * Title menu. Open shows it and turns on the tweet item only when a high score above 0 exists.
 * Update spaces two or three buttons evenly every frame and copies SoundManager's volume to their
 * click sounds.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
	public bool EnableTweet;
	
	public GameObject AnimTarget;
	
	public GameObject BeginItem;
	public GameObject HowToItem;
	public GameObject TweetItem;
	
	public float CenterX = 30;
	public float Width = 20;

	// Use this for initialization
	void Start () {
		Open();
	}
	
	// Update is called once per frame
	void Update () {
		TweetItem.SetActive(EnableTweet);
		
		int num 		= EnableTweet ? 3 : 2;
		float width		= EnableTweet ? Width : (Width / 2);
		
		// With the defaults and tweet on, a width of 20 gives x = 20, 30 and 40; without tweet, a
		// width of 10 gives 25 and 35.
		float left_x	= CenterX - width / 2;
		for(int i=0; i<num; ++i){
			float x		= left_x + i * (width / (num-1));
			
			switch(i){
			default:
			case 0:	setRelativeOffsetX(BeginItem, x);	break;
			case 1:	setRelativeOffsetX(HowToItem, x);	break;
			case 2: setRelativeOffsetX(TweetItem, x);	break;
			}
			
		}
		
		
		// This runs every frame, so volume changes reach the buttons at once.
		foreach(UIButtonSound sound in GetComponentsInChildren<UIButtonSound>()){
			sound.volume	= SoundManager.Inst.Volume;
		}
	}

	void setRelativeOffsetX(GameObject go, float x){
		go.GetComponent<UIAnchor>().relativeOffset.x	= x;

	}

	public void Open(){

		gameObject.SetActive(true);
		EnableTweet		= Score.Inst.HiScore > 0;

		AnimTarget.animation.Play("MainMenuOpen");
	}
	
	public void Close(){	
		
		// This plays on this object, not on AnimTarget.
		animation.Play("MainMenuClose");
	}
}
