/*
 * Quits the application when Click is wired to a UI button.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void Click(){
		Application.Quit();
	}
}
