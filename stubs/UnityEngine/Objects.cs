// Plain stand-in for the Unity engine (no Unity runs here): objects, components and the transform hierarchy.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine {

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public readonly Type[] Types;
		public RequireComponent(Type type) { Types = new[] { type }; }
		public RequireComponent(Type type, Type type2) { Types = new[] { type, type2 }; }
	}

	/// <summary>
	/// Marks a private field that Instantiate copies, as it copies public fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class Object {
		string mName = "";
		internal bool mDestroyed;

		public virtual string name { get { return mName; } set { mName = value; } }

		static bool Alive(Object o) { return (object)o != null && !o.mDestroyed; }

		// A destroyed object compares equal to null, as in Unity.
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b) {
			if (!Alive(a) || !Alive(b)) { return Alive(a) == Alive(b); }
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && !Alive(this); }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original) {
			// In this stub only a GameObject can be cloned, and passing a component throws an
			// invalid cast. Unity instead clones the component's whole object and returns the
			// copied component.
			return Engine.Clone((GameObject)original);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject clone = Engine.Clone((GameObject)original);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		/// <summary>
		/// The object goes, with its children, at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) {
			if (Alive(obj)) { Engine.sDoomed.Add(obj); }
		}

		/// <summary>
		/// Active, live components of the given type, in the order they were created.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type) {
			var found = new List<Object>();
			foreach (Component c in Engine.sComponents) {
				if (type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy) { found.Add(c); }
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true;

		/// <summary>
		/// Any string is accepted here, unlike Unity, which throws when a tag is set that is not
		/// defined in the project.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name) {
			this.name = name;
			Engine.sObjects.Add(this);
			AddComponent(typeof(Transform));
		}

		public Transform transform { get { return (Transform)mComponents[0]; } }

		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy {
			get { return mActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Objects that become active for the first time get their Awake.
		/// </summary>
		public void SetActive(bool value) {
			if (mActiveSelf == value) { return; }
			mActiveSelf = value;
			if (activeInHierarchy) { Engine.AwakeAll(GetComponentsInChildren<Component>(true)); }
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			Component c = Engine.NewComponent(type, this);
			if (activeInHierarchy) { Engine.AwakeAll(new[] { c }); }
			return c;
		}

		public Component GetComponent(Type type) {
			foreach (Component c in mComponents) {
				if (type.IsInstanceOfType(c)) { return c; }
			}
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T GetComponentInChildren<T>() where T : Component {
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// Depth first, starting at this object; inactive objects only when asked.
		/// </summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component {
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found) where T : Component {
			if (!includeInactive && !go.activeInHierarchy) { return; }
			foreach (Component c in go.mComponents) {
				if (c is T) { found.Add((T)c); }
			}
			foreach (Transform child in go.transform.mChildren) { Collect(child.gameObject, includeInactive, found); }
		}

		public void SendMessage(string methodName, object value) {
			foreach (Component c in mComponents.ToArray()) {
				if (c is MonoBehaviour) { Engine.Call(c, methodName, value); }
			}
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		/// <summary>
		/// An undefined tag gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			var found = new List<GameObject>();
			foreach (GameObject go in Engine.sObjects) {
				if (go.tag == tag && go.activeInHierarchy) { found.Add(go); }
			}
			return found.ToArray();
		}
		public static GameObject FindGameObjectWithTag(string tag) {
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// The first active object of that name.
		/// </summary>
		public static GameObject Find(string name) {
			// Names are compared whole here, while Unity treats a name with slashes as a path.
			foreach (GameObject go in Engine.sObjects) {
				if (go.name == name && go.activeInHierarchy) { return go; }
			}
			return null;
		}
	}

	public class Component : Object {
		internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
		public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }

		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return mGameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return mGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() where T : Component { return mGameObject.GetComponentsInChildren<T>(false); }
		public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }

		public Renderer renderer { get { return mGameObject.renderer; } }
		public AudioSource audio { get { return mGameObject.audio; } }
		public Animation animation { get { return mGameObject.animation; } }

		/// <summary>
		/// Copies what Instantiate copies: public fields and fields marked SerializeField.
		/// </summary>
		internal virtual void CopyFrom(Component source, Dictionary<Object, Object> map) {
			Engine.CopyFields(source, this, map);
		}
	}

	public class Behaviour : Component {
		[SerializeField] bool mEnabled = true;
		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
		internal bool Runs { get { return mEnabled && mGameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool mAwoken;
		internal bool mStarted;
	}

	public sealed class Transform : Component {
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>
		/// Setting the parent keeps the world position, rotation and scale.
		/// </summary>
		public Transform parent {
			get { return mParent; }
			set {
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				if (mParent != null) { mParent.mChildren.Remove(this); }
				mParent = value;
				if (value != null) { value.mChildren.Add(this); }
				position = pos;
				rotation = rot;
				Vector3 ps = mParent == null ? Vector3.one : mParent.lossyScale;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
		}

		public Vector3 position {
			get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
			set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}
		public Vector3 lossyScale {
			get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
		}
		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) {
			return position + rotation * Vector3.Scale(lossyScale, p);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
		}

		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }

		public int GetChildCount() { return mChildren.Count; }
		public Transform GetChild(int index) { return mChildren[index]; }

		/// <summary>
		/// Follows an "a/b/c" path of child names; inactive children are found too.
		/// </summary>
		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t.mChildren.Find(c => c.name == part);
				if (t == null) { return null; }
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		internal override void CopyFrom(Component source, Dictionary<Object, Object> map) {
			var t = (Transform)source;
			localPosition = t.localPosition;
			localRotation = t.localRotation;
			localScale = t.localScale;
		}
	}
}
