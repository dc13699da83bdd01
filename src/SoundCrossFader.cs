/*
 * A singleton that cross-fades between the first two LoopSound children using one value, mDelta.
 * At 0 side 0 plays at Volume, and at 1 side 1 does. Play chooses the target side and keeps the
 * two tracks at the same position, and Update moves mDelta toward the target. PlayClear fades the
 * loops out into a separate clear-music source instantiated in Start. Mute silences both loops
 * until the next Play.
 */
using UnityEngine;
/// <summary>
/// サウンドのクロスフェード
/// </summary>
public class SoundCrossFader : MonoBehaviour {

	static SoundCrossFader sInst;
	public static SoundCrossFader Inst { get { return sInst; } }
	
	public float Volume = 1.0f;
	public float FadeTimeTo0 = 3.0f;
	public float FadeTimeTo1 = 1.5f;
	public float FadeTimeCleared = 0.25f;
	public float StartPoint = 2.0f;
	
	private bool mIsPlayingSide0 = true;

	public bool IsMute;

	public bool dDebug = false;

	LoopSound[] maSounds;

	private float mDelta;

	private bool mIsCleared;

	public GameObject ClearMESounrce;
	public AudioClip ClearedME;
	private GameObject mAudioSourceClear;

	void Reset() {
		mIsPlayingSide0 = true;
		mDelta = 0.0f;
		// Both tracks are rewound to StartPoint seconds, so maSounds must be filled before this
		// runs, as Start does.
		maSounds[0].audio.time = StartPoint;
		maSounds[1].audio.time = StartPoint;
	}

	void Start () {
		maSounds = GetComponentsInChildren<LoopSound>();
		mAudioSourceClear = (GameObject)Instantiate(ClearMESounrce);
		mAudioSourceClear.audio.clip = ClearedME;

		Reset();

		sInst = this;
	}
	
	// Update is called once per frame
	void Update () {

		if (false == maSounds[0].audio.isPlaying) { return; }

		if (IsMute) {
			maSounds[0].audio.volume = 0.0f;
			maSounds[1].audio.volume = 0.0f;
			return;
		}

		// クリアBGM
		if (mIsCleared) {
			// mDelta is reused as clear-fade progress from 0 to 1, e.g. FadeTimeCleared 0.25 at 60
			// fps reaches 1 in about 15 frames; side 0 fades out from three quarters of Volume.
			mDelta = Mathf.Min(1.0f, mDelta + Time.deltaTime / FadeTimeCleared);

			maSounds[0].audio.volume = (1.0f-mDelta) * Volume * 0.75f;
			maSounds[1].audio.volume = 0.0f;
			mAudioSourceClear.audio.volume = mDelta * Volume;
			return;
		}

		// Once the fade has reached its target and that side plays at Volume, no volume is written.
		if (true == mIsPlayingSide0 && 0.0f == mDelta && Volume == maSounds[0].audio.volume) { return; }
		if (false == mIsPlayingSide0 && 1.0f == mDelta && Volume == maSounds[1].audio.volume) { return; }

		if (true == mIsPlayingSide0) {
			// Returning to side 0 uses FadeTimeTo0 and moving to side 1 uses FadeTimeTo1, so with
			// the defaults the fade back to side 0 takes twice as long.
			mDelta = Mathf.Max(0.0f, mDelta - Time.deltaTime / FadeTimeTo0);
		} else {
			mDelta = Mathf.Min(1.0f, mDelta + Time.deltaTime / FadeTimeTo1);
		}

		maSounds[0].audio.volume = (1.0f-mDelta) * Volume;
		maSounds[1].audio.volume = mDelta * Volume;
	}

	public void Play(bool iIsSide0) {
		mIsCleared = false;
		IsMute = false;
		// On the first Play every track starts at volume 0 and the chosen side is set to full at
		// once, so there is no fade.
		if (false == maSounds[0].audio.isPlaying) {
			foreach (var s in maSounds) {
				s.Play();
				s.audio.volume = 0.0f;
			}
			if (iIsSide0) { maSounds[0].audio.volume = Volume; mDelta = 0.0f; }
			else { maSounds[1].audio.volume = Volume; mDelta = 1.0f; }
		}

		// The position is copied from the side that was playing to the other side before
		// mIsPlayingSide0 changes, so the fade runs in sync.
		if (mIsPlayingSide0) { maSounds[1].audio.time = maSounds[0].audio.time; }
		else { maSounds[0].audio.time = maSounds[1].audio.time; }

		mIsPlayingSide0 = iIsSide0;
	}

	public void PlayClear() {
		mIsCleared = true;
		mAudioSourceClear.audio.PlayDelayed(0.5f);
		// The clear fade starts from 0, whatever cross-fade value was left.
		mDelta = 0.0f;
	}

	/// <summary>
	/// ミュートのみ
	/// </summary>
	public void Mute() {
		IsMute = true;
	}

	public void Stop() {
		foreach (var s in maSounds) {
			s.Stop();
		}
		Reset();
		
	}
	

	void OnGUI() {

		if (false == dDebug) { return; }

		if (null == maSounds) { return; }
		if (null == maSounds[0]) { return; }
		
		if (	GUI.Button(new Rect(0.0f, 0.0f, 150.0f, 20.0f), maSounds[0].audio.clip.name)) {
			Play(true);
		}
		if (	GUI.Button(new Rect(150.0f, 0.0f, 150.0f, 20.0f), maSounds[1].audio.clip.name)) {
			Play(false);
		}
		if (	GUI.Button(new Rect(0.0f, 50.0f, 50.0f, 20.0f), "Stop")) {
			Stop();
		}
	}
}
