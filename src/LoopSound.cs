/*
 * Loops a clip on the required AudioSource. Start assigns the clip, Play, Stop and SetTime pass
 * through to the source, and Update wraps the play head back each frame.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class LoopSound: MonoBehaviour {

  public AudioClip LoopAudioClip;
  public float LoopStartMSec;
  public float LoopEndMSec = 10;

  private AudioSource mAudioSource;

  public void SetTime(float iTime) {
    mAudioSource.time = iTime;
  }
  public void Play() {
    mAudioSource.Play();
  }

  public void Stop() {
    mAudioSource.Stop();
  }

	// Use this for initialization
	void Start () {
    mAudioSource = gameObject.GetComponent<AudioSource>();
    mAudioSource.clip = LoopAudioClip;
	}
	
	void Update () {
    if (mAudioSource.time < LoopEndMSec) {
      return;
    }
    // Subtracting the span keeps the overshoot: with start 2 and end 10, a time of 10.3 becomes
    // 2.3.
    mAudioSource.time -= LoopEndMSec - LoopStartMSec;
	}

  void OnGUI() {
  }
}
