/*
 * Checkpoint that handles cargo. On entry by a plane with a CargoModule, it records the current
 * load, snaps the plane into place and starts an unload or load. Update then waits until the
 * module's hold flag is false before comparing the load with the recorded start and marking the
 * checkpoint. Only the first entering cargo plane is handled, because enterState latches off.
 */
using UnityEngine;

/// <summary>
/// Either unloads requireCargo items, or loads addCargo, or marks immediately when neither applies;
/// delivery wins when both are set and the plane brings at least requireCargo items.
/// </summary>
public class CargoCheckpoint : Checkpoint
{
	public int requireCargo;

	public int[] addCargo;

	private CargoModule module;

	private int startCargo;

	/// <summary>
	/// Cleared on the first cargo plane entry and never set back here, so later trigger entries are
	/// ignored.
	/// </summary>
	private bool enterState = true;

	private void Awake()
	{
		AwakeCheckpoint();
	}

	private void Start()
	{
		StartCheckpoint();
	}

	private void OnDisable()
	{
		DisableCheckpoint();
	}

	private void OnEnable()
	{
		EnableCheckpoint();
	}

	private void Update()
	{
		HandleRendering();
		// Nothing is judged while the module reports hold, so marking waits for the load or unload
		// step to settle.
		if (module != null && !module.hold && state)
		{
			if (requireCargo > 0 && startCargo >= requireCargo)
			{
				// Worked example: startCargo 5 and requireCargo 3. Once loadedCargo falls to 2, 5
				// − 2 = 3 meets the requirement and the checkpoint marks. Update returns early on
				// this path even before marking, so the loading branch is never reached.
				if (startCargo - module.loadedCargo >= requireCargo)
				{
					Mark(module.GetComponent<PlaneController>());
					module = null;
				}
				return;
			}
			// Worked example: addCargo has 2 entries and startCargo is 1. Marking happens when
			// loadedCargo reaches 3. The plane is then snapped to startOff, or to this checkpoint
			// if startOff is null.
			if (addCargo.Length > 0 && module.loadedCargo - startCargo >= addCargo.Length)
			{
				Mark(module.GetComponent<PlaneController>());
				if (startOff != null)
				{
					module.transform.position = startOff.position;
					module.transform.rotation = startOff.rotation;
				}
				else
				{
					module.transform.position = transform.position;
					module.transform.rotation = transform.rotation;
				}
				module = null;
			}
        }
    }

	private void OnTriggerEnter(Collider col)
	{
		if (!enterState)
		{
			return;
		}
		PlaneController controller = GetController(col);
		if (controller == null)
		{
			return;
		}
		CargoModule cargoModule = controller.GetComponent<CargoModule>();
		if (cargoModule != null)
		{
			enterState = false;
			startCargo = cargoModule.loadedCargo;
			// Delivery is chosen only when the plane already carries at least requireCargo.
			// Otherwise it falls through to loading, or marks at once.
			if (requireCargo > 0 && cargoModule.loadedCargo >= requireCargo)
			{
				if (startOff != null)
				{
					controller.transform.position = startOff.position;
					controller.transform.rotation = startOff.rotation;
				}
				else
				{
					controller.transform.position = transform.position;
					controller.transform.rotation = transform.rotation;
				}
				cargoModule.UnloadCargo(requireCargo);
				module = cargoModule;
				return;
			}
			if (addCargo.Length > 0)
			{
				// Rotates the plane so its up axis matches world up while keeping its yaw. It is
				// then placed 0.75 above the checkpoint.
				controller.transform.rotation = Quaternion.FromToRotation(controller.transform.up, Vector3.up) * controller.transform.rotation;
				controller.transform.position = transform.position + Vector3.up * 0.75f;
				cargoModule.LoadCargo(addCargo);
				// Zeroes both the controller and the input throttle so the plane does not fly off
				// while loading.
				PlaneController.throttle = Inputs.throttle = 0f;
				module = cargoModule;
			}
			else
			{
				Mark(controller);
			}
		}
	}
}
