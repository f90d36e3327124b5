/*
 * Every frame, also in the editor, tints each direct child's sprite with color.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ColorizeChilds : MonoBehaviour {

	public Color color;

	void Update () {
		foreach (Transform child in transform) {
			child.GetComponent<SpriteRenderer> ().color = color;
		}
	}
}
