/*
 * Stand-in for the Unity engine: objects, components and the scene hierarchy, as far as src/ and
 * its host use them. The frame that drives them is in Engine.cs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		internal bool destroyed;

		public virtual string name { get; set; }

		// Unity's null rule: a destroyed object equals null and is false as a bool.
		public static bool operator ==(Object a, Object b) {
			bool aGone = a is null || a.destroyed, bGone = b is null || b.destroyed;
			return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override string ToString() => name + " (" + GetType().Name + ")";

		internal Object Clone() => (Object)MemberwiseClone();

		// Takes effect at the end of the frame.
		public static void Destroy(Object o) => Engine.pending.Add(o);

		public static void DontDestroyOnLoad(Object o) {
			if (o is GameObject go)
				go.persistent = true;
		}

		// Copies the original's object, with its components and children; returns the copy of the original.
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			GameObject copy = Engine.Copy(source, null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Awake(copy);
			return copy as T ?? copy.components[source.components.IndexOf(original as Component)] as T;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true, persistent;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
		}

		internal bool active => activeSelf && (transform.parent == null || transform.parent.gameObject.active);

		public void SetActive(bool value) => activeSelf = value;

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			Engine.all.Add(component);
			if (component is MonoBehaviour behaviour && active)
				Engine.Call(behaviour, "Awake");
			return component;
		}

		public static GameObject Find(string name) => Engine.Objects().FirstOrDefault(go => go.name == name);

		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects().Where(go => go.tag == tag).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		public static void print(object message) => Debug.Log(message);
	}

	// World position is the parent's position plus the local position times the parent's scale (no rotation).
	public class Transform : Component, IEnumerable {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = Quaternion.identity;

		public Transform parent {
			get => parentTransform;
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Vector3 position {
			get {
				if (parent == null)
					return localPosition;
				Vector3 p = parent.position, s = parent.localScale;
				return new Vector3(p.x + localPosition.x * s.x, p.y + localPosition.y * s.y, p.z + localPosition.z * s.z);
			}
			set {
				if (parent == null) {
					localPosition = value;
					return;
				}
				Vector3 p = parent.position, s = parent.localScale;
				localPosition = new Vector3((value.x - p.x) / s.x, (value.y - p.y) / s.y, (value.z - p.z) / s.z);
			}
		}

		// Rotation is not applied: src/ translates in Space.World only.
		public void Translate(Vector3 translation, Space relativeTo) => position += translation;

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}
}
