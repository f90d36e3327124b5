/*
 * Keeps one save object across scene loads; later copies destroy themselves, and it holds
 * checkpoint and money.
 */
using UnityEngine;

public class save : MonoBehaviour {

	private static save _instance;
	public GameObject checkpoint;
	public int check;

	public float money=20000;

	void Awake () {
		if (_instance == null)
		{
			_instance = this;
		}else
		{
			Destroy(this.gameObject);
		}
		DontDestroyOnLoad(this.gameObject);
	}
}
