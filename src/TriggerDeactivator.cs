/*
 * Disables toActivate delay seconds after a PLAYER-tagged collider enters the trigger.
 */
using UnityEngine;
using System.Collections;

public class TriggerDeactivator : MonoBehaviour {

	public GameObject toActivate;
	public float delay = 0.2f;

	void OnTriggerEnter(Collider col){
		if(col.tag == "PLAYER"){
			StartCoroutine(Disable(delay));
		}
	}

	IEnumerator Disable(float time){
		// A delay of zero or less disables it at once.
		if(time > 0){
			yield return new WaitForSeconds(time);
		}
		toActivate.SetActive(false);
	}
}
