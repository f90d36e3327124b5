/*
 * Its Start and Update are empty, so it does nothing.
 */
using UnityEngine;

public class SceneFadeInOut : MonoBehaviour {

	void Start() {
	}

	void Update() {
	}
}
