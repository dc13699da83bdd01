/*
 * Drives the player's animation, sword visibility, effects and sounds. Start configures the clip
 * layers and enters Walk, and the public Wait, Walk, Run, Attack and Damage calls switch states.
 * Each frame, Update eases the OrbitMover speeds toward the state's targets and scrubs the
 * locomotion clips to the Tempo beat.
 */
using UnityEngine;

/// <summary>
/// プレイヤーのアニメーション.
/// </summary>
public class PlayerAnim: MonoBehaviour {
  public float RunCrossFadeTime = 0.25f;
  public float AttackCrossFadeTime = 0.025f;
  public float UnShetheTime = 0.5f;

  public GameObject DamageEffect;
  public float DamegeHeight;
  public float DamegeRange;

  public ParticleSystem LeafEffect;

  public Transform AddTransBase;
  
  public OrbitMover Mover;
  public TimeTrailRanderer TrailRenderer;

  /// <summary>
  /// Measure that counts as beat zero when Update scrubs the locomotion clips.
  /// </summary>
  int start_measure = 0;

  public AudioClip[] SlashSounds;
  public AudioClip DamageSound;

  enum MoveState {
    Wait,
    Walk,
    Run,
  }
  MoveState mState;

  float mStateElapsed;

  public GameObject UnShethe;
  public GameObject ShetheSword;
  float mUnShetheElapsed;

  /// <summary>
  /// When drawn, shows the unsheathed model and hides the sheathed one for UnShetheTime seconds;
  /// Update's countdown then calls Shethe(false).
  /// </summary>
  void Shethe(bool iDrawn) {
    if (iDrawn) {
      mUnShetheElapsed = UnShetheTime;
      UnShethe.SetActive(true);
      ShetheSword.SetActive(false);
    }
    else {
      UnShethe.SetActive(false);
      ShetheSword.SetActive(true);
    }
  }

  /// Use this for initialization
  void Start () {
    // Locomotion clips sit on layer 1 with speed 0, since Update sets their time from the beat;
    // attacks on layer 2 and the one-shot damage clip on layer 3 play over them.
    var wait_anim = this.gameObject.animation["Wait"];
    wait_anim.layer = 1;
    wait_anim.wrapMode = WrapMode.Loop;
    wait_anim.blendMode = AnimationBlendMode.Blend;
    wait_anim.speed = 0;
    var walk_anim = this.gameObject.animation["Walk"];
    walk_anim.layer = 1;
    walk_anim.wrapMode = WrapMode.Loop;
    walk_anim.blendMode = AnimationBlendMode.Blend;
    walk_anim.speed = 0;
    var run_anim = this.gameObject.animation["RunOrg"];
    run_anim.layer = 1;
    run_anim.wrapMode = WrapMode.Loop;
    run_anim.blendMode = AnimationBlendMode.Blend;
    run_anim.speed = 0;
    var damage_anim = this.gameObject.animation["Damage"];
    damage_anim.layer = 3;
    damage_anim.wrapMode = WrapMode.Once;
    damage_anim.blendMode = AnimationBlendMode.Blend;
    damage_anim.speed = 0.75f;
    var attack_anim_l = this.gameObject.animation["AttackL"];
    attack_anim_l.layer = 2;
    attack_anim_l.wrapMode = WrapMode.Once;
    attack_anim_l.blendMode = AnimationBlendMode.Blend;
    attack_anim_l.speed = 1;
    var attack_anim_r = this.gameObject.animation["AttackR"];
    attack_anim_r.layer = 2;
    attack_anim_r.wrapMode = WrapMode.Once;
    attack_anim_r.blendMode = AnimationBlendMode.Blend;
    attack_anim_r.speed = 1;

    Walk();
  }
  
  void Update () {
    // A negative value means no countdown is running; the field starts at 0, so the first frame
    // sheathes the sword.
    if (mUnShetheElapsed >= 0) {
      mUnShetheElapsed -= Time.deltaTime;
      if (mUnShetheElapsed < 0) {
        Shethe(false);
      }
    }

    mStateElapsed += Time.deltaTime;
    // Squared ramp: the per-frame lerp factor grows from 0 to 0.25 over the half second after a
    // state change, e.g. 0.2 s gives 0.04.
    var p = Mathf.Min(mStateElapsed, 0.5f);
    p *= p;

    float rot_speed = 1;
    float base_speed = 0.01f;
    float run_speed = 0.075f;
    switch (mState) {
    case MoveState.Wait:
      rot_speed = 0;
      break;
    case MoveState.Walk:
      rot_speed = 0.25f;
      break;
    }
    // Targets: Run gives 0.01 rotation and 0.075 base speed, Walk a quarter of those, and Wait
    // zero.
    Mover.RotSpeed = Mathf.Lerp(Mover.RotSpeed, base_speed * rot_speed, p);
    Mover.BaseSpeed =Mathf.Lerp(Mover.BaseSpeed, run_speed * rot_speed, p);

    var t = Tempo.Inst;
    // Beat is measures plus fraction, e.g. measure 5 with delta 0.5 gives time 5.5 on all three
    // clips.
    float beat = t.Measure - start_measure + t.InMeasureDelta;

    this.gameObject.animation["Wait"].time = beat;
    this.gameObject.animation["Walk"].time = beat;
    this.gameObject.animation["RunOrg"].time = beat;
  }

  void SetState(MoveState iState) {
    mState = iState;
    mStateElapsed = 0;
  }

  public void Wait() {
    // Re-entering the current state returns early, so the cross-fade and the elapsed timer are not
    // restarted.
    if (mState == MoveState.Wait) {
      return;
    }
    SetState(MoveState.Wait);
    Shethe(false);
    this.gameObject.animation.CrossFade("Wait", 0.5f);
    LeafEffect.enableEmission = false; 
  }

  public void Walk() {
    if (mState == MoveState.Walk) {
      return;
    }
    SetState(MoveState.Walk);
    Shethe(false);
    this.gameObject.animation.CrossFade("Walk", 0);
    LeafEffect.enableEmission = false;
  }

  public void Run() {
    if (mState == MoveState.Run) {
      return;
    }
    SetState(MoveState.Run);
    Shethe(false);
    this.gameObject.animation.CrossFade("RunOrg", RunCrossFadeTime);
    LeafEffect.enableEmission = true;
  }

  public Vector3 Attack() {
    // Alternates left and right swings while AttackL is playing. It returns transform.right for a
    // left swing and its negation for a right one as the move offset.
    Vector3 add_move = transform.right;
    int index = Random.Range(0, SlashSounds.Length);
    AudioSource.PlayClipAtPoint(SlashSounds[index], Vector3.zero);
    Shethe(true);
    if (this.gameObject.animation.IsPlaying("AttackL")) {
      this.gameObject.animation.CrossFade("AttackR", AttackCrossFadeTime);
      add_move *= -1;
    }
    else {
      this.gameObject.animation.CrossFade("AttackL", AttackCrossFadeTime);
    }
    // Keeps RunOrg fully weighted under the attack layer.
    this.gameObject.animation.Blend("RunOrg", 1, RunCrossFadeTime);
    TrailRenderer.Emit = true;
    TrailRenderer.LifeLimit = 0.01f;
    return add_move;
  }
  
  public void Damage() {
    Shethe(false);
    Vector3 pos = transform.position;
    pos += Vector3.up * (DamegeHeight + Random.Range(-DamegeRange, DamegeRange));
    GameObject effect = (GameObject)Instantiate(DamageEffect, pos, Quaternion.identity);
    // Parented so the effect follows the player.
    effect.transform.parent = transform;
    this.gameObject.animation.Play("Damage");
    // Returns to RunOrg after the damage clip ends.
    this.gameObject.animation.CrossFadeQueued("RunOrg");
    AudioSource.PlayClipAtPoint(DamageSound, Vector3.zero);
  }
}
