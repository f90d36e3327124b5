/*
 * Stand-in for the Unity engine: the frame that Unity runs for a scene, and the static services
 * (time, input, application, log, layers) that src/ reads. Engine is the host's side: it holds the
 * objects, runs frames of 1/60 s with the inputs the host holds, and loads the scenes it registers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		internal static List<Component> all = new List<Component>();
		internal static List<Object> pending = new List<Object>();
		static List<Routine> routines = new List<Routine>();
		static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
		internal static string level;

		// The scene builders, by scene name, that Application.LoadLevel calls.
		public static Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
		public static bool quit;

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator steps;
			public float wait;
		}

		// Holds the inputs ("Horizontal=-1", "Jump", "C" …) for the coming frames and runs them.
		public static void Run(int frames, params string[] inputs) {
			var held = new Dictionary<string, float>();
			foreach (string input in inputs) {
				string[] parts = input.Split('=');
				held[parts[0]] = (parts.Length > 1) ? float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : 1;
			}
			for (int i = 0; i < frames && !quit; i++) {
				Input.before = Input.held;
				Input.held = held;
				Frame();
			}
		}

		// Clears every object, persistent ones too, and the time scale.
		public static void Reset() {
			foreach (GameObject go in Roots().ToArray())
				Kill(go);
			routines.Clear();
			touching.Clear();
			pending.Clear();
			level = null;
			quit = false;
			Time.timeScale = 1;
			Input.held = Input.before = new Dictionary<string, float>();
		}

		static void Frame() {
			MonoBehaviour[] behaviours = Behaviours().ToArray();
			Routine[] waiting = routines.ToArray();
			foreach (MonoBehaviour b in behaviours.Where(b => !b.started)) {
				b.started = true;
				Call(b, "Start");
			}
			foreach (MonoBehaviour b in behaviours)
				Call(b, "Update");
			foreach (Routine r in waiting) {
				r.wait -= Time.deltaTime;
				if (!r.owner)
					routines.Remove(r);
				else if (r.wait <= 0)
					Step(r);
			}
			Triggers();
			if (level != null && scenes.ContainsKey(level)) {
				foreach (GameObject go in Roots().Where(go => !go.persistent).ToArray())
					Kill(go);
				scenes[level]();
			} else if (level != null) {
				Debug.Log("Scene '" + level + "' couldn't be loaded: it is not registered.");
			}
			level = null;
			foreach (Object o in pending.ToArray())
				Kill(o);
			pending.Clear();
		}

		// Each pair of boxes of which one is a trigger gets Enter when it starts to overlap, Stay while it does, Exit when it stops.
		static void Triggers() {
			BoxCollider2D[] boxes = Boxes().ToArray();
			var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			for (int i = 0; i < boxes.Length; i++) {
				for (int j = i + 1; j < boxes.Length; j++) {
					BoxCollider2D a = boxes[i], b = boxes[j];
					if ((a.isTrigger || b.isTrigger) && a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y) {
						now.Add((a, b));
						Send(touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D", a, b);
					}
				}
			}
			foreach (var (a, b) in touching.Where(pair => !now.Contains(pair)))
				Send("OnTriggerExit2D", a, b);
			touching = now;
		}

		// Each side's behaviours get the message with the other side's collider.
		static void Send(string message, Collider2D a, Collider2D b) {
			foreach (var (self, other) in new[] { (a, b), (b, a) })
				foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
					Call(m, message, other);
		}

		internal static void Call(MonoBehaviour b, string message, params object[] args) {
			MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null || !b)
				return;
			try {
				method.Invoke(b, (method.GetParameters().Length == 0) ? null : args);
			} catch (TargetInvocationException e) {
				Debug.Log(e.InnerException);
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps) {
			Routine r = new Routine { owner = owner, steps = steps };
			routines.Add(r);
			Step(r);
		}

		// Runs a coroutine to its next yield: null waits one frame, WaitForSeconds waits scaled time.
		static void Step(Routine r) {
			try {
				if (r.steps.MoveNext()) {
					r.wait = (r.steps.Current as WaitForSeconds)?.seconds ?? 0;
					return;
				}
			} catch (System.Exception e) {
				Debug.Log(e);
			}
			routines.Remove(r);
		}

		static void Kill(Object o) {
			if (o is GameObject go) {
				foreach (Transform child in go.transform)
					Kill(child.gameObject);
				foreach (Component c in go.components)
					Kill(c);
				go.transform.parent = null;
			}
			all.Remove(o as Component);
			o.destroyed = true;
		}

		internal static GameObject Copy(GameObject source, Transform parent) {
			GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			copy.activeSelf = (parent == null) || source.activeSelf;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.rotation = source.transform.rotation;
			foreach (Component c in source.components.Skip(1)) {
				Component k = (Component)c.Clone();
				k.gameObject = copy;
				if (k is MonoBehaviour m)
					m.started = false;
				copy.components.Add(k);
				all.Add(k);
			}
			foreach (Transform child in source.transform)
				Copy(child.gameObject, copy.transform);
			return copy;
		}

		internal static void Awake(GameObject go) {
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
				Call(b, "Awake");
			foreach (Transform child in go.transform)
				Awake(child.gameObject);
		}

		static IEnumerable<GameObject> Roots() => all.OfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject);

		// Active objects only: inactive ones (prefabs) stay outside the frame, searches and physics.
		internal static IEnumerable<GameObject> Objects() => all.OfType<Transform>().Select(t => t.gameObject).Where(go => go.active);

		static IEnumerable<MonoBehaviour> Behaviours() => all.OfType<MonoBehaviour>().Where(b => b.enabled && b.gameObject.active);

		internal static IEnumerable<BoxCollider2D> Boxes() => all.OfType<BoxCollider2D>().Where(b => b.enabled && b.gameObject.active);
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime => timeScale / 60;
	}

	// "Down" means held in this frame and not in the one before.
	public static class Input {
		internal static Dictionary<string, float> held = new Dictionary<string, float>(), before = held;

		public static float GetAxisRaw(string axisName) => held.TryGetValue(axisName, out float value) ? value : 0;
		public static bool GetButtonDown(string buttonName) => held.ContainsKey(buttonName) && !before.ContainsKey(buttonName);
		public static bool GetKey(KeyCode key) => held.ContainsKey(key.ToString());
		public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
	}

	public enum KeyCode { C, Escape }

	public enum Space { World, Self }

	public static class Application {
		public static void Quit() => Engine.quit = true;
		public static void LoadLevel(string name) => Engine.level = name;
	}

	public static class Debug {
		public static void Log(object message) => System.Console.WriteLine(message);
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class ExecuteInEditMode : System.Attribute { }

	public class RequireComponent : System.Attribute {
		public RequireComponent(System.Type type) { }
	}

	// Layer names have no settings file here: "Default" is 0 and each new name takes the next index from 8.
	public struct LayerMask {
		static Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };
		int value;

		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };

		public static int NameToLayer(string layerName) {
			if (!layers.ContainsKey(layerName))
				layers[layerName] = System.Math.Max(7, layers.Values.Max()) + 1;
			return layers[layerName];
		}

		public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
	}
}
