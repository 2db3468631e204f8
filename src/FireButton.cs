/*
 * Copies a held pointer press on this UI element into Inputs.fire each frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FireButton : MonoBehaviour, IPointerUpHandler, IPointerDownHandler  {
	private bool pressed = false;
	
	void Update () {
		Inputs.fire = pressed;
	}

	void OnEnable(){
		// Drops a press whose pointer-up was missed while the object was disabled.
		pressed = false;
	}
	
	public void OnPointerUp(PointerEventData data){
		pressed = false;
	}

	public void OnPointerDown(PointerEventData data){
		pressed = true;
	}
}
