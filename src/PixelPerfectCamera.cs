/*
 * Snaps the camera position to a 0.1-unit grid each frame.
 */
using UnityEngine;

public class PixelPerfectCamera : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// The (int) cast truncates toward zero: 1.27 becomes 1.2 and -1.27 becomes -1.2.
		transform.position = new Vector3((int)(transform.position.x / 0.1f) * 0.1f, (int)(transform.position.y / 0.1f) * 0.1f, transform.position.z);
	}
}
