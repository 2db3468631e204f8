/*
 * Links to the next waypoint; a null next ends a Troop's path.
 */
using UnityEngine;

public class TrooperWaypoint : MonoBehaviour {

	public Transform next;
}
