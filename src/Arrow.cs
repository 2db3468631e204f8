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
			Vector3 vector = player.position - Checkpoint.current.transform.position;
			// In normal flight the arrow points in 3D relative to the plane; in top-down or bomb
			// mode only the yaw difference is shown.
			if (!topDown && !HUD.Instance.bombMode)
            {
				transform.rotation = Quaternion.LookRotation(Quaternion.Inverse(player.rotation) * -vector);
            }
            else
            {
				Vector3 from = Vector3.Normalize(new Vector3(vector.x, 0f, vector.z));
				Vector3 from2 = Vector3.Normalize(new Vector3(player.forward.x, 0f, player.forward.z));
				float num = SignedAngleBetween(from2, from, Vector3.up);
				transform.localEulerAngles = new Vector3(0f - num + 90f, -90f, 0f);
			}
			float num2 = Vector3.Distance(player.position, Checkpoint.current.transform.position) - 1f;
			// Colour shifts only beyond 400 units: at 801 units t is 0.5, closer than 401 units t
			// is 1.
			float t = Mathf.Clamp01(400f / num2);
			GetComponent<Renderer>().material.SetColor("_Color", arrowGradient.Evaluate(1f - t));
		}
		else
		{
			GameObject gameObject = GameObject.FindGameObjectWithTag("PLAYER");
			if (gameObject != null)
			{
				player = gameObject.transform;
			}
		}

		if (topDown)
		{
			GetComponent<Renderer>().enabled = HUD.Instance.bombMode;
		}
	}

	/// <summary>
	/// Unsigned angle gets its sign from which side of n the cross product lies.
	/// </summary>
	private float SignedAngleBetween(Vector3 a, Vector3 b, Vector3 n)
	{
		float num = Vector3.Angle(a, b);
		float num2 = Mathf.Sign(Vector3.Dot(n, Vector3.Cross(a, b)));
		float num3 = num * num2;
		return num3;
	}
}
