/*
 * Points an arrow at Checkpoint.current and tints it by distance. In normal flight it aims in full
 * 3D, in the player's local frame. In top-down or bomb mode it only turns about the vertical,
 * using a signed angle between the flattened heading and the flattened target direction. The
 * player is looked up by tag until one exists.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
	private Transform player;

	public Gradient arrowGradient;

	public static bool topDown = false;

	private void Start()
	{
	}

	private void Update()
	{
		if (player != null && Checkpoint.current != null)
		{
			Vector3 offset = player.position - Checkpoint.current.transform.position;
			// Multiplying the world direction to the checkpoint by the inverse player rotation
			// gives a local-space direction, since the arrow is presumably parented to the player.
			if (!topDown && !HUD.Instance.bombMode)
            {
				transform.rotation = Quaternion.LookRotation(Quaternion.Inverse(player.rotation) * -offset);
            }
            else
            {
				Vector3 flatOffset = Vector3.Normalize(new Vector3(offset.x, 0f, offset.z));
				Vector3 flatForward = Vector3.Normalize(new Vector3(player.forward.x, 0f, player.forward.z));
				float angle = SignedAngleBetween(flatForward, flatOffset, Vector3.up);
				transform.localEulerAngles = new Vector3(-angle + 90f, -90f, 0f);
			}
			float distance = Vector3.Distance(player.position, Checkpoint.current.transform.position) - 1f;
			// Worked example: at a distance of 801, 400/800 gives t = 0.5, and the gradient is
			// sampled at 0.5. At distances of 401 or less, t is 1, so the sample is at 0.
			float t = Mathf.Clamp01(400f / distance);
			GetComponent<Renderer>().material.SetColor("_Color", arrowGradient.Evaluate(1f - t));
		}
		else
		{
			GameObject playerObject = GameObject.FindGameObjectWithTag("PLAYER");
			if (playerObject != null)
			{
				player = playerObject.transform;
			}
		}

		// In top-down mode the arrow is visible only while bomb mode is on.
		if (topDown)
		{
			GetComponent<Renderer>().enabled = HUD.Instance.bombMode;
		}
	}

	private float SignedAngleBetween(Vector3 a, Vector3 b, Vector3 n)
	{
		float angle = Vector3.Angle(a, b);
		// The sign of the cross product projected onto n tells clockwise from counterclockwise.
		// Mathf.Sign returns 1 for zero, so parallel or opposite vectors give a positive angle.
		float sign = Mathf.Sign(Vector3.Dot(n, Vector3.Cross(a, b)));
		return angle * sign;
	}
}
