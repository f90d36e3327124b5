/*
 * Eases the camera toward the target's x position only, keeping its own y and z.
 */
using UnityEngine;

public class SmoothCamera2D : MonoBehaviour {

	public Transform target;
	public float dampTime = 0.15f;
	private Vector3 velocity = Vector3.zero;

	void Update () {
		if (target) {
			transform.position = Vector3.SmoothDamp(transform.position, new Vector3(target.position.x, transform.position.y, transform.position.z), ref velocity, dampTime);
		}
	}
}
