/*
 * Click instantiates spawnObject at the world position and rotation set in the inspector.
 */
using UnityEngine;

public class SpawnObjectButton : MonoBehaviour {
	public GameObject spawnObject;
	public Vector3 position;
	public Quaternion rotation;

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void Click(){
		Instantiate(spawnObject, position, rotation);
	}
}
