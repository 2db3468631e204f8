/*
 * Drives bomb mode. While HUD bomb mode is on, it opens the bay doors and slides the bombing
 * cameras out. It holds the plane at a fixed throttle, levels it and allows only yaw steering. It
 * drops a bomb when input asks and the charge is full. When the mode ends, the doors close faster,
 * and the cameras switch off only once fully closed. Die forces bomb mode off and hands control
 * back to the main game camera.
 */
using UnityEngine;

public class BombingModule : PlaneModule
{
	public float throttle = 0.6f;

	public GameObject[] bombs;

	public int bombIndex;

	public Camera cam;

	public Camera altCam;

	public Transform firePoint;

	public Texture2D overlay;

	public float charge = 1f;

	private float lastThrot;

	public Transform camPos_in;

	public Transform camPos_out;

	public AnimationCurve animCurve;

	private float open;

	public Transform[] doors;

	public Transform[] doorsOpen;

	public Transform[] doorsClosed;

	private void Start()
	{
		Init();
		HUD.Instance.SetBombingControls(true);
	}

	private void Update()
	{
		if (HUD.Instance.bombMode)
		{
			// Opening takes two seconds (deltaTime/2 per frame). Closing, below, takes half a
			// second.
			open = Mathf.MoveTowards(open, 1f, Time.deltaTime / 2f);
			cam.enabled = true;
			altCam.enabled = true;
			hold = true;
			// Both the controller's and the input's static throttle are overwritten every frame,
			// so the player cannot change speed while bombing.
			PlaneController.throttle = Inputs.throttle = throttle;
			Vector3 forward = transform.forward;
			forward.y = 0f;
			forward = Vector3.Normalize(forward);
			Quaternion level = Quaternion.LookRotation(forward, Vector3.up);
			// Slerps toward the same heading with zero pitch and roll, so the plane drifts level
			// at about one unit of deltaTime per frame. Only the steer x axis then yaws it, at up
			// to 20 degrees per second.
			transform.rotation = Quaternion.Slerp(transform.rotation, level, Time.deltaTime * 1f);
			transform.Rotate(Vector3.up * Inputs.steer.x * 20f * Time.deltaTime, Space.Self);
			if (Inputs.bomb)
			{
				DropBomb();
			}
		}
		else
		{
			lastThrot = Inputs.throttle;
			open = Mathf.MoveTowards(open, 0f, Time.deltaTime * 2f);
			hold = false;
			// The cameras stay on until the close animation has fully finished, so the camera
			// slide back to camPos_in is still visible.
			if (open == 0f)
			{
				cam.enabled = false;
				altCam.enabled = false;
			}
		}
		float t = animCurve.Evaluate(open);
		cam.transform.localPosition = Vector3.Lerp(camPos_in.localPosition, camPos_out.localPosition, animCurve.Evaluate(open));
		for (int i = 0; i < doors.Length; i++)
		{
			doors[i].localRotation = Quaternion.Slerp(doorsClosed[i].localRotation, doorsOpen[i].localRotation, t);
		}
		// Charge refills at 0.5 per second. Since DropBomb resets it to 0, at most one bomb can
		// drop every two seconds.
		charge = Mathf.MoveTowards(charge, 1f, Time.deltaTime * 0.5f);
	}

	public override void Die()
	{
		if (HUD.Instance.bombMode)
		{
			HUD.Instance.bombMode = false;
			hold = false;
			cam.enabled = false;
			altCam.enabled = false;
			GameCamera.main.enabled = true;
		}
	}

	public void DropBomb()
	{
		if (charge >= 1f && HUD.Instance.bombMode)
		{
			GameObject bomb = Instantiate(bombs[bombIndex], firePoint.position, firePoint.rotation);
			if (bomb.GetComponent<Rigidbody>() != null)
			{
				// The bomb inherits the plane's velocity so it does not start from rest.
				bomb.GetComponent<Rigidbody>().velocity = PlaneController.velocity;
			}
			charge = 0f;
		}
	}

	private void OnGUI()
	{
		if (HUD.Instance.bombMode)
		{
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), overlay, ScaleMode.StretchToFill);
		}
	}
}
