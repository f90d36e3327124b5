/*
 * Gives an enemy line-of-sight shooting: each frame it casts a ray from the eye toward the
 * Badboy's target, and only when the first hit is that target and the target lies on the side the
 * sprite faces does it set asTargetInSight, face the target and call ShootAt. A Player target is
 * engaged only while its canMove is true. ShootAt fires bullets on a timer that advances only
 * during the frames it is called.
 */
using UnityEngine;

public class Shoot : MonoBehaviour {
	public GameObject bulletPrefab;
	public float rateOfFire;
	public float rateRandom;
	public float timer;
	public float rayLength;
	Controller2d controller;
	public LayerMask collisionLayer;

	public GameObject sprite;
	public GameObject target;
	public Transform pistolPos;
	public Transform eye;
	public AudioClip shootAudio;

	void Start () {
		controller = GetComponent<Controller2d> ();
		target = GameObject.Find ("player");
	}

	void Update() {
		rayLength = 4.5f;
		target = GetComponent<Badboy>().target;
		// Cleared each frame, so the flag is true only for frames where the target is seen.
		GetComponent<Badboy> ().asTargetInSight = false;
		if (target != null) {
			RaycastHit2D hit = Physics2D.Raycast (eye.position, target.transform.position - transform.position, rayLength, collisionLayer);
			if (hit) {
				
				if (hit.transform.gameObject == target) {
					if( target.GetComponent<Player>()!=null && 
						target.GetComponent<Player>().canMove==true){
						// The enemy only sees forward; a target behind it is ignored.
						if(Mathf.Sign(target.transform.position.x-transform.position.x)==Mathf.Sign(sprite.transform.localScale.x)){
							GetComponent<Badboy> ().asTargetInSight = true;
							ShootAt (hit.transform.gameObject, (target.transform.position - transform.position).normalized);
							rayLength = Mathf.Clamp (hit.distance, 0, 4.5f);
							sprite.transform.localScale = new Vector3 (transform.localScale.x * (Mathf.Sign (target.transform.position.x - transform.position.x) *3), 3, 3);
							Debug.DrawLine (eye.position, target.transform.position, Color.red);
						}
					}
					if( target.GetComponent<Badboy>()!=null){
					if(Mathf.Sign(target.transform.position.x-transform.position.x)==Mathf.Sign(sprite.transform.localScale.x)){
							GetComponent<Badboy> ().asTargetInSight = true;
							ShootAt (hit.transform.gameObject, (target.transform.position - transform.position).normalized);
							rayLength = Mathf.Clamp (hit.distance, 0, 5f);
							sprite.transform.localScale = new Vector3 (transform.localScale.x * (Mathf.Sign (target.transform.position.x - transform.position.x) *3), 3, 3);
							Debug.DrawLine (eye.position, target.transform.position, Color.red);
						}
					}
				}else if(hit.transform.gameObject != target){
					GetComponent<Badboy> ().asTargetInSight = false;
			}
		}
	}
}
	/// <summary>
	/// Each call adds the frame time; once it reaches rateOfFire plus a fresh random 0..rateRandom,
	/// the timer resets and that same call fires. With rateOfFire 1 and rateRandom 0.5, shots come
	/// every 1 to 1.5 s of sight.
	/// </summary>
	public void ShootAt(GameObject target, Vector3 direction) {
		timer += Time.deltaTime;
		if (timer >= rateOfFire + Random.Range(0f, rateRandom)) {
			timer = 0;
			sprite.GetComponent<Animator> ().SetBool ("shoot", false);
		}
		if (timer == 0) {
				sprite.GetComponent<Animator> ().SetBool ("shoot", true);
				GameObject go = Instantiate (bulletPrefab, pistolPos.position, Quaternion.identity);
				go.GetComponent<bullet> ().direction = direction;
				//bullet shooting vector calcul
				Vector3 rotationVector = Vector3.Cross (Vector3.forward, direction);
				go.transform.rotation = Quaternion.LookRotation (Vector3.forward, rotationVector);
				GetComponent<AudioSource> ().PlayOneShot (shootAudio, 1f);
		} else {
				sprite.GetComponent<Animator> ().SetBool ("shoot", false);
		}
	}
}
