/*
 * Holds only a checkpoint number; nothing here reads or sets it.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour {

	public int number;

}
