/*
 * Moves a body by the displacement it is given and stops it at obstacles. On each axis of the
 * motion, rays are cast in its direction from the edge of the object's BoxCollider2D against
 * collisionMask; the motion is shortened to the nearest hit and the sides that touched are set in
 * collisions, which each Move clears first.
 */
using UnityEngine;

public class Controller2d : MonoBehaviour {

	public struct CollisionInfo {
		public bool above, below;
		public bool left, right;
	}

	public LayerMask collisionMask;
	public CollisionInfo collisions;

	// Rays start this far inside the box, so that a body resting against a surface still hits it.
	const float skinWidth = .015f;
	const int rayCount = 4;

	public void Move(Vector3 velocity) {
		collisions = new CollisionInfo ();
		BoxCollider2D box = GetComponent<BoxCollider2D> ();
		Vector2 min = (Vector2)transform.position + box.offset - box.size / 2 + new Vector2 (skinWidth, skinWidth);
		Vector2 max = min + box.size - new Vector2 (2 * skinWidth, 2 * skinWidth);

		if (velocity.x != 0) {
			float directionX = Mathf.Sign (velocity.x);
			float hit = Cast (new Vector2 ((directionX == 1) ? max.x : min.x, min.y), new Vector2 (0, max.y - min.y), new Vector2 (directionX, 0), Mathf.Abs (velocity.x) + skinWidth);
			if (hit >= 0) {
				velocity.x = (hit - skinWidth) * directionX;
				collisions.left = directionX == -1;
				collisions.right = directionX == 1;
			}
		}

		if (velocity.y != 0) {
			float directionY = Mathf.Sign (velocity.y);
			// The vertical rays start where the horizontal motion has already taken the box.
			float hit = Cast (new Vector2 (min.x + velocity.x, (directionY == 1) ? max.y : min.y), new Vector2 (max.x - min.x, 0), new Vector2 (0, directionY), Mathf.Abs (velocity.y) + skinWidth);
			if (hit >= 0) {
				velocity.y = (hit - skinWidth) * directionY;
				collisions.below = directionY == -1;
				collisions.above = directionY == 1;
			}
		}

		transform.Translate (velocity, Space.World);
	}

	// Casts rayCount rays from points spread along span and returns the distance to the nearest
	// hit within length, or -1 when there is none.
	float Cast(Vector2 from, Vector2 span, Vector2 direction, float length) {
		float nearest = -1;
		for (int i = 0; i < rayCount; i++) {
			RaycastHit2D hit = Physics2D.Raycast (from + span * i / (rayCount - 1), direction, length, collisionMask);
			if (hit) {
				length = hit.distance;
				nearest = hit.distance;
			}
		}
		return nearest;
	}
}
