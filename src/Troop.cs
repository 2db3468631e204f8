/*
 * Moves a trooper along a chain of TrooperWaypoints, or, when it has none, as a parachute drop.
 * When following waypoints, it turns toward the current one and moves at 1.5 units per second. It
 * advances when within waypointDistance horizontally and destroys itself after the last waypoint.
 * When falling, its descent slows as the parachute opens after 1.5 seconds. Once a collision
 * reports ground, the parachute shrinks away and the trooper is destroyed a second later.
 */
using UnityEngine;

public class Troop : MonoBehaviour {

	public enum Mode { Parachute, Stay }

	public Mode mode;
	public int index;
	public TrooperWaypoint waypoint;
	public Transform parachute;
	public float waypointDistance = 4;
	protected float fallTimer;
	protected bool onGround;
	protected Vector3 lastPos = Vector3.zero;
	public Animator anim;

	void Start () {
		lastPos = transform.position;
	}
	
	void Update () {
		if(waypoint != null){
			//waypoint mode
			Vector3 velocity = GetComponent<Rigidbody>().velocity;
			velocity.y = -2;
			GetComponent<Rigidbody>().velocity = velocity;

			Vector3 dirToWaypoint = waypoint.transform.position - transform.position;
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dirToWaypoint), Time.deltaTime * 9);
			GetComponent<Rigidbody>().velocity = Vector3.Normalize(dirToWaypoint) * 1.5f;
			Vector3 flatPosition = waypoint.transform.position; flatPosition.y = transform.position.y;
			if(Vector3.Distance(transform.position, flatPosition) <= waypointDistance){
				if(waypoint.next != null){
					waypoint = waypoint.next.GetComponent<TrooperWaypoint>();
				}else{
					Destroy(gameObject);
				}
			}
			//anim code
			if(anim){
				anim.SetBool("idle", false);
			}
		}else{
			if(!onGround){
				//falling mode
				if(anim){
					anim.SetBool("idle", true);
				}
				Vector3 velocity = GetComponent<Rigidbody>().velocity;
				// Fall speed runs from 2 with the parachute at scale 0 to 0.5 at scale 1; for
				// example, scale 0.5 gives 1.25.
				velocity.y = -Mathf.Lerp(2, 0.5f, parachute.localScale.x);
				velocity.x = Mathf.MoveTowards(velocity.x, 0, Time.deltaTime * 10);
				velocity.z = Mathf.MoveTowards(velocity.z, 0, Time.deltaTime * 10);
				GetComponent<Rigidbody>().velocity = velocity;
				fallTimer += Time.deltaTime;
				if(fallTimer >= 1.5f){
					parachute.localScale = Vector3.MoveTowards(parachute.localScale, Vector3.one, Time.deltaTime * 3);
				}
			}else{
				//landed;
				fallTimer = 0;
				parachute.localScale = Vector3.MoveTowards(parachute.localScale, Vector3.zero, Time.deltaTime);
				if(waypoint == null && parachute.localScale == Vector3.zero){
					Destroy(gameObject, 1);
				}
			}
		}
		
	}
	

	void OnCollisionEnter(){
		// Any collision counts as ground, and leaving any contact resumes falling.
		onGround = true;
	}

	void OnCollisionExit(){
		onGround = false;
	}
}
