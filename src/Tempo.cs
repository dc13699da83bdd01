/*
 * A singleton that tracks the position within the current measure from the playback time of a
 * looping AudioSource. Each frame it adds the change in audio time to InMeasureTime and rolls
 * whole measures into Measure. Score reads InMeasureDelta, and Reset recomputes both values from
 * the current audio time.
 */
using UnityEngine;


/// <summary>
/// テンポ管理
/// </summary>
public class Tempo : MonoBehaviour {
	
	static Tempo sInst;
	public static Tempo Inst { get { return sInst; } }
	
	/// <summary>
	/// 小節内の経過時間
	/// </summary>
	public float InMeasureTime;
	/// <summary>
	/// This is the fraction of the measure that has passed, e.g. MeasureOfMSec 0.5 and
	/// InMeasureTime 0.125 give 0.25.
	/// </summary>
	public float InMeasureDelta { get { return InMeasureTime / MeasureOfMSec; } }
	/// <summary>
	/// 小節数
	/// </summary>
	public int Measure;
	/// <summary>
	/// テンポになるオーディオ
	/// オーディオがループしているときだけ正しく演算できる
	/// </summary>
	public GameObject TargetAudio;

	/// <summary>
	/// 開始時間
	/// </summary>
	public float StartInMeasureTime = 0.1f;

	/// <summary>
	/// １小節何秒か
	/// </summary>
	public float MeasureOfMSec = 2.0f / 4.0f;
	
	LoopSound mLoopSound;
	AudioSource mAudio;
	float mLastTime;

	public bool dDebug;

	public void Reset() {
		float time = 0.0f;
		if (null != mAudio) { time += mAudio.time; }
		Measure = (int)(time / MeasureOfMSec);
		// For example, audio time 1.3 with 0.5 per measure gives Measure 2 and a remainder of 0.3,
		// plus StartInMeasureTime 0.1, so InMeasureTime is 0.4.
		InMeasureTime = StartInMeasureTime + (time - (Measure * MeasureOfMSec));
		if (null == mAudio) { return; }
		mLastTime = mAudio.time;
	}

	// Use this for initialization
	void Start () {
		mLoopSound = TargetAudio.GetComponent<LoopSound>();
		mAudio = TargetAudio.GetComponent<AudioSource>();

		Reset();

		sInst = this;
	}
	
	// Update is called once per frame
	void Update () {
		var loopLengthMSec = mLoopSound.LoopEndMSec - mLoopSound.LoopStartMSec;
		// A backward jump of more than half a loop counts as a wrap, so mLastTime is moved back
		// one loop length and the delta stays small and positive.
		bool isLooping = mAudio.time + (loopLengthMSec / 2.0f) < mLastTime;
		// ループしているとき
		if (isLooping) {
			mLastTime -= loopLengthMSec;	// それにあわせる　しかしマイナスに行っても微妙に現在値が大きい
		}

		float delta = mAudio.time - mLastTime;
		InMeasureTime += delta;

		// At most one measure rolls over per frame; a larger delta leaves the excess to carry into
		// later frames.
		if (InMeasureTime >= MeasureOfMSec) {
			Measure++;
			InMeasureTime -= MeasureOfMSec;
		}

		mLastTime = mAudio.time;
	}

	void OnGUI() {
		if (false == dDebug) { return; }

		float barWidth = 50.0f;
		float barHeight = 4.0f;
		float margin = 2.0f;
		Vector2 pos = new Vector2(Screen.width - barWidth - margin, Screen.height - barHeight - margin);
		GUI.DrawTexture(new Rect(pos.x, pos.y, barWidth, barHeight), PlaneTextures.Instance.TexW);
		GUI.DrawTexture(new Rect(pos.x, pos.y, barWidth * InMeasureDelta, barHeight), PlaneTextures.Instance.TexB);
	}
}
