/*
 * Steps tilt sensitivity by direction on Click, wrapping within 1 to 10, then saves.
 */
using UnityEngine;

public class SetSensitivityButton : MonoBehaviour {

	public int direction = 1;

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void Click(){
		Game.tiltSensitivity += direction;
		// For example, 10 plus 1 gives 11, which wraps to 1.
		if(Game.tiltSensitivity > 10){
			Game.tiltSensitivity = 1;
		}
		if(Game.tiltSensitivity < 1){
			Game.tiltSensitivity = 10;
		}
		Game.SaveGame();
	}
}
