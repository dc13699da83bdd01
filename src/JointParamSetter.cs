/*
 * Every frame, this pushes one shared set of soft limits onto each CharacterJoint found under this
 * object at Start. The four _Limit floats overwrite each SoftJointLimit's limit. Bounciness,
 * Spring and Damper go to the two swing limits only, so the twist limits keep whatever those
 * settings hold.
 */
using UnityEngine;

public class JointParamSetter : MonoBehaviour {
	
	public float LowTwistLimit_Limit	= -20;
	public float HighTwistLimit_Limit	= 70;
	public float Swing1Limit_Limit	= 40;
	public float Swing2Limit_Limit;
	
	public SoftJointLimit LowTwistLimit = new SoftJointLimit();
	public SoftJointLimit HighTwistLimit = new SoftJointLimit();
	public SoftJointLimit Swing1Limit = new SoftJointLimit();
	public SoftJointLimit Swing2Limit = new SoftJointLimit();
	public float Bounciness = 0.5f;
	public float Spring = 0.5f;
	public float Damper = 0.5f;
	
	CharacterJoint[] maTargets;
	
	// Use this for initialization
	void Start () {
		maTargets = GetComponentsInChildren<CharacterJoint>();
	}
	
	// Update is called once per frame
	void Update () {
		// These values are rewritten every frame, so changes made while running take effect on the
		// next frame.
		LowTwistLimit.limit = LowTwistLimit_Limit;
		HighTwistLimit.limit = HighTwistLimit_Limit;
		Swing1Limit.limit = Swing1Limit_Limit;
		Swing2Limit.limit = Swing2Limit_Limit;
		
		Swing1Limit.bounciness = Bounciness;
		Swing1Limit.spring = Spring;
		Swing1Limit.damper = Damper;
		
		Swing2Limit.bounciness = Bounciness;
		Swing2Limit.spring = Spring;
		Swing2Limit.damper = Damper;
		
		// The joint list is gathered once in Start, so joints added later are not updated.
		foreach(CharacterJoint joint in maTargets){
			joint.lowTwistLimit = LowTwistLimit;
			joint.highTwistLimit = HighTwistLimit;
			joint.swing1Limit = Swing1Limit;
			joint.swing2Limit = Swing2Limit;
		}
	}
}
