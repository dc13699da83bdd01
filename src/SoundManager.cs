/*
 * A singleton that maps each BGMType to a call on SoundCrossFader, with Lower on side 0, Upper on
 * side 1 and Clear on the clear music. It also drives the global listener volume from a slider.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	static SoundManager sInst;
	public static SoundManager Inst { get { return sInst; } }

	public bool MuteSE;
	public enum BGMType {
		Upper, Lower, Clear
	}
	public UISlider VolumeSlider;

	// Use this for initialization
	void Start () {
		sInst = this;
	}
	
	// Update is called once per frame
	void Update () {
		// The listener volume follows the slider every frame, so every sound, not only the music,
		// is scaled by it.
		AudioListener.volume = VolumeSlider.sliderValue;
	}

	public float Volume { get { return VolumeSlider.sliderValue; } }
	public void Play(BGMType iType) {
		switch (iType) {
			case BGMType.Lower: SoundCrossFader.Inst.Play(true); break;
			case BGMType.Upper: SoundCrossFader.Inst.Play(false); break;
			case BGMType.Clear: SoundCrossFader.Inst.PlayClear(); break;
		}
	}
	public void Stop() {
		SoundCrossFader.Inst.Stop();
	}

	void OnGUI() {

	}
}
