/*
 * Moves this object around Target in the xz plane and keeps mRot, its angle in radians from 0 to
 * 2π, which Ground reads to choose slots.
 */
using UnityEngine;

public class OrbitMover : MonoBehaviour {
	public Transform Target;
	public float RotSpeed;
	public float BaseSpeed;
	
	public float mLength;
	public float mRot;
	
	// Use this for initialization
	void Start () {
		if(Target == null)
			return;

		// Height is dropped, so mLength is the horizontal radius, fixed at Start.
		Vector3 v = transform.position - Target.position;
		v.y				= 0;
		
		mLength			= v.magnitude;
		mRot			= Mathf.Atan2(v.z, v.x);
		
		// 0～2πに変換
		if(mRot < 0)
			mRot		+= (2 * Mathf.PI);		// 0.. (2*Phai-)
	}
	
	// Update is called once per frame
	void Update () {
		if(Target == null)
			return;

		// Negative or near-zero speeds stop all motion.
		if(RotSpeed < 0.001f)
			return;
		
		// For example, mRot 6.28 with RotSpeed 0.5 over 0.02 s gives 6.29, which is past 2π and
		// wraps to about 0.007.
		float rot		= mRot + RotSpeed * Time.deltaTime; // 角度加算
		
		// 0～2πに変換
		if(rot<0)
			rot			+= 2*Mathf.PI;		// 0.. (2*Phai-)
		if(rot>=2*Mathf.PI)
			rot			-= 2*Mathf.PI;

		Vector3 v		= new Vector3( Mathf.Cos(rot), 0, Mathf.Sin(rot) );
		Vector3 w		= v * mLength;
		// The wanted point lies on the circle at the object's own height. The object then steps
		// BaseSpeed units toward it per frame, not scaled by deltaTime, so it can end up off the
		// circle.
		Vector3 pos		= Target.position + new Vector3(w.x, transform.position.y - Target.position.y, w.z);
		
		// 進行方向のベクトルを求める
		Vector3 dv		= ( pos - transform.position ).normalized;
		
		// 進行ベクトル生成
		Vector3 dV		= dv * BaseSpeed;
		
		// 進行ベクトル反映
		pos				= transform.position + dV;

		// ベクトルによるラジアン再計算
		Vector2 vv		= new Vector2 (pos.x - Target.position.x, pos.z - Target.position.z);
		vv.Normalize ();
		
		// The angle of the wanted point is replaced by the angle of the position actually reached,
		// so mRot tracks the object.
		mRot			= rot;
		mRot			= Mathf.Atan2(vv.y, vv.x);
		
		// 0～2πに変換
		if(mRot < 0)
			mRot += (2 * Mathf.PI);		// 0.. (2*Phai-)
		
		if(mRot>=2*Mathf.PI)
			mRot	-= (2 * Mathf.PI);
		
		// Looking at the new point before moving faces the object along its step.
		transform.LookAt(pos);
		transform.position = pos;
		
	}
}
