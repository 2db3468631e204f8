/*
 * Keeps this marker over the object tagged PLAYER on the horizontal plane and turns it to match
 * the player's heading with pitch removed. It searches by tag each frame until the player is
 * found, and its own height is left unchanged.
 */
using UnityEngine;

public class AirplaneMarker : MonoBehaviour
{
	private Transform player;

	private void Start()
	{
	}

	private void Update()
	{
		if (player == null)
		{
			GameObject playerObject = GameObject.FindGameObjectWithTag("PLAYER");
			if (playerObject != null)
			{
				player = playerObject.transform;
			}
			return;
		}
		Vector3 position = transform.position;
		position.z = player.position.z;
		position.x = player.position.x;
		transform.position = position;
		// Cross(up, right) is horizontal and points backward: with right = (1,0,0) it gives
		// (0,0,-1). Negating it therefore faces the player's forward direction without pitch.
		Vector3 back = Vector3.Cross(Vector3.up, player.right);
		transform.rotation = Quaternion.LookRotation(-back, Vector3.up);
	}
}
