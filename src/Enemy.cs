/*
 * Drives one rhythm-game enemy from spawn to removal. Setup turns a measure length into every
 * timing, then builds the model, the sounds, and either the melon or the blade trail. Update then
 * runs a wait countdown and an awake countdown, and after that advances mElapsed, firing each
 * event on the frame whose time step crosses its threshold. mElapsed starts at zero when awakening
 * ends, and BladeTime, PeakTime, HitTime, GameDoneTime and LifeTime are all measured on that
 * clock. GameSequence uses CanAttack, GetPlayerDist and IsBestTiming to pick a target and calls
 * Bustered on a slash; an unslashed enemy reports damage itself at HitTime.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
	/// <summary>
	/// Values index TypeModels directly in Setup, so that array must follow this enum's order.
	/// </summary>
	public enum Type
	{
		Nomin = 0,
		Samurai,
		Ronin,
		Kappa,
	}
	/// <summary>
	/// Each value indexes ActionSounds; every type has a pair, the first played when awakening ends
	/// and the second at PeakTime.
	/// </summary>
	enum ActionSoundType
	{
		NOMIN_1 = 0,
		NOMIN_2,
		SAMURAI_1,
		SAMURAI_2,
		RONIN_1,
		RONIN_2,
		KAPPA_1,
		KAPPA_2,
	}

	float mWaitTime;
	/// <summary>
	/// Counts down from the Setup wait; while it is above zero the enemy is in its wait phase and
	/// Update returns early.
	/// </summary>
	float mWaitCounter;
	public float mAwakeTime;
	/// <summary>
	/// Counts down through the awake phase after the wait ends; AwakeTime returns this remaining
	/// value, not mAwakeTime.
	/// </summary>
	float mAwakeCounter;
	float mPeakedCounter;
	float mAttackedCounter;
	float mBusteredCounter;
	bool mIsBustered;

	public float LifeTime = 1.0f;	// クリア時間
	
	public float GameDoneTime;	// バトル終了時間（BladeTime～GameDoneTimeの間にバトル判定がある）

	public float BladeTime = 1.0f;	// 刃が出現する時間
	
	// 到達（演奏再生体感時間開始からの秒間隔 = Awake～Hit～Peak～Hit）
	// BladeTime～Peakの間に斬る判定の誤差がある
	public float HitTime = 1.0f;
	public float PeakTime = 1.0f;	// シングル秒時間
	
	/// <summary>
	/// Phase clock: stays at zero through wait and awake, then advances, and every timing field is
	/// compared against it.
	/// </summary>
	float mElapsed;
	/// <summary>
	/// Raw time since the first Update, wait and awake included, exposed as Elapsed.
	/// </summary>
	float mObjectElapsed;

	public GameObject AudioBase;
	public AudioClip[] AudioClips;

	public GameObject AwakeingEffect;
	public GameObject BusteredEffect;

	public float ModelScale = 0.27f;
	public GameObject[] TypeModels;

	// カッパぼしての西瓜
	public GameObject Suika;
	public GameObject Suika_Half;
	public GameObject Suika_Fast;
	public GameObject Suika_Slow;
	public GameObject Suika_Crash;
	public AudioClip SuikaCrashed;
	private float SuikaScale = 1.25f;
	public float SuikaRotateRate = 90.0f;
	public float SuikaTargetOffsetZ = 2.0f;
	public float SuikaTargetOffsetY = 1.5f;
	public float SuikaVelY = 5.0f;
	/// <summary>
	/// Lowest height the flying melon may reach; going below it ends the flight with a crash.
	/// </summary>
	private float mSuikaLimitY = 0.326431f;


	/// <summary>
	/// Multiplies the life half-measure count in Setup to give PeakTime, and also sets how fast
	/// Progress climbs back to 1 after the peak.
	/// </summary>
	public float PeakedHitWait = 0.5f;

	// 斬られて、ゲームから飛び出す瞬間の高さ
	public float HitHeight = 1.5f;
	public float HitRange = 0.1f;

	Enemy.Type mType;
	public Enemy.Type EnemyType
	{
		get { return mType; }
	}
	public float WaitTime
	{
		get { return mWaitTime; }
	}
	public float AwakeTime
	{
		get { return mAwakeCounter; }
	}
	public float Elapsed
	{
		get { return mObjectElapsed; }
	}
	public int PopMeasure
	{
		get;
		private set;
	}
	public int PopMeasureDiv2
	{
		get;
		private set;
	}
	public bool IsWaiting
	{
		get { return mWaitCounter > 0.0f; }
	}
	public bool IsAwaking
	{
		get { return mAwakeCounter > 0.0f; }
	}
	public bool IsPeaked
	{
		get
		{
			return mElapsed >= PeakTime;
		}
	}
	public bool IsBustered
	{
		get
		{
			return mIsBustered;
		}
	}

	public bool IsGameDone
	{
		get
		{
			return mElapsed >= GameDoneTime;
		}
	}
	
	// -0.5f ～ 0f 待ち
	// 0f ～ 0.5f 覚醒
	//  0.5f ～ 1f 動く
	// 1f が最高時間
	public float Progress
	{
		get
		{
			// Once slashed this returns mBusteredCounter, which Setup sets to one measure length
			// in seconds.
			if (IsBustered)
			{
				return mBusteredCounter;
			}
			if (IsWaiting)
			{
				// Wait and awake counters are returned negated, so these phases read below zero.
				return -mWaitCounter;
			}
			if (IsAwaking)
			{
				return -mAwakeCounter;
			}
			// After the peak this counts from 0 up to 1 over PeakedHitWait seconds; for example
			// PeakTime 4, PeakedHitWait 0.5 and mElapsed 4.25 give 0.5.
			if (IsPeaked)
			{
				float progress = Mathf.Min(1.0f, (mElapsed - PeakTime) / PeakedHitWait);
				return progress;
			}
			if (mElapsed < PeakTime)
			{
				return mElapsed / PeakTime;
			}
			return 1.0f;
		}
	}
	public string StateName
	{
		get
		{
			// Checks run in the same priority as Progress, so a slashed enemy reports Bustered
			// whatever its timers hold.
			if (IsBustered)
			{
				{ return "Bustered"; }
			}
			if (IsWaiting)
			{
				{ return "Wait"; }
			}
			if (IsAwaking)
			{
				return "Awake";
			}
			if (mElapsed < PeakTime)
			{
				{ return "To Peak"; }
			}
			return "Peaked";
		}
	}

	/// <summary>
	/// Point the enemy slides to during its attack, and whose position orients it while awakening;
	/// Setup supplies it.
	/// </summary>
	Transform mMoveTarget = null;
	/// <summary>
	/// Half a measure: the slide length from BladeTime to PeakTime and the width of the slash
	/// window on each side of the peak.
	/// </summary>
	float mMoveTimeRange;

	Vector3 mAttackStartPos;


	GameObject mSuika;
	// 光出てくる演奏タイミングから見える時間へのオフセット
	public float SuikaVisibleTime = 0f;
	// そこからくるくる昇って演奏タイミングで発射
	public float SuikaReleaseTime = 0f;

	bool mSuikaReleased = false;
	Vector3 mSuikaStartPos;
	Vector3 mSuikaTargetPos;
	/// <summary>
	/// Seconds from release to PeakTime; dividing mSuikaFlowElapsed by it gives the 0 to 1 flight
	/// fraction.
	/// </summary>
	float mSuikaFlowTime = 0.0f;
	float mSuikaFlowElapsed = 0.0f;
	bool mSuikaDone = false;

	void Start ()
	{
		mElapsed = 0.0f;
	}

	Animation mAnim;
	string mAnimName;

	// 何小節か
	float mAnimTime;
	/// <summary>
	/// Tempo measure seen last frame; a change means one more whole measure has passed.
	/// </summary>
	float mLastMeasure;
	float mLastInMeasure;
	/// <summary>
	/// Whole measures since the last SetAnimation call, which resets it to zero.
	/// </summary>
	float mMeasureProgress;

	// アクションをはじめた小節のタイム
	float mActionStartInMeasure;

	/// <summary>
	/// Updates the animation.
	/// </summary>
	void UpdateAnim()
	{
		// mAnimTime becomes whole measures counted here plus Tempo's fraction into the current
		// measure, e.g. two measure changes and 0.25 into the measure give 2.25.
		float InMeasureDelta = Tempo.Inst.InMeasureDelta;
		if (mLastMeasure != Tempo.Inst.Measure)
		{
			mMeasureProgress += 1.0f;
		}
		mAnimTime = mMeasureProgress + InMeasureDelta;

		mLastInMeasure = Tempo.Inst.InMeasureDelta;
		mLastMeasure = Tempo.Inst.Measure;
	}

	AudioSource[] maAudioSource;

	/// <summary>
	/// Must be called once right after spawning. iMeasureOfMsec is used as seconds per measure,
	/// since the derived times are compared against sums of Time.deltaTime.
	/// </summary>
	public void Setup(Enemy.Type iType, int iPopMeasure, int iPopMeasureDiv2, float iWait, float iMeasureOfMsec, Transform iMoveTarget)
	{
		mType = iType;
		PopMeasure = iPopMeasure;
		PopMeasureDiv2 = iPopMeasureDiv2;

		mWaitTime = iWait;
		mWaitCounter = mWaitTime;

		mPeakedCounter = 0.5f * iMeasureOfMsec;
		mAttackedCounter = 0.5f * iMeasureOfMsec;
		mBusteredCounter = 1.0f * iMeasureOfMsec;

		// Awake lasts half a measure per count from GetAwakingMeasureDiv2; a Nomin with a 2 second
		// measure gets 0.5 × 2 × 2 = 2 seconds.
		mAwakeTime = mAwakeCounter = 0.5f * GetAwakingMeasureDiv2(iType) * iMeasureOfMsec;



		// The model spawns at the enemy's pose and is parented to it, so it follows every later
		// move and rotation.
		GameObject typeModel = TypeModels[(int)mType];
		GameObject model = (GameObject)GameObject.Instantiate(typeModel, transform.position, transform.rotation);
		model.transform.localScale = Vector3.one * ModelScale;
		model.transform.parent = transform;
		mAnim = model.GetComponentInChildren<Animation>();

		SetAnimation("Wait");

		// Speed 1 / measure length makes a one-second clip span one measure, keeping the animation
		// in step with the tempo.
		mAnim["Wait"].speed = 1.0f / Tempo.Inst.MeasureOfMSec;
		mAnim["Wait"].layer = 0;
		mAnim["Wait"].blendMode = AnimationBlendMode.Blend;


		mAnim["Attack"].speed = 1.0f / Tempo.Inst.MeasureOfMSec;
		mAnim["Attack"].layer = 0;
		mAnim["Attack"].blendMode = AnimationBlendMode.Blend;

		mAnim["Damage"].speed = 1.0f / Tempo.Inst.MeasureOfMSec;
		mAnim["Damage"].layer = 0;
		mAnim["Damage"].blendMode = AnimationBlendMode.Blend;


		// 西瓜だけがkappa(clone)の子供になる
		if (mType == Type.Kappa)
		{
			// This path must match the Kappa model's hierarchy; the melon rides on that hand until
			// it is released.
			Transform suikaParent = transform.FindChild("kappa(Clone)/kappa_anim/rig/root/hand_ik_L");

			mSuika = (GameObject)GameObject.Instantiate(Suika, suikaParent.position, Quaternion.identity);
			mSuika.transform.parent = suikaParent;
			mSuika.transform.localScale = SuikaScale * Vector3.one;
			mSuika.transform.localPosition = new Vector3(-0.6244712f, 0, 1.270439f);
			// Hidden until Update sees mElapsed cross SuikaVisibleTime.
			mSuika.renderer.enabled = false;
			mSuikaReleased = false;
		}

		// 最終的に原点まで移動する処理・・のために、経過時間から割合を計算して対応する座標へ移動させて行く

		// メロディタイミングまでの時間を修正
		PeakTime = iMeasureOfMsec * (PeakedHitWait * GetLifeMeasureDiv2(iType));
		// そこから0.5小節はダメージ判定する
		HitTime = PeakTime + iMeasureOfMsec * 0.5f;
		// そこから0.5小節は後片付けの時間にあてる
		GameDoneTime = HitTime + iMeasureOfMsec * 0.5f;
		// そこから5小節生きている
		LifeTime = PeakTime + iMeasureOfMsec * 5.5f;

		mMoveTarget = iMoveTarget;
		// 斬る判定の誤差
		mMoveTimeRange = 0.5f * iMeasureOfMsec;
		// The blade appears half a measure before the peak. A Nomin with a 2 second measure and
		// PeakedHitWait 0.5 has life count 4, giving PeakTime 4, HitTime 5, GameDoneTime 6,
		// LifeTime 15 and BladeTime 3, all on the mElapsed clock.
		BladeTime = PeakTime - mMoveTimeRange;


		// Four slots: the base clip, two action clips and a slash clip; slot 3 stays empty for a
		// Kappa.
		maAudioSource = new AudioSource[4];



		GameObject audioInst_1 = (GameObject)GameObject.Instantiate(AudioBase);
		audioInst_1.transform.parent = transform;
		audioInst_1.audio.clip = AudioClips[0];
		// PlayDelayed counts from this call, so iWait is added to reach the moment the wait phase
		// ends.
		audioInst_1.audio.PlayDelayed(iWait);
		maAudioSource[0] = audioInst_1.audio;


		GameObject audioInst_2 = (GameObject)GameObject.Instantiate(AudioBase);
		audioInst_2.transform.parent = transform;
		float delaySec_2 = 0.0f;
		switch (iType)
		{
			case Type.Nomin:
				audioInst_2.audio.clip = ActionSounds[(int)ActionSoundType.NOMIN_1];
				break;
			case Type.Samurai:
				audioInst_2.audio.clip = ActionSounds[(int)ActionSoundType.SAMURAI_1];
				break;
			case Type.Ronin:
				audioInst_2.audio.clip = ActionSounds[(int)ActionSoundType.RONIN_1];
				break;
			case Type.Kappa:
				// A Kappa's first action sound waits an extra half measure after awakening ends.
				delaySec_2 = 0.5f * iMeasureOfMsec;
				audioInst_2.audio.clip = ActionSounds[(int)ActionSoundType.KAPPA_1];
				break;
		}
		audioInst_2.audio.PlayDelayed(iWait + mAwakeCounter + delaySec_2);
		maAudioSource[1] = audioInst_2.audio;

		GameObject audioInst_3 = (GameObject)GameObject.Instantiate(AudioBase);
		audioInst_3.transform.parent = transform;
		switch (iType)
		{
			case Type.Nomin:
				audioInst_3.audio.clip = ActionSounds[(int)ActionSoundType.NOMIN_2];
				break;
			case Type.Samurai:
				audioInst_3.audio.clip = ActionSounds[(int)ActionSoundType.SAMURAI_2];
				break;
			case Type.Ronin:
				audioInst_3.audio.clip = ActionSounds[(int)ActionSoundType.RONIN_2];
				break;
			case Type.Kappa:
				audioInst_3.audio.clip = ActionSounds[(int)ActionSoundType.KAPPA_2];
				break;
		}
		audioInst_3.audio.PlayDelayed(iWait + PeakTime);
		maAudioSource[2] = audioInst_3.audio;

		if (iType != Type.Kappa)
		{
			GameObject audioInst_4 = (GameObject)GameObject.Instantiate(AudioBase);
			audioInst_4.transform.parent = transform;
			// randomとる
			int randomIndex = Random.Range(0, SlashSounds.Length);
			audioInst_4.audio.clip = SlashSounds[randomIndex];

			// The slash plays half a measure after the peak, except for a Ronin, whose slash plays
			// at the peak.
			float sec_4 = 0.5f;
			if (iType == Type.Ronin)
			{
				sec_4 = 0.0f;
			}
			audioInst_4.audio.PlayDelayed(iWait + PeakTime + iMeasureOfMsec * sec_4);
			audioInst_4.audio.pitch = 0.55f;
			audioInst_4.audio.volume *= 0.75f;
			maAudioSource[3] = audioInst_4.audio;
		}



		// 小節進行を取得
		mLastMeasure = Tempo.Inst.Measure;
		// Starting from the current measure keeps UpdateAnim from counting a change on the first
		// frame.
		mMeasureProgress = 0.0f;

		if (mType != Type.Kappa)
		{
			// 刃生成
			mBladeInst = (GameObject)GameObject.Instantiate(BladePrefab);
			// BladePrefab must carry a TimeTrailRanderer. Its two ends are tied to TrailA and
			// TrailB under the weapon mesh, so the trail follows the swing.
			mTrail = mBladeInst.GetComponent<TimeTrailRanderer>();

			switch (mType)
			{
				// モデルの座標が腰にあるので上半身に延長してる
				case Type.Nomin:
					mTrail.PosA = transform.FindChild("e1(Clone)/e1_anim_t2/Cube_001/TrailA");
					mTrail.PosB = transform.Find("e1(Clone)/e1_anim_t2/Cube_001/TrailB");
					break;
				case Type.Samurai:
					mTrail.PosA = transform.FindChild("e2(Clone)/e2_anim/Cube_001/TrailA");
					mTrail.PosB = transform.Find("e2(Clone)/e2_anim/Cube_001/TrailB");
					break;
				case Type.Ronin:
					mTrail.PosA = transform.FindChild("e3(Clone)/e3_anim/Cube_001/TrailA");
					mTrail.PosB = transform.Find("e3(Clone)/e3_anim/Cube_001/TrailB");
					break;
			}
		}
	}

	// タイミングが下手ほど悪い判定
	Score.GradeType BusteredRate()
	{
		// Grades the slash by its distance from PeakTime as a fraction of the measure: up to 0.025
		// is S, up to 0.04 A, 0.075 B, 0.1 C, and beyond that D. With a 2 second measure, 0.06
		// seconds off exceeds 0.05 but not 0.08, so it grades A.
		float delta =Mathf.Abs(mElapsed - PeakTime);
		if (delta > 0.5 * Tempo.Inst.MeasureOfMSec)
		{
			return Score.GradeType.D;
		}
		else if (delta > 0.1 * Tempo.Inst.MeasureOfMSec)
		{
			return Score.GradeType.D;
		}
		else if (delta > 0.075 * Tempo.Inst.MeasureOfMSec)
		{
			return Score.GradeType.C;
		}
		else if (delta > 0.04 * Tempo.Inst.MeasureOfMSec)
		{
			return Score.GradeType.B;
		}
		else if (delta > 0.025 * Tempo.Inst.MeasureOfMSec)
		{
			return Score.GradeType.A;
		}
		else
		{
			return Score.GradeType.S;
		}
	}


	/// <summary>
	/// True only during the Update whose step crosses PeakTime; it is cleared at the start of each
	/// Update and read by autoplay in GameSequence.
	/// </summary>
	public bool IsBestTiming = false;

	// ゲーム内で秒がいつの題が必要になったら
	// Elapsed 0 ～ n で進める
	// mElapsed + Time.deltaTimeが通り過ぎていたら、タイミングを通り過ぎているので
	// そのタイミングの処理を行う
	void Update ()
	{
		IsBestTiming = false;

		if (SoundManager.Inst.MuteSE)
		{
		}



		// mObjectElapsedは1秒で1進む
		mObjectElapsed += Time.deltaTime;
		UpdateAnim();


		// timeDelta can be shortened when a phase ends partway through a frame. The leftover time
		// carries into the next phase, so mElapsed starts exactly when awakening ends.
		float timeDelta = Time.deltaTime;



		// 待ちフェイズ
		if (mWaitCounter > 0.0f)
		{
			// The whole frame step goes to the wait, and on the frame it ends the overshoot
			// becomes timeDelta for the next phase; a counter of 0.01 and a step of 0.016 leave
			// 0.006.
			mWaitCounter -= Time.deltaTime;
			if (mWaitCounter > 0)
			{	return;	}
			timeDelta = -mWaitCounter;

			// エフェクト出現！
			GameObject effInst = (GameObject)GameObject.Instantiate(AwakeingEffect, transform.position + AwakeingEffect.transform.position, Quaternion.identity);
			// The effect is parented so it moves with the enemy.
			effInst.transform.parent = transform;
		}

		// 覚醒中フェイズ
		if (mAwakeCounter > 0.0f)
		{
			// Seconds already spent awakening, clamped to 1, serve as the lerp factor, so the turn
			// toward the player eases in and is complete after one second.
			float asScale = Mathf.Clamp(mAwakeTime - mAwakeCounter, 0.0f, 1.0f);
			// Requires an object tagged Player. Facing is computed from mMoveTarget, not from the
			// enemy, toward a point 1.5 units ahead of the player.
			Transform playerTrans = GameObject.FindGameObjectWithTag("Player").transform;
			Vector3 playerPos = playerTrans.position + playerTrans.forward * 1.5f;
			Quaternion rotateTo = Quaternion.LookRotation(playerPos - mMoveTarget.position, Vector3.up);
			transform.rotation = Quaternion.Lerp(transform.rotation, rotateTo, asScale);

			// Uses timeDelta rather than the frame step, so only the time left after the wait is
			// spent here.
			mAwakeCounter -= timeDelta;
			if (mAwakeCounter > 0)
			{ return; }
			timeDelta = -mAwakeCounter;

			// The attack animation starts the moment awakening ends, in that same frame.
			SetAnimation("Attack");
		}


		if (mType == Type.Kappa)
		{
			// A Kappa faces the player directly every frame once it is active.
			Transform playerTrans = GameObject.FindGameObjectWithTag("Player").transform;
			Quaternion rotateTo = Quaternion.LookRotation(playerTrans.position - transform.position, Vector3.up);
			transform.rotation = rotateTo;


			if (!IsBustered && !IsGameDone)
			{
				// This is the crossing test also used by the timing events below: it is true only
				// in the frame where mElapsed passes the threshold.
				if (null != mSuika && !mSuika.renderer.enabled &&
					mElapsed < SuikaVisibleTime && SuikaVisibleTime <= mElapsed + timeDelta)
				{
					mSuika.renderer.enabled = true;
				}

				// 西瓜が来る
				if (mElapsed < SuikaReleaseTime && SuikaReleaseTime <= mElapsed + timeDelta)
				{
					// Release detaches the melon and fixes its path. Flight time runs to PeakTime,
					// and the target lies ahead of the player by 0.075 × 60 per second of flight
					// plus SuikaTargetOffsetZ, raised by SuikaTargetOffsetY; one second of flight
					// puts it 4.5 + 2 units forward.
					mSuikaStartPos = mSuika.transform.position;
					mSuikaFlowTime = PeakTime - mElapsed;
					float distPerFrame = 0.075f;
					mSuikaTargetPos = playerTrans.position + playerTrans.forward * distPerFrame * 60f * mSuikaFlowTime;
					mSuikaTargetPos += playerTrans.forward * SuikaTargetOffsetZ;
					mSuikaTargetPos.y += SuikaTargetOffsetY;
					mSuikaReleased = true;
					mSuika.transform.parent = null;
					mSuika.transform.rotation = Quaternion.Euler(90, mSuika.transform.rotation.eulerAngles.y, 0);
				}
				else if (mSuikaReleased && !mSuikaDone)
				{
					mSuikaFlowElapsed += timeDelta;
					mSuika.transform.Rotate(0, timeDelta * SuikaRotateRate, 0);
					// rate goes from 0 to 1 over the flight. The added SuikaVelY × (rate − rate²)
					// forms an arc that peaks at rate 0.5, where it adds SuikaVelY / 4, or 1.25
					// with the default of 5.
					float rate = (mSuikaFlowElapsed / mSuikaFlowTime);
					Vector3 suikaPos = Vector3.Lerp(mSuikaStartPos, mSuikaTargetPos, rate);
					suikaPos.y += SuikaVelY * rate;
					suikaPos.y -= SuikaVelY * rate * rate;
					if (suikaPos.y < mSuikaLimitY)
					{
						// Clamping and setting mSuikaDone stop further flight updates, and the
						// crash effect replaces the melon.
						suikaPos.y = mSuikaLimitY;
						mSuikaDone = true;

						// クラッシュ
						GameObject crashInst = (GameObject)GameObject.Instantiate(Suika_Crash, mSuika.transform.position, mSuika.transform.rotation);
						crashInst.transform.localScale = Vector3.one * ModelScale * SuikaScale;
						AudioSource.PlayClipAtPoint(SuikaCrashed, Vector3.zero);
						GameObject.Destroy(mSuika);
					}
					mSuika.transform.position = suikaPos;


				}
			}
		}

		// 演出
		if (!IsBustered)
		{
			// 刃生成
			if (mElapsed < BladeTime && BladeTime <= mElapsed + timeDelta)
			{
				// The slide's start point is captured once, on the frame crossing BladeTime, and
				// the trail begins emitting.
				mAttackStartPos = transform.position;
				if (null != mTrail)
				{
					mTrail.Emit = true;
					mTrail.transform.localScale = transform.localScale;
				}

			}

			if (BladeTime <= mElapsed && mElapsed < PeakTime)
			{
				// delta runs from 0 at BladeTime to 1 at PeakTime because the gap equals
				// mMoveTimeRange; with BladeTime 3 and a range of 1, mElapsed 3.5 puts the enemy
				// halfway.
				float inMeasure = mElapsed - BladeTime;
				float delta = inMeasure / mMoveTimeRange;
				if (mType != Type.Kappa)
				{
					Vector3 p = Vector3.Lerp(mAttackStartPos, mMoveTarget.position, delta);
					transform.position = p;
				}
			}


			// Peak and hit events sit inside the not-slashed check, so a slash before HitTime
			// avoids PlayerDamaged. A Kappa's miss still counts as damage, but it passes false so
			// the player does not react.
			if (mElapsed < PeakTime && PeakTime <= mElapsed + timeDelta)
			{
				IsBestTiming = true;
			}

			if (mElapsed < HitTime && HitTime <= mElapsed + timeDelta)
			{
				// 当たらなかったら死ぬ
				GameSequence.Inst.PlayerDamaged(mType != Type.Kappa);
				if (null != mTrail)
				{
					mTrail.Emit = false;
				}
			}
		}



		// Advancing after the checks lets each test compare the old mElapsed with old plus step,
		// so each threshold fires in exactly one frame.
		mElapsed += timeDelta;

		// Removal comes after GameDoneTime. The blade instance is destroyed separately because
		// Setup never parents it to the enemy.
		if (mElapsed >= LifeTime)
		{

			if (mType != Type.Kappa)
			{
				GameObject.Destroy(mBladeInst);
			}
			GameObject.Destroy(gameObject);

		}
	}

	void DebugLog()
	{
		string log = string.Empty;
		log += string.Format("Mes {0}/{1}, Awa {2} ", PopMeasure, PopMeasureDiv2, GetAwakingMeasureDiv2(mType));
		log += string.Format("AwaCnt {0}", mAwakeCounter);
		Debug.Log(log);
	}

	/// <summary>
	/// Number of half measures the awake phase lasts; unlisted values return 0, which means no
	/// awake phase.
	/// </summary>
	static public int GetAwakingMeasureDiv2(Type iType)
	{
		switch(iType)
		{
			case Type.Nomin:
				{	return 2;	}
			case Type.Samurai:
				{	return 2;	}
			case Type.Ronin:
				{	return 1;	}
			case Type.Kappa:
				{	return 2;	}
		}
		return 0;
	}

	// 演奏した時間（PeakTimeまで）にヒットするのに必要な秒
	// Peakのときに小節数に矛盾しないようにするなら
	// Peak - Life が小節数に含まれている事が条件
	static public int GetLifeMeasureDiv2(Type iType)
	{
		// The per-type count plus the awake count; Setup multiplies it by PeakedHitWait and the
		// measure length to get PeakTime. Unlisted values return -1.
		switch (iType)
		{
			case Type.Nomin:
				{	return 2 + GetAwakingMeasureDiv2(iType);	}
			case Type.Samurai:
				{	return 1 + GetAwakingMeasureDiv2(iType);	}
			case Type.Ronin:
				{	return 4 + GetAwakingMeasureDiv2(iType); }
			case Type.Kappa:
				{	return 4 + GetAwakingMeasureDiv2(iType); }
		}
		return -1;
	}


	// アクティブされてなかったら例外的に1000f
	//  典型値　なし／待機中 = 演奏1小節 + mAttackedCounter
	//          通過中の場合 = mAttackedCounter + プレイヤーに来るまでの時間
	//          切られたら = 典型値 + 数小節
	public float GetPlayerDist()
	{
		// 非アクティブだったら最大値
		if (IsBustered)
		{	return 1000.0f;	}
		else if (IsWaiting)
		{	return 1000.0f;	}
		else if (IsAwaking)
		{	return 1000.0f;	}

		// Moveで動いてる間はAttackedCounter
		float dist = mAttackedCounter;
		// ヒットする直前までは近づいてくるのと時間の和
		if (mElapsed < PeakTime)
		{
			// Before the peak the remaining time is added: a half measure of 1, PeakTime 4 and
			// mElapsed 3.5 give 1.5. After the peak the value stays at mAttackedCounter.
			dist += (PeakTime - mElapsed);
		}
		return dist;
	}

	public bool CanAttack()
	{
		if (IsBustered)
		{	return false;	}
		else if (IsWaiting)
		{	return false;	}
		else if (IsAwaking)
		{	return false;	}

		// PeakTimeに近い時間であったら

		float range = Mathf.Abs(PeakTime - mElapsed);
		// The attack window lies strictly within half a measure on either side of PeakTime.
		if (range >= 0.5 * Tempo.Inst.MeasureOfMSec)
		{
			return false;
		}

		// The melon flies in slowly, so a Kappa keeps the whole half-measure window too.
		if (mType == Type.Kappa && range >= 0.5f * Tempo.Inst.MeasureOfMSec)
		{
			return false;
		}
		return true;
	}

	void SetAnimation(string iName)
	{
		// mAnim must exist, so this runs only after Setup has built the model.
		mAnimName = iName;
		if (mAnim.IsPlaying("Damage"))
		{
			Debug.Log("D " + iName);
		}
		mAnim[iName].enabled = true;
		// The 0.2 second crossfade blends from the current clip, and resetting mMeasureProgress
		// restarts mAnimTime for the new action.
		mAnim.CrossFade(iName, 0.2f);

		mMeasureProgress = 0.0f;
		mActionStartInMeasure = Tempo.Inst.InMeasureDelta;
		mAnim[iName].time = 0.0f;
	}

	public Score.GradeType Bustered(Vector3 iSlashVec)
	{
		// The flag is set first, so from the next frame Update skips the blade, peak and hit
		// events.
		mIsBustered = true;

		Score.GradeType rate = BusteredRate();
		Vector3 effPos = transform.position;
		if (mType != Type.Kappa)
		{
			effPos += Vector3.up * (HitHeight + Random.Range(-HitRange, HitRange));
		}
		else
		{
			// タイミングいいと割る
			effPos = mSuika.transform.position;
			// A perfect S grade splits the melon with Suika_Half; otherwise an early slash uses
			// Suika_Fast and a late one Suika_Slow.
			GameObject effModel = Suika_Half;

			if (rate != Score.GradeType.S)
			{
				if (mElapsed < PeakTime)
				{
					effModel = Suika_Fast;
				}
				else
				{
					effModel = Suika_Slow;
				}
			}

			GameObject slashInst = (GameObject)GameObject.Instantiate(effModel, mSuika.transform.position, mSuika.transform.rotation);
			slashInst.transform.localScale = Vector3.one * ModelScale * SuikaScale;
			// The slash direction is handed to the Suika component of the spawned piece.
			Suika suikaComp = slashInst.GetComponent<Suika>();
			suikaComp.Forward = iSlashVec;

			GameObject.Destroy(mSuika);

		}
		GameObject effInst = (GameObject)GameObject.Instantiate(BusteredEffect, effPos, Random.rotation);
		effInst.transform.parent = transform;

		SetAnimation("Damage");


		if (null != mTrail)
		{
			// Deactivating the trail object stops its drawing; mBladeInst is still destroyed at
			// LifeTime.
			mTrail.gameObject.SetActive(false);
		}


		// けちょんけちょんで斬ったならSEが違う
		// 今はA以下
		switch (rate)
		{
			// HitSounds needs at least three clips: index 0 for D, 1 for C and B, and 2 for A and
			// S.
			case Score.GradeType.D:
				AudioSource.PlayClipAtPoint(HitSounds[0], Vector3.zero);
				break;
			case Score.GradeType.C:
			case Score.GradeType.B:
				AudioSource.PlayClipAtPoint(HitSounds[1], Vector3.zero);
				break;
			case Score.GradeType.A:
			case Score.GradeType.S:
				AudioSource.PlayClipAtPoint(HitSounds[2], Vector3.zero);
				break;
		}
		// 切られた敵はエフェクトを撒き散らすだけ

		return rate;
	}

	public GameObject BladePrefab;
	GameObject mBladeInst;

	TimeTrailRanderer mTrail;

	 public AudioClip[] HitSounds;
	 public AudioClip[] ActionSounds;
	 public AudioClip[] SlashSounds;

}
