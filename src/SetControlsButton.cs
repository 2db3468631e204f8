/*
 * Click stores this button's tilt choice in Game.useTilt, then saves.
 */
using UnityEngine;

public class SetControlsButton : MonoBehaviour {
	public bool setUseTilt = false;
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	public void Click(){
		Game.useTilt = setUseTilt;
		Game.SaveGame();
	}
}
