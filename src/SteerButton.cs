/*
 * While held, each button eases the shared Inputs.steer toward its idealSteer at speed units per
 * second.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SteerButton : MonoBehaviour, IPointerUpHandler,IPointerDownHandler {
	private bool pressed = false; //was the button pressed?
	public Vector2 idealSteer = Vector3.zero;
	public float speed = 2;

	//update the planes input
	void Update () {
		if(pressed){
			Inputs.steer = Vector2.MoveTowards(Inputs.steer, idealSteer, Time.deltaTime * speed);
		}else if(Inputs.steer != Vector2.zero){
			float dot = Vector2.Dot(Inputs.steer, idealSteer);
			if(dot > 0){
				Inputs.steer = Vector2.MoveTowards(Inputs.steer, Vector2.zero, Time.deltaTime * speed);
			}
		}
	}
	
	public void OnPointerUp(PointerEventData data){
		pressed = false;
	}

	public void OnPointerDown(PointerEventData data){
		pressed = true;
	}

	void OnEnable(){
		pressed = false;
	}
}
