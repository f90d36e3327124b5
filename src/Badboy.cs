/*
 * Drives one enemy. Each frame it applies gravity and jumping, eases horizontal speed toward
 * input.x times moveSpeed, and hands the displacement to Controller2d.Move. DecisionMaking then
 * sets tag, layer and target according to hostile. A hostile enemy hunts the nearest "corrupted"
 * object and a bribed one hunts the nearest "badboy". When the target is in sight it steers input
 * toward it. The trigger callbacks set cover, which the animator and DecisionMaking both read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Badboy : MonoBehaviour {

	public int life = 100;

	public float jumpHeight = 4;
	public float timeToJumpApex = .4f;
	public float accelerationTimeAirborne = .2f;
	public float accelerationTimeGrounded = .1f;
	public float moveSpeed = 7;

	float gravity = -20;
	float jumpVelocity = 8f;
	public Vector3 velocity;
	float velocityXSmoothing;

	Controller2d controller;

	public GameObject sprite;

	public Vector2 input;

	public bool cover;
	public GameObject target;

	public bool asTargetInSight;

	public bool hostile = true;

	public GameObject iconCorrupted;

	public AudioClip dieAudio;

	void Start() {
		controller = GetComponent<Controller2d> ();

		// Derives gravity and jump speed from jump height and time to apex: with 4 and 0.4,
		// gravity is -8/0.16 = -50 and jumpVelocity is 50*0.4 = 20. moveSpeed is then randomised,
		// so the inspector value is replaced.
		gravity = -(2*jumpHeight) / Mathf.Pow(timeToJumpApex,2);
		jumpVelocity = Mathf.Abs(gravity) * timeToJumpApex;
		moveSpeed = Random.Range(2.2f, 2.8f);
	}

	/// <summary>
	/// Waits 0.1 s before destroying, so the enemy keeps moving and deciding during that window.
	/// </summary>
	IEnumerator Death() 
	{
		yield return new WaitForSeconds(0.1f);
		Destroy(gameObject);	
	}
		


	void Update() {
		if (life <= 0) {
			StartCoroutine (Death ());
		}

		// Clearing vertical speed on floor or ceiling contact stops gravity building up while
		// standing and ends a jump against a ceiling.
		if (controller.collisions.above || controller.collisions.below) {
			velocity.y = 0;
		}


		if (input.y == 1 && controller.collisions.below) {
			velocity.y = jumpVelocity;
		}

		float targetVelocityX = input.x * moveSpeed;
		// Smoothing time is 0.1 s on the ground and 0.2 s in the air, so turns are sharper when
		// grounded.
		velocity.x = Mathf.SmoothDamp (velocity.x, targetVelocityX, ref velocityXSmoothing, (controller.collisions.below)?accelerationTimeGrounded:accelerationTimeAirborne);
		velocity.y += gravity * Time.deltaTime;

		controller.Move (velocity * Time.deltaTime);

		DecisionMaking ();

		if (cover) {
			sprite.GetComponent<Animator>().SetBool("cover", true);
		} else {
			sprite.GetComponent<Animator>().SetBool("cover", false);
		}
		// Below 0.2 units per second the enemy counts as standing, which hides the tiny tail left
		// by SmoothDamp.
		if(Mathf.Abs(velocity.x) < 0.2) {
			sprite.GetComponent<Animator>().SetBool("walking", false);
		}
		else {
			sprite.GetComponent<Animator>().SetBool("walking", true);
		}


		// Mathf.Sign returns 1 for zero, so an enemy at rest faces right. The sprite is mirrored
		// at a fixed scale of 3.
		float sign = Mathf.Sign (velocity.x);

		sprite.transform.localScale = new Vector3 (sign*3, 3, 3);
	}

	void DecisionMaking() {


		// About one frame in 300 jumps while in cover with the target in sight. input.y stays 1
		// until a later branch replaces input.
		if (Random.Range (0, 300) == 10 && cover && asTargetInSight) {
			input = new Vector2 (input.x, 1);
		}
			

		// Hostile behaviour
		if (hostile) {

			// Looking for the closests corrupted
			iconCorrupted.GetComponent<SpriteRenderer>().enabled = false;

			// Tag and layer are reapplied every frame, so other enemies' searches see the current
			// side as soon as hostile changes.
			transform.tag = "badboy";
			gameObject.layer = LayerMask.NameToLayer("badboys");

			// Compares squared distances to find the nearest object without a square root. If no
			// tagged object exists, target keeps its previous value.
			var gos = GameObject.FindGameObjectsWithTag("corrupted");
			var closest = float.PositiveInfinity;
			var position = transform.position;
			foreach (var go in gos) {
				var diff = go.transform.position - position;
				var curDistance = diff.sqrMagnitude;
				if (curDistance < closest) {
					target = go;
					closest = curDistance;
				}
			}
		}

		// Corrupted behaviour
		if(!hostile) {
			
			iconCorrupted.GetComponent<SpriteRenderer>().enabled = true;

			transform.tag = "corrupted";
			gameObject.layer = LayerMask.NameToLayer("corrupted");

			var gos = GameObject.FindGameObjectsWithTag("badboy");
			var closest = float.PositiveInfinity;
			var position = transform.position;
			foreach (var go in gos) {
				var diff = go.transform.position - position;
				var curDistance = diff.sqrMagnitude;
				if (curDistance < closest) {
					target = go;
					closest = curDistance;
				}
			}
		}


		// Behaviour when the target is in sight
		if (asTargetInSight) {

			// Going towards the target
			if (!cover) {
				// Both steering branches set input.y to 0, cancelling any pending jump. If the x
				// positions are equal, input is left unchanged.
				if (target.transform.position.x < transform.position.x) {
					input = new Vector2 (-1, 0);
				}
			}

			// Going towards the target
			if (!cover) {
				if (target.transform.position.x > transform.position.x) {
					input = new Vector2 (1, 0);
				}
			}
		} 

		// Default behaviour
		else if(!asTargetInSight && !cover && target != null) {

			// With no target in sight, the enemy keeps its last input and reverses only when it
			// bumps a wall on that side.
			if (controller.collisions.left) {
				input = new Vector2(1, 0);
			}
			if (controller.collisions.right) {
				input = new Vector2(-1, 0);
			}
		}

	}


	/// <summary>
	/// Leaving any trigger clears cover, whatever its tag.
	/// </summary>
	void OnTriggerExit2D(Collider2D collision) {
		cover = false;
	}

	void OnTriggerStay2D(Collider2D collision) {

		if(target != null && collision.transform.tag == "cover") {
			// Cover counts only if the cover object lies between this enemy and the target along
			// x. Example: enemy at 5, cover at 3, target at 0 gives signs of 2 and 3, both
			// positive, so cover is set.
			if (Mathf.Sign (transform.position.x - collision.transform.position.x) == Mathf.Sign (collision.transform.position.x - target.transform.position.x)) {
				if(asTargetInSight)
				cover = true;
			}
		}

		// Default behaviour
		if(!asTargetInSight) {
			// Without the target in sight cover is always cleared, overriding the check above.
			cover = false;
		}
	}
}
