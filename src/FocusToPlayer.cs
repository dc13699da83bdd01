using UnityEngine;

/// <summary>
/// 後から操作できる方向に目が向く
/// </summary>
[ExecuteInEditMode]
public class FocusToPlayer : MonoBehaviour {

	/// <summary>
	/// 見る方向ベクトルの基準
	/// </summary>
	public Transform LookTarget;
	/// <summary>
	/// 見る方向に長く見る
	/// </summary>
	public float LookTargetOffset;

	/// <summary>
	/// 直接目になるオブジェクト形状
	/// </summary>
	public Transform EyeBase;

	/// <summary>
	/// 目となるオブジェクトをその姿勢の前方方向の視点からのオフセット
	/// </summary>
	public Vector3 EyesOffsetRot;

	/// <summary>
	/// どれだけ遅く合わせるか
	/// </summary>
	public float FollowRate = 0.05f;

	// Use this for initialization
	void Awake() {
		
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (null == LookTarget) { return; }
		if (null == EyeBase) { return; }
		Vector3 orientToEye = EyeBase.forward * EyesOffsetRot.x;
		orientToEye += new Vector3(0, EyesOffsetRot.y, 0);
		orientToEye += EyeBase.right * -EyesOffsetRot.z;// X と Z が効いていないが
		// XとZは回転の積でＺが見た目上Xの回転になるためXでは効かない
		// 向いてるのが顔の直進方向なら↓でok zは直感的だけどxは合わない
		Vector3 eyesPos = EyeBase.position + orientToEye;
		// Moves 5 percent of the way each frame by default, so how fast it catches up depends on
		// frame rate.
		transform.position = (1.0f - FollowRate) * transform.position + FollowRate * eyesPos;


		// Pushes the look point along the face direction, not toward the target.
		Vector3 forward = LookTarget.position + (EyeBase.forward * LookTargetOffset);
		transform.LookAt(forward);
	}
}
