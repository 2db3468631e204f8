/*
 * Destroys toDestroy delay seconds after a PLAYER-tagged collider enters the trigger.
 */
using UnityEngine;
using System.Collections;

public class TriggerDestroyer : MonoBehaviour {

	public GameObject toDestroy;
	public float delay = 0.2f;

	void OnTriggerEnter(Collider col){
		if(col.tag == "PLAYER"){
			StartCoroutine(Disable(delay));
		}
	}

	IEnumerator Disable(float time){
		// A delay of zero or less destroys it in the same frame.
		if(time > 0){
			yield return new WaitForSeconds(time);
		}
		Destroy(toDestroy);
	}
}
