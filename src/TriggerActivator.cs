using UnityEngine;

public class TriggerActivator : MonoBehaviour {

	public GameObject toActivate;

	void OnTriggerEnter(Collider col){
		// Only the object tagged PLAYER triggers this.
		if(col.tag == "PLAYER"){
			toActivate.SetActive(true);
		}
	}
}
