/*
 * Each "money" trigger plays a laugh, destroys the cash and adds 10. With the default minimum of
 * 100, ten hits make the sibling Badboy non-hostile, and nothing here reverts it.
 */
using UnityEngine;

public class Corruption : MonoBehaviour {

	public float corruptionLevel;
	public float corruptionMinimum = 100f;

	public AudioClip laughAudio;

	void Start () {
		
	}
	
	void Update () {
		if (corruptionLevel >= corruptionMinimum) {
			GetComponent<Badboy> ().hostile = false;
		}
	}


	void OnTriggerEnter2D(Collider2D collider) {

		if (collider.transform.tag == "money") {


			GetComponent<AudioSource>().PlayOneShot(laughAudio, 0.8F);

			Destroy (collider.gameObject);
			corruptionLevel+=10;
		}
	}
}
