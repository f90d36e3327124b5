/*
 * Moves thrown cash. Its target horizontal speed decays toward zero, quickly on contact and slowly
 * in the air, while SmoothDamp follows it and gravity builds up.
 */
using UnityEngine;

public class Money : MonoBehaviour {

	public float jumpHeight = 4;
	public float timeToJumpApex = .4f;
	public float accelerationTimeAirborne = .02f;
	public float accelerationTimeGrounded;
	public float moveSpeed = 7;
	public bool canPick;

	float gravity = -20;
	float jumpVelocity = 8f;
	public Vector3 velocity;
	public float targetVelocityX;
	float velocityXSmoothing;

	Controller2d controller;


	void Start() {
		controller = GetComponent<Controller2d> ();

		gravity = -(2*jumpHeight) / Mathf.Pow(timeToJumpApex,2);
		jumpVelocity = Mathf.Abs(gravity) * timeToJumpApex;
	}
		


	void Update() {
		
		if (controller.collisions.above || controller.collisions.below) {
			velocity.y = 0;
			// At 60 fps, deltaTime*10 is about 0.17, so each frame keeps about 83% of the speed on
			// contact versus about 95% in the air.
			targetVelocityX = Mathf.Lerp (targetVelocityX, 0, Time.deltaTime * 10);
		} else {
			targetVelocityX = Mathf.Lerp (targetVelocityX, 0, Time.deltaTime * 3);
		}

		velocity.x = Mathf.SmoothDamp (velocity.x, targetVelocityX, ref velocityXSmoothing, (controller.collisions.below)?accelerationTimeGrounded:accelerationTimeAirborne);
		velocity.y += gravity * Time.deltaTime;

		// Once the target speed falls to 0.1 or below, Move is skipped on the ground, so the cash
		// stops there; in the air it keeps falling.
		if (Mathf.Abs (targetVelocityX) > 0.1 || !controller.collisions.below) {
			controller.Move (velocity * Time.deltaTime);
		}

		// canPick becomes true after the first ground contact and is never reset here.
		if (controller.collisions.below) {
			canPick = true;
		}
	}
}
