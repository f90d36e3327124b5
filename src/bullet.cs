using UnityEngine;

public class bullet : MonoBehaviour {
	public float speed;
	float life;
	public Vector3 direction;
	Vector3 finalDir;

	// Use this for initialization
	void Start () {
		life =0;
	}
	
	// Update is called once per frame
	void Update () {
		life += Time.deltaTime;
		transform.Translate (direction * speed * Time.deltaTime,Space.World);
		if (life>= 5) {
			Destroy (this.gameObject);
		}
			
	}
	//COLLISIONS
	void OnTriggerEnter2D(Collider2D collider){
		//DEGATS AUX ENNEMIS
		print ("touché"+collider);
		if (collider.GetComponent<Badboy> () != null) {
			//--> degats aux ennemis
			collider.GetComponent<Badboy> ().life =collider.GetComponent<Badboy> ().life - 34;
		}
		//DEGATS AU JOUEUR
		if (collider.GetComponent<Manager> () != null) {
			collider.GetComponent<AudioSource> ().clip = collider.GetComponent<Player> ().hurtAudio;
			collider.GetComponent<AudioSource> ().Play ();
			collider.GetComponent<Manager> ().life = collider.GetComponent<Manager> ().life - 1;
		}
			Destroy (gameObject);
	}
}
