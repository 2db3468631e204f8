/*
 * On-screen flight controls whose visibility is recomputed every frame from the tilt setting,
 * whether the plane is airborne, and bomb mode. Start stores the static Instance and hides the
 * object, and Game activates it while in Action. Update also copies the throttle slider into
 * Inputs and shows cargo helmets and the targets count.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour
{
	public static HUD Instance = null;
	public GameObject joystick;
	public GameObject shooting;
	public GameObject brake;
	public GameObject bombing;
	public GameObject bombingSteerLeft;
	public GameObject bombingSteerRight;
	public GameObject bombEnterButton;
	public GameObject bombExitButton;
	public GameObject bombDropButton;
	public GameObject controls;
	public Image[] helmets;
	public Text targetsText;
	public static int targets = 0;
	public static int targetsDown = 0;
	public bool bombMode;
	public int cargoCount = 0;
	public Image throttleImage;
	public Slider throttleSlider;
    private float lastGroundTimer = 0f;

	private void Start()
	{
		// Instance is set before the object deactivates itself, so Game's loading coroutines can
		// still reach the HUD while it is hidden.
		Instance = this;
        gameObject.SetActive(false);
    }

	private void Update()
	{
        // The slider is read as the throttle every frame, overwriting the zero that Inputs.Reset
        // writes.
        Inputs.throttle = throttleSlider.value;

        if (Game.useTilt)
        {
            joystick.SetActive(false);
        }
        else
        {
            joystick.SetActive(true);
        }

        // Touching the ground cancels bomb mode and restarts the timer, so the enter button shows
        // only after 2 seconds of continuous flight.
        if (!PlaneController.inAir)
        {
            lastGroundTimer = Time.time;
            if (Instance.bombMode)
                Instance.ExitBombMode();
        }

        if (bombMode && PlaneController.inAir)
        {
            bombExitButton.SetActive(true);
            bombDropButton.SetActive(true);
            bombEnterButton.SetActive(false);

            joystick.SetActive(false);
            bombingSteerLeft.SetActive(true);
            bombingSteerRight.SetActive(true);
        }
        else
        {
            bombExitButton.SetActive(false);
            bombDropButton.SetActive(false);
            // For example, after a takeoff at t=10 the enter button stays hidden until t=12.
            if (Time.time - lastGroundTimer >= 2f)
            {
                bombEnterButton.SetActive(true);
            }
            else
            {
                bombEnterButton.SetActive(false);
            }

            // Repeats the tilt check so leaving bomb mode does not bring back the joystick while
            // tilt steering is on.
            if (!Game.useTilt)
            {
                joystick.SetActive(true);
            }
            bombingSteerLeft.SetActive(false);
            bombingSteerRight.SetActive(false);
        }

		for (int i = 0; i < helmets.Length; i++)
		{
			// Shows the first cargoCount helmets; with 2 cargo and 4 images, helmets 0 and 1 are
			// shown.
			helmets[i].enabled = i < cargoCount;
		}

		if (PlaneController.inAir)
		{
			brake.SetActive(false);
		}
		else
		{
            brake.SetActive(true);
		}

        // Targets Update
        if (targets > 0)
        {
            targetsText.enabled = true;
            targetsText.text = "Targets: " + targetsDown + "/" + targets;
        }
        else
        {
            targetsText.enabled = false;
        }
    }

    public void SetThrotte(float value)
    {
        throttleSlider.value = value;
    }

	public void SetBrakeActive(bool active)
	{
		brake.SetActive(active);
	}

	public void SetThrottleFill(float value)
	{
		throttleImage.fillAmount = value;
	}

    public void SetControlsActive(bool active)
    {
        // Steering is zeroed whenever the controls are toggled, so stale input does not persist.
        Inputs.steer = Vector2.zero;
        controls.SetActive(active);
    }

    public void SetBombingControls(bool active)
    {
        bombing.SetActive(active);
    }

    public void SetShootingControls(bool active)
    {
        shooting.SetActive(active);
    }

    public void EnterBombMode()
    {
        // Bomb mode turns the main camera off, and ExitBombMode turns it back on.
        if (GameCamera.main != null)
            GameCamera.main.enabled = false;

        Inputs.steer = Vector2.zero;
        bombMode = true;
    }

    public void ExitBombMode()
    {
        if (GameCamera.main != null)
            GameCamera.main.enabled = true;

        Inputs.steer = Vector2.zero;
        bombMode = false;
    }
}
