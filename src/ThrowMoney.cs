/*
 * Throws money when "Throw" is pressed, the player can afford it, can move and the game isn't
 * over; it spawns money moving up at 6 and deducts throwCost.
 */
using UnityEngine;

public class ThrowMoney : MonoBehaviour {
	public Transform moneySpawn;
	public GameObject money;
	public AudioClip throwAudio;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetButtonDown("Throw") && GetComponent<Manager> ().money >= GetComponent<Manager> ().throwCost  &&
			!GetComponent<Manager>().gameOver && GetComponent<Player> ().canMove) {
			GameObject go = Instantiate (money, moneySpawn.position, Quaternion.identity);
			go.GetComponent<Money> ().velocity.y = 6;
			// Throws in the direction of the player's velocity; a zero velocity counts as
			// positive, throwing right.
			go.GetComponent<Money> ().targetVelocityX = Mathf.Sign (GetComponent<Player> ().velocity.x) * 20;
			GetComponent<Manager> ().money -= GetComponent<Manager> ().throwCost;
			GetComponent<AudioSource> ().PlayOneShot (throwAudio);
		}
	}
}
