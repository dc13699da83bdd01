/*
 * Pushes child rigidbodies every frame. The push is a force along -forward, pulsed by a sine wave,
 * plus a term against this object's own frame-to-frame movement. restart draws a random pulse
 * period and a random starting phase. It runs again whenever a random overall duration of TimeBase
 * ± TimeRandomAdd runs out.
 */
using UnityEngine;


public class ForceSender : MonoBehaviour {
	public Rigidbody[] Targets;

	/// <summary>
	/// 力を送る対象の数
	/// </summary>
	public int SendLimit = 3;
	
	/// <summary>
	/// 送る向き１
	/// </summary>
	public Vector3 Dir = Vector3.right;
	
	/// <summary>
	/// 送るベースのつよさ　ニュートン
	/// </summary>
	public float Force = 1000.0f;

	public float ForceRandomAdd = 100.0f;

	/// <summary>
	/// 開始までの時間
	/// </summary>
	public float TimeBase = 2.5f;
	public float TimeRandomAdd = 1.5f;
	
	float mEndTime;
	float mDeltaTime;

	public float FreqTimeBase = 2.0f;
	public float FreqTimeRandomAdd = 1.5f;
	float mFreqEndTime;
	float mFreqDeltaTime;

	/// <summary>
	/// 送る力に速度を付与する
	/// </summary>
	public float VelRate = 100.0f;
	public float VelLimit = 10.0f;

	Vector3 mLastPos;

	void Start () {
		Targets = GetComponentsInChildren<Rigidbody>();
		restart();
		mLastPos = transform.position;
	}

	void Update () {
		if (null == Targets) { return; }

		mDeltaTime += Time.deltaTime;
		// restart sets mDeltaTime back to zero, so a new random duration starts together with the
		// new pulse.
		if (mDeltaTime >= mEndTime) { restart(); }
		
		mFreqDeltaTime += Time.deltaTime;
		if (mFreqDeltaTime > mFreqEndTime) { mFreqDeltaTime -= mFreqEndTime; }

		// 送る力
		var force = Force + Random.Range(-ForceRandomAdd, ForceRandomAdd);

		// rate rises from 0 to 1 and back to 0 over each period, e.g. a 2 s period at phase 0.5 s
		// gives sin(π/4) ≈ 0.71; the wrap above keeps the phase within the period, so rate stays
		// non-negative.
		float rate = Mathf.Sin(Mathf.PI*(mFreqDeltaTime / mFreqEndTime));


		// 渡す力
		var p = ((-transform.forward) * (force * Time.deltaTime * rate));	// 向きに係数かける
		// Points against the movement, scaled by VelRate and capped at VelLimit.
		Vector3 vel = mLastPos - transform.position;
		// This term is not scaled by deltaTime: moving 0.05 units in a frame with VelRate 100
		// gives 5, under the VelLimit of 10.
		vel *= VelRate;
		if (vel.magnitude > VelLimit) {
			vel.Normalize();
			vel *= VelLimit;
		}
		p += vel;

		mLastPos = transform.position;
		
		var count = 0;
		// Only the first SendLimit rigidbodies found by GetComponentsInChildren are pushed; if
		// SendLimit is 0 or below, count never equals it and every target is pushed.
		foreach (var t in Targets) {
			count++;
			t.AddForce(p);
			if (count == SendLimit) { break; }
		}

	}
	void restart() {
		mDeltaTime = 0.0f;
		mEndTime = TimeBase + Random.Range(-TimeRandomAdd, TimeRandomAdd);
		mFreqEndTime = FreqTimeBase + Random.Range(-FreqTimeRandomAdd, FreqTimeRandomAdd);
		mFreqDeltaTime = Random.Range(0, mFreqEndTime);
	}
}
