/*
 * Moves one falling petal. Start picks a random velocity, spin, gravity factor and orientation.
 * Update integrates them each frame until LifeTime seconds have passed, then destroys the object.
 */
using UnityEngine;

/// <summary>
/// 満開の桜の花びら動作
/// </summary>
public class Leaf : MonoBehaviour {
	/// <summary>
	/// 生存時間
	/// </summary>
	public float LifeTime = 5f;
	/// <summary>
	/// 重力係数の乱数範囲
	/// </summary>
	public Vector2 GravityRange;
	/// <summary>
	/// 速度の初期値
	/// </summary>
	public Vector3 VelBase;
	/// <summary>
	/// 速度の乱数範囲
	/// </summary>
	public Vector3 Vel;
	/// <summary>
	/// 回転量の乱数範囲
	/// </summary>
	public Vector3 Rot;
	
	private Vector3 mVel;
	private Vector3 mRot;
	private float mGravity;
	private float mElapsed = 0;
	
	// Use this for initialization
	void Start () {
		// The extra speed on x and y is only ever positive, while z can take either sign; for
		// example, Vel.z of 2 adds between -2 and 2.
		mVel = VelBase + new Vector3(
			UnityEngine.Random.Range(0, Vel.x),
			UnityEngine.Random.Range(0, Vel.y),
			UnityEngine.Random.Range(-Vel.z, Vel.z)
			);
		// Spin on x is always 0.
		mRot = new Vector3(0, 
			UnityEngine.Random.Range(-Rot.y, Rot.y), 
			UnityEngine.Random.Range(-Rot.z, Rot.z)
			);
		
		mGravity = UnityEngine.Random.Range(GravityRange.x, GravityRange.y);
		transform.rotation = UnityEngine.Random.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		mElapsed		+= Time.deltaTime;
		// mGravity scales the project gravity: 0.5 with -9.81 over a 0.02 s frame lowers the y
		// speed by about 0.098.
		mVel.y			+= mGravity * Physics.gravity.y * Time.deltaTime;
		
		// 片方向にぶれる
		if(UnityEngine.Random.value < 0.5f){
			// On a coin flip, the x speed grows by 25 percent of itself per second, pushing it
			// further in whatever direction it already has.
			mVel.x	+= mVel.x * 0.25f * Time.deltaTime;
		}
		
		// 片方向にぶれる
		if(UnityEngine.Random.value < 0.5f){
			mVel.y	+= mVel.y * 0.1f * Time.deltaTime;
		}
		
		Vector3 p		= transform.position + mVel * Time.deltaTime;
		Vector3 r		= transform.eulerAngles;
		Vector3 r2		= r + mRot * Time.deltaTime;
		Quaternion r3	= Quaternion.Euler(r2);
		
		transform.position	= p;
		transform.rotation	= r3;
		
		
		// The last frame's move is applied before the object is destroyed.
		if(mElapsed < LifeTime)
			return;
		
		Destroy(gameObject);
	}
}
