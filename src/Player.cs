/*
 * Drives the player character each frame: horizontal and jump input plus gravity build a velocity,
 * and its per-frame displacement goes to Controller2d.Move, whose collision flags steer the next
 * frame. Holding C while grounded sets cover, which shrinks the BoxCollider2D and switches the
 * animator. Trigger callbacks pick up money and hearts, record checkpoints in the persistent
 * "_save" object, and start shop or end coroutines that freeze movement through canMove. Manager
 * on the same object holds money, life and gameOver, and gameOver blocks most input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Controller2d))]
public class Player : MonoBehaviour {

	/// <summary>
	/// Kept across frames; ThrowMoney reads its x sign to aim thrown money.
	/// </summary>
	public Vector3 velocity;
	/// <summary>
	/// SmoothDamp's running rate, which must persist between calls for the smoothing to work.
	/// </summary>
	float velocityXSmoothing;

	Controller2d controller;

	public float jumpHeight = 4;
	public float timeToJumpApex = .4f;
	public float accelerationTimeAirborne = .2f;
	public float accelerationTimeGrounded = .1f;
	public float moveSpeed = 7;

	public bool cover;
	public GameObject sprite;
	public Text tutoGetin;
	public AudioClip jumpAudio;
	public AudioClip hurtAudio;
	public AudioClip gameOverAudio;
	public AudioClip heartAudio;
	public AudioClip shop1audio;
	public AudioClip shop2audio;
	public ParticleSystem prt;
	public Text thxText;
	public Image black;

	/// <summary>
	/// Both defaults are replaced in Start from jumpHeight and timeToJumpApex.
	/// </summary>
	float gravity = -20;
	float jumpVelocity = 8;

	public bool canMove=true;

	void Start() {
		controller = GetComponent<Controller2d> ();
		// With jumpHeight 4 and timeToJumpApex 0.4, gravity is -(8)/0.16 = -50 and jumpVelocity
		// 50*0.4 = 20, so a jump peaks 4 units up after 0.4 seconds.
		gravity = -(2 * jumpHeight) / Mathf.Pow (timeToJumpApex, 2);
		jumpVelocity = Mathf.Abs (gravity) * timeToJumpApex;
		print ("Gravity: " + gravity + " jump height = " + jumpHeight);

		//CHECKPOINT
		foreach (GameObject el in GameObject.FindGameObjectsWithTag("checkpoint"))
		{
			// Moves the player to the checkpoint whose number matches the saved one; with no match
			// the scene position stays, and with several matches the last one found wins.
			if(el.GetComponent<CheckPoint>().number==GameObject.Find("_save").GetComponent<save>().check){
				transform.position = el.transform.position;
			}
		}
	}
		
	/// <summary>
	/// Ending sequence: hides the player and money bag, shows the black image and destroys the
	/// trigger so it cannot fire again, then plays three chimes 0.3 s apart, waits 2 s, plays the
	/// closing sound and shows the thanks text; canMove is not set back here.
	/// </summary>
	IEnumerator EnterEnd(GameObject entranceTrigger) {
		// Zeroing x matters because Update skips SmoothDamp while canMove is false, so x stays at
		// zero.
		velocity.x = 0;
		velocity.y = 0;
		print ("started entered the end");
		sprite.GetComponent<SpriteRenderer> ().enabled = false;
		GameObject.Find ("moneyBag").GetComponent<SpriteRenderer> ().enabled = false;
		canMove = false;
		black.enabled = true;

		Destroy (entranceTrigger.gameObject);
		GetComponent<AudioSource> ().PlayOneShot (shop1audio);
		yield return new WaitForSeconds (0.3f);
		GetComponent<AudioSource> ().PlayOneShot (shop1audio);
		yield return new WaitForSeconds (0.3f);
		GetComponent<AudioSource> ().PlayOneShot (shop1audio);
		yield return new WaitForSeconds (0.3f);
		yield return new WaitForSeconds (2f);

		GetComponent<AudioSource> ().PlayOneShot (shop2audio);
		thxText.enabled = true;

	}
	/// <summary>
	/// Same frozen chime sequence as EnterEnd, but afterwards it spawns particles at the trigger,
	/// shows the player again, restores movement, removes the trigger and adds 15000 money.
	/// </summary>
	IEnumerator EnterShop(GameObject entranceTrigger) {
		velocity.x = 0;
		velocity.y = 0;
		print ("started enterShop");
		sprite.GetComponent<SpriteRenderer> ().enabled = false;
		GameObject.Find ("moneyBag").GetComponent<SpriteRenderer> ().enabled = false;
		canMove = false;
		GetComponent<AudioSource> ().PlayOneShot (shop1audio);
		yield return new WaitForSeconds (0.3f);
		GetComponent<AudioSource> ().PlayOneShot (shop1audio);
		yield return new WaitForSeconds (0.3f);
		GetComponent<AudioSource> ().PlayOneShot (shop1audio);
		yield return new WaitForSeconds (0.3f);
		yield return new WaitForSeconds (2f);


		GetComponent<AudioSource> ().PlayOneShot (shop2audio);
		Instantiate (prt, entranceTrigger.transform.position, Quaternion.AngleAxis (270, new Vector3 (1, 0, 0)));
		sprite.GetComponent<SpriteRenderer> ().enabled = true;
		canMove = true;
		GameObject.Find ("moneyBag").GetComponent<SpriteRenderer> ().enabled = true;
		tutoGetin.GetComponent<Text> ().enabled = false;
		Destroy (entranceTrigger.gameObject);
		GetComponent<Manager>().money = GetComponent<Manager> ().money + 15000;

	}

	void Update() {
		// Cancels vertical speed on ceiling or floor contact so gravity does not pile up while
		// resting.
		if (controller.collisions.above || controller.collisions.below) {
			velocity.y = 0;
		}
		Vector2 input = new Vector2 (Input.GetAxisRaw ("Horizontal"), Input.GetAxisRaw ("Vertical"));
		if (Input.GetButtonDown ("Jump")) {
			// Jumps only from the ground, so there is no air jump.
			if (controller.collisions.below && canMove && !GetComponent<Manager>().gameOver) {
				GetComponent<AudioSource> ().clip = jumpAudio;
				GetComponent<AudioSource> ().Play ();
				velocity.y = jumpVelocity;
			}
		}
		float targetVelocityX = input.x * moveSpeed;
		if (!GetComponent<Manager>().gameOver && canMove) {
		// Reaches the target speed faster on the ground than in the air.
		velocity.x = Mathf.SmoothDamp (velocity.x, targetVelocityX, ref velocityXSmoothing, (controller.collisions.below) ? accelerationTimeGrounded : accelerationTimeAirborne);
		}
		// Gravity applies even when frozen or game over, so the player still falls.
		velocity.y += gravity * Time.deltaTime;
		controller.Move (velocity * Time.deltaTime);
		if (Input.GetKey (KeyCode.C) && controller.collisions.below && !GetComponent<Manager>().gameOver && canMove) {
			cover = true;
		} else {
			cover = false;
		}
		//anims
		if (Mathf.Abs(velocity.x)<0.5) {
			sprite.GetComponent<Animator> ().SetBool ("walking", false);
		} else if (!GetComponent<Manager>().gameOver) {
			sprite.GetComponent<Animator> ().SetBool ("walking", true);
		}

		//pour le flip
		int directionX = (int)Mathf.Sign (velocity.x);
		if (!GetComponent<Manager>().gameOver && canMove) {
		// Mathf.Sign gives 1 for zero, so a stopped player faces right; the magnitude 3 keeps the
		// sprite's scale.
		sprite.transform.localScale = new Vector3 (directionX * 3,3,3);
		}

		if (cover) {
			//anims
			sprite.GetComponent<Animator> ().SetBool ("cover", true);
			// Crouching lowers and shortens the collider from height 0.56 to 0.35.
			GetComponent<BoxCollider2D> ().offset = new Vector2 (GetComponent<BoxCollider2D> ().offset.x, -0.225f);
			GetComponent<BoxCollider2D> ().size = new Vector2 (GetComponent<BoxCollider2D> ().size.x, 0.35f);
		} else {
			sprite.GetComponent<Animator> ().SetBool ("cover", false);
			GetComponent<BoxCollider2D> ().size = new Vector2 (GetComponent<BoxCollider2D> ().size.x, 0.56f);
			GetComponent<BoxCollider2D> ().offset = new Vector2 (GetComponent<BoxCollider2D> ().offset.x, -0.12f);
		}

		if (GetComponent<Manager>().gameOver) {
			//fin du jeu
			tutoGetin.GetComponent<Text> ().enabled = false;
			// Replays the death state every frame while the game is over.
			sprite.GetComponent<Animator> ().Play ("death");

		}
	}


	void OnTriggerEnter2D(Collider2D collider){
		if(collider.transform.tag=="entrance" && canMove && !GetComponent<Manager>().gameOver){
			tutoGetin.GetComponent<Text> ().enabled = true;
		}
		// Adds the Manager's moneyBack, not a fixed amount, and only for money flagged canPick.
		if(collider.transform.tag=="money" && collider.GetComponent<Money>().canPick){
			Destroy (collider.gameObject);
			GetComponent<AudioSource> ().PlayOneShot (heartAudio, 0.7f);
			GetComponent<Manager> ().money = GetComponent<Manager> ().money + GetComponent<Manager> ().moneyBack;
		}
		//CHECKPOINT
		if(collider.transform.tag=="checkpoint"){
			// Stores both the checkpoint number and current money, which Start and the next load
			// restore from.
			GameObject.Find ("_save").GetComponent<save> ().check = collider.GetComponent<CheckPoint> ().number;
			GameObject.Find ("_save").GetComponent<save> ().money = GetComponent<Manager> ().money;

		}
		//COEUR
		if(collider.transform.tag=="heart" && GetComponent<Manager>().life < 3){
			// Life is capped at 3; at full life the heart stays in the scene.
			GetComponent<AudioSource> ().PlayOneShot (heartAudio, 0.9f);
			GetComponent<Manager> ().life ++;
			Destroy (collider.gameObject);
		}
	}
	void OnTriggerExit2D(Collider2D collider){
		if(collider.transform.tag=="entrance"){
			tutoGetin.GetComponent<Text> ().enabled = false;
		}
	}

	//COMMERCE
	void OnTriggerStay2D(Collider2D collider){
		// Stay is used so a press of "enter" counts while the player is inside the trigger, not
		// only on entry.
		if(collider.transform.tag=="end" && !GetComponent<Manager>().gameOver && canMove && Input.GetButtonDown("enter")){
			StartCoroutine(EnterEnd(collider.gameObject));
		}
		if(collider.transform.tag=="entrance" && !GetComponent<Manager>().gameOver && canMove && Input.GetButtonDown("enter")){
			StartCoroutine(EnterShop(collider.gameObject));
		}
	}
}
