/*
 * Runs in edit mode as well, but Awake does nothing.
 */
using UnityEngine;


[ExecuteInEditMode]
public class TileSprite : MonoBehaviour {
	private void Awake () {

	}
}
