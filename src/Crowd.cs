/*
 * Runs one crowd sprite that drifts sideways, fades in, then fades out and destroys itself. It
 * moves by adding to the Offset of its child CameraBillboard rather than to its own transform.
 * CrowdPopper instantiates the object and calls Setup at once, so Setup caches the renderer, speed
 * and base tint before Start and Update run. Start then picks the sprite's texture row from Type.
 */
using UnityEngine;

public class Crowd : MonoBehaviour {
	public const int NOF_TYPES = 4;

	/// <summary>
	/// 0-3
	/// </summary>
	public int Type;
	public Vector2 SpeedRange;
	/// <summary>
	/// オブジェクト生成されてから消えるまで
	/// </summary>
	public float LifeTime;
	/// <summary>
	/// このあいだ，じわじわ生成
	/// </summary>
	public float FadeInTime;
	/// <summary>
	/// このあいだ，じわじわ削除
	/// </summary>
	public float FadeOutTime;

	CameraBillboard mBillBorad;
	Renderer mRenderer;
	float mSpeed;
	float mElapsed;
	Color mBaseColor;
	bool mNoWait;
	
	void SetupComponents() {
		mRenderer = GetComponentInChildren<Renderer>();
		mBillBorad = GetComponentInChildren<CameraBillboard>();
	}

	void Start () {
		SetupComponents();
		var offset = mRenderer.material.mainTextureOffset;
		// Each row is a quarter of the texture tall, so Type 0 to 3 gives a y offset of 0, 0.25,
		// 0.5 or 0.75.
		offset.y = 0.25f * Type;
		mRenderer.material.mainTextureOffset = offset;
	}

	public void Setup(int iType, Vector3 iOffset, bool iNoWait) {
		SetupComponents();
		Type = iType;
		mNoWait = iNoWait;
		mSpeed = Random.Range(SpeedRange.x, SpeedRange.y);
		// The base tint is read before it is cleared so both fades can scale its alpha; with
		// iNoWait the sprite keeps its full tint from the first frame.
		mBaseColor = mRenderer.material.GetColor("_TintColor");
		if (false == mNoWait) {
			mRenderer.material.SetColor("_TintColor", Color.clear);
		}
		mBillBorad.Offset += iOffset;
	}

	void Update () {
		var dt = Time.deltaTime;
		mElapsed += dt;
		mBillBorad.Offset += Vector3.right * mSpeed * dt;
		if (FadeInTime > mElapsed && false == mNoWait) {
			var color = mBaseColor;
			float a = (mElapsed / FadeInTime);
			color.a = a * mBaseColor.a;
			mRenderer.material.SetColor("_TintColor", color);
		}
		// FadeOutTime is a point in time, not a duration: alpha falls linearly from full at
		// FadeOutTime to zero at LifeTime, e.g. FadeOutTime 8, LifeTime 10 and elapsed 9 give a =
		// 0.5.
		if (FadeOutTime > mElapsed) { return; }
		{
			var color = mBaseColor;
			float a = 1.0f - ((mElapsed - FadeOutTime) / (LifeTime - FadeOutTime));
			color.a = a * mBaseColor.a;
			mRenderer.material.SetColor("_TintColor", color);
		}
		if (LifeTime > mElapsed) { return; }
		Destroy(gameObject);
	}
}
