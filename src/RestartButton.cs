/*
 * Restarts the current level through Game.Instance when Click is invoked.
 */
using UnityEngine;

public class RestartButton : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void Click(){
		Game.Instance.StartLevel(Game.currentLevel);
	}
}
