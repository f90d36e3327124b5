/*
 * Sets this object's animation speed to ten times the x velocity of the object named "player".
 */
using UnityEngine;

public class BagAnims : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		GetComponent<Animator> ().speed = GameObject.Find ("player").GetComponent<Player> ().velocity.x*10;
	}
}
