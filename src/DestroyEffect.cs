/*
 * Deactivates its object time seconds after each enable.
 */
using UnityEngine;

public class DestroyEffect : MonoBehaviour {

	public float time;
	void OnEnable () {
		// This runs on every enable, so reactivating the object restarts the countdown.
		Invoke("InActive", time);
	}
	
	private void InActive()
	{
		gameObject.SetActive(false);
	}
}
