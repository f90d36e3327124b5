/*
 * Stand-in for the Unity engine: 2D physics on boxes, renderers, animation and sound. Nothing is
 * drawn or heard: renderers keep their state, Animator and AudioSource record what was asked of them.
 */
using System.Collections.Generic;

namespace UnityEngine {

	public class Collider2D : Behaviour {
		public bool isTrigger;
	}

	// The box is transform.position + offset with size; scale is ignored.
	public class BoxCollider2D : Collider2D {
		public Vector2 offset;
		public Vector2 size = new Vector2(1, 1);

		internal Vector2 min => (Vector2)transform.position + offset - size / 2;
		internal Vector2 max => min + size;
	}

	public struct RaycastHit2D {
		public Collider2D collider;
		public float distance;

		public Transform transform => collider.transform;

		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D {
		// The nearest box on a layer in layerMask, triggers included; a box that holds the origin is skipped.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
			direction = direction.normalized;
			RaycastHit2D nearest = new RaycastHit2D { distance = distance };
			foreach (BoxCollider2D box in Engine.Boxes()) {
				Vector2 min = box.min, max = box.max;
				float enter = 0, exit = nearest.distance;
				if ((layerMask & 1 << box.gameObject.layer) == 0 || (origin.x > min.x && origin.x < max.x && origin.y > min.y && origin.y < max.y))
					continue;
				if (Slab(origin.x, direction.x, min.x, max.x, ref enter, ref exit) && Slab(origin.y, direction.y, min.y, max.y, ref enter, ref exit))
					nearest = new RaycastHit2D { collider = box, distance = enter };
			}
			return nearest;
		}

		// Narrows [enter, exit] to where the ray lies between lo and hi on one axis.
		static bool Slab(float origin, float direction, float lo, float hi, ref float enter, ref float exit) {
			if (direction == 0)
				return origin >= lo && origin <= hi;
			float t1 = (lo - origin) / direction, t2 = (hi - origin) / direction;
			enter = System.MathF.Max(enter, System.MathF.Min(t1, t2));
			exit = System.MathF.Min(exit, System.MathF.Max(t1, t2));
			return enter <= exit;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer {
		public Color color;
	}

	public class MeshRenderer : Renderer { }

	public class Animator : Behaviour {
		public float speed = 1;
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		// The state last played, for the host to read.
		public string state;

		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
		public void Play(string stateName) => state = stateName;
	}

	public class AudioClip : Object { }

	// Plays nothing: it records the clip last played, for the host to read.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public AudioClip played;

		public void Play() => played = clip;
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) => played = clip;
	}

	public class ParticleSystem : Component { }
}
