// Plain stand-in for the Unity engine (no Unity runs here): the built-in components and assets that the
// game calls. Nothing is drawn or heard and no physics solver runs; each keeps and advances its values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public sealed class Camera : Behaviour {
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;
		public float fieldOfView = 60;

		/// <summary>
		/// The first active camera tagged MainCamera.
		/// </summary>
		public static Camera main {
			get {
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera")) {
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) { return c; }
				}
				return null;
			}
		}

		/// <summary>
		/// Pinhole projection onto the whole screen; z is the depth in front of the camera.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float f = Screen.height * 0.5f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float z = Mathf.Abs(p.z) < 1e-5f ? 1e-5f : p.z;
			return new Vector3(Screen.width * 0.5f + p.x * f / z, Screen.height * 0.5f + p.y * f / z, p.z);
		}
	}

	/// <summary>
	/// An asset made by the host; Unity makes these in its editor.
	/// </summary>
	public class Texture : Object { }

	public sealed class Texture2D : Texture {
		Color[] mPixels;
		int mWidth;

		public Texture2D(int width, int height) {
			mWidth = width;
			mPixels = new Color[width * height];
		}
		public void SetPixel(int x, int y, Color color) { mPixels[y * mWidth + x] = color; }
		public void Apply() { }
	}

	/// <summary>
	/// Colours by property name, such as _TintColor; the host makes materials with a name.
	/// </summary>
	public sealed class Material : Object {
		readonly Dictionary<string, Color> mColors = new Dictionary<string, Color>();
		public Vector2 mainTextureOffset;

		public Material(string name) { this.name = name; }
		public Material(Material source) {
			name = source.name;
			mainTextureOffset = source.mainTextureOffset;
			foreach (var pair in source.mColors) { mColors[pair.Key] = pair.Value; }
		}

		public Color GetColor(string propertyName) {
			Color c;
			return mColors.TryGetValue(propertyName, out c) ? c : Color.clear;
		}
		public void SetColor(string propertyName, Color color) { mColors[propertyName] = color; }
	}

	public class Renderer : Component {
		[SerializeField] Material mShared;
		bool mOwnCopy;
		public bool enabled = true;
		public bool castShadows = true;

		public Material sharedMaterial { get { return mShared; } set { mShared = value; mOwnCopy = false; } }

		/// <summary>
		/// The renderer's own copy, made on first use, as in Unity.
		/// </summary>
		public Material material {
			get {
				if (!mOwnCopy && mShared != null) { mShared = new Material(mShared); mOwnCopy = true; }
				return mShared;
			}
			set { sharedMaterial = value; }
		}
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class Mesh : Object {
		public Vector3[] vertices;
		public Vector2[] uv;
		public Color[] colors;
		public int[] triangles;

		// Nothing is drawn, so there are no normals or bounds to keep.
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }

		internal Mesh Copy() {
			return new Mesh { name = name, vertices = (Vector3[])vertices?.Clone(), uv = (Vector2[])uv?.Clone(),
				colors = (Color[])colors?.Clone(), triangles = (int[])triangles?.Clone() };
		}
	}

	public sealed class MeshFilter : Component {
		[SerializeField] Mesh mShared;
		bool mOwnCopy;

		public Mesh sharedMesh { get { return mShared; } set { mShared = value; mOwnCopy = false; } }

		/// <summary>
		/// The filter's own mesh: a shared one is copied on first use, as in Unity.
		/// </summary>
		public Mesh mesh {
			get {
				if (!mOwnCopy && mShared != null) { mShared = mShared.Copy(); mOwnCopy = true; }
				return mShared;
			}
			set { mShared = value; mOwnCopy = true; }
		}
	}

	/// <summary>
	/// Forces change its velocities (force times step over mass); gravity and velocity move it each
	/// frame. There are no collisions.
	/// </summary>
	public sealed class Rigidbody : Component, IStepped {
		public float mass = 1;
		public float drag;
		public bool useGravity = true;
		[NonSerialized] public Vector3 velocity;
		Vector3 mAngularVelocity;

		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force) { velocity += force * Time.deltaTime / mass; }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddTorque(float x, float y, float z) { mAngularVelocity += new Vector3(x, y, z) * Time.deltaTime / mass; }

		void IStepped.Step(float deltaTime) {
			if (useGravity) { velocity += Physics.gravity * deltaTime; }
			velocity *= Mathf.Max(0, 1 - drag * deltaTime);
			transform.position += velocity * deltaTime;
			if (mAngularVelocity.sqrMagnitude > 0) {
				transform.rotation = Quaternion.AngleAxis(mAngularVelocity.magnitude * deltaTime * Mathf.Rad2Deg, mAngularVelocity) * transform.rotation;
			}
		}
	}

	public struct SoftJointLimit {
		public float limit, bounciness, spring, damper;
	}

	/// <summary>
	/// Only holds its limits: no joint is solved.
	/// </summary>
	public sealed class CharacterJoint : Component {
		public SoftJointLimit lowTwistLimit, highTwistLimit, swing1Limit, swing2Limit;
	}

	public sealed class ParticleSystem : Component {
		public bool enableEmission = true;
	}

	/// <summary>
	/// A named clip with a length; the host makes it, as Unity's editor would.
	/// </summary>
	public sealed class AudioClip : Object {
		public readonly float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	/// <summary>
	/// A playing source advances its time (times pitch) and stops at the end of its clip.
	/// </summary>
	public sealed class AudioSource : Behaviour, IStepped {
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		[NonSerialized] public float time;
		bool mPlaying;
		float mDelay = -1;
		bool mOneShot;

		public bool isPlaying { get { return mPlaying; } }

		public void Play() { mPlaying = true; mDelay = -1; }
		public void PlayDelayed(float delay) { mPlaying = false; mDelay = delay; }
		public void Stop() { mPlaying = false; mDelay = -1; time = 0; }

		/// <summary>
		/// Plays the clip on a new object that goes when the clip ends.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.mOneShot = true;
			source.Play();
		}

		void IStepped.Step(float deltaTime) {
			if (!enabled) { return; }
			if (mDelay >= 0) {
				mDelay -= deltaTime;
				if (mDelay >= 0) { return; }
				mPlaying = true;
				deltaTime = -mDelay;
				mDelay = -1;
			}
			if (!mPlaying) { return; }
			time += deltaTime * pitch;
			if (clip != null && time >= clip.length) {
				if (loop) { time = Mathf.Repeat(time, clip.length); }
				else { Stop(); }
			}
			if (mOneShot && !mPlaying) { Object.Destroy(gameObject); }
		}
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	/// <summary>
	/// A named clip with a length and wrap mode; the host makes it, as Unity's editor would.
	/// </summary>
	public sealed class AnimationClip : Object {
		public readonly float length;
		public WrapMode wrapMode;
		public AnimationClip(string name, float length, WrapMode wrapMode) {
			this.name = name;
			this.length = length;
			this.wrapMode = wrapMode;
		}
	}

	[Serializable]
	public sealed class AnimationState {
		public AnimationClip clip;
		public string name;
		public float time;
		public float speed = 1;
		public int layer;
		public bool enabled;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;

		public float length { get { return clip.length; } }
		bool Loops { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever; } }
		internal bool Playing { get { return enabled && (Loops || time < length); } }

		/// <summary>
		/// Once and Default clips stop, and rewind, at their length; Loop clips wrap.
		/// </summary>
		internal void Step(float deltaTime) {
			if (!enabled) { return; }
			time += deltaTime * speed;
			if (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong) { time = Mathf.Repeat(time, length); }
			else if (!Loops && time >= length) { Stop(); }
		}

		internal void Stop() {
			enabled = false;
			time = 0;
		}
	}

	/// <summary>
	/// One state per clip name. Play and CrossFade stop the other states of the same layer, Blend
	/// stops none, and CrossFadeQueued starts its state when the current one ends.
	/// </summary>
	public sealed class Animation : Behaviour, IStepped, IEnumerable {
		[SerializeField] List<AnimationState> mStates = new List<AnimationState>();
		AnimationState mCurrent;
		readonly Queue<string> mQueued = new Queue<string>();

		public AnimationClip clip;

		public void AddClip(AnimationClip clip, string newName) {
			if (this.clip == null) { this.clip = clip; }
			mStates.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode });
		}

		public AnimationState this[string name] { get { return mStates.Find(s => s.name == name); } }

		public bool isPlaying { get { return mStates.Exists(s => s.Playing); } }
		public bool IsPlaying(string name) {
			AnimationState s = this[name];
			return s != null && s.Playing;
		}

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name) {
			AnimationState state = this[name];
			if (state == null) { return false; }
			foreach (AnimationState s in mStates) {
				if (s != state && s.layer == state.layer) { s.Stop(); }
			}
			Blend(name, 1, 0);
			mCurrent = state;
			return true;
		}

		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fadeLength) { Play(name); }

		public void Blend(string name, float targetWeight, float fadeLength) {
			AnimationState state = this[name];
			// Weights are not simulated: nothing is drawn.
			state.enabled = true;
		}

		public void CrossFadeQueued(string name) { mQueued.Enqueue(name); }

		public IEnumerator GetEnumerator() { return mStates.GetEnumerator(); }

		void IStepped.Step(float deltaTime) {
			if (!enabled) { return; }
			foreach (AnimationState s in mStates) { s.Step(deltaTime); }
			if (mQueued.Count > 0 && (mCurrent == null || !mCurrent.Playing)) { Play(mQueued.Dequeue()); }
		}
	}
}
