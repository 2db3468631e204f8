/*
 * Keeps troops as a list of type indices and runs two cargo sequences as coroutines. Loading
 * spawns troops beside the grounded plane and adds each one's type to the cargo once its spawned
 * object is destroyed. Dropping launches stored troops from the plane with parachutes. Both
 * sequences take the HUD controls away, set the inherited hold flag and swap the game camera for
 * this module's camera until they end. Update animates the door from the shared open flag and
 * sways the camera while loading.
 */
using UnityEngine;
using System.Collections; 
using System.Collections.Generic;

/// <summary>
/// parachute drop CargoModule
/// </summary>
public class CargoModule : PlaneModule
{
    public enum TroopType
    {
        Jeep,
        Trooper,
        Tank
    }

    public Camera cam;
    public Transform door;
    public Transform doorClosed;
    public Transform doorOpened;
    public AnimationCurve doorCurve;

    [Header("Open -> Close Speed")]
    public float doorSpeed = 5;
    /// <summary>
    /// Door progress from 0 (closed) to 1 (opened); doorSpeed is its change per second, so a speed
    /// of 5 swings the door fully in 0.2 seconds.
    /// </summary>
    float doorMove;

    public Transform[] pickCamPoints;
    public Transform[] dropCamPoints;

    //set at start here
    public TroopType[] startTroops;

    /// <summary>
    /// Loaded troop types in load order; dropping starts from the last element, and the array
    /// length is the loaded count.
    /// </summary>
    int[] troops = new int[] { };

    /// <summary>
    /// Prefabs indexed by troop type; a null entry or a type past the array's end falls back to
    /// Game.SpawnTrooper.
    /// </summary>
    public GameObject[] customTroops = new GameObject[] { };

    bool picking;

    public int loadedCargo { get { return troops.Length; } }

    void Start()
    {
        cam.enabled = false;
        Init();
        open = false;
        if (startTroops.Length > 0)
        {
            troops = new int[startTroops.Length];
            for (int i = 0; i < troops.Length; i++)
            {
                troops[i] = (int)startTroops[i];
            }
        }
    }
    public override void Die()
    {
        hold = false;
        cam.enabled = false;
        GameCamera.main.enabled = true;
    }

    Transform camPoint;
    float time, camPickDamp;
    bool open;

    void Update()
    {
        //Smooth open -> close
        if (open) doorMove = Mathf.MoveTowards(doorMove, 1, Time.deltaTime * doorSpeed);
        else doorMove = Mathf.MoveTowards(doorMove, 0, Time.deltaTime * doorSpeed);
        // The curve maps door progress to the blend between the closed and opened rotations, so
        // its shape sets the easing.
        door.localRotation = Quaternion.Lerp(doorClosed.localRotation, doorOpened.localRotation, doorCurve.Evaluate(doorMove));

        //HUD show cargo count
        HUD.Instance.cargoCount = troops.Length;

        if (open && picking)
        {
            time += Time.deltaTime / 1.5f;
            // camPickDamp swings between 0 and 1; time grows by 1/1.5 per second, so one full
            // swing of sin(time/2) takes 4π × 1.5 ≈ 18.8 seconds.
            camPickDamp = (Mathf.Sin(time / 2) + 1) / 2;
            var midPoint = Vector3.Lerp(camPoint.position, transform.position, 0.5f);
            // Damp 1 puts the camera at the pick point and damp 0 at the midpoint toward the
            // plane; at time 0 the damp is 0.5, a quarter of the way from the pick point to the
            // plane.
            cam.transform.position = Vector3.Lerp(camPoint.position, midPoint, 1 - camPickDamp);
        }
        else
        {
            time = 0;
        }
    }

    public void LoadCargo(int[] inputCargo)
    {
        StartCoroutine(PickCargo(inputCargo));
    }

    public void UnloadCargo(int count)
    {
        StartCoroutine(DropCargo(count));
    }

    /// <summary>
    /// Spawns one troop per entry, then waits for each spawned object to be destroyed and appends
    /// its type to the cargo.
    /// </summary>
    IEnumerator PickCargo(int[] inputTroops)
    {
        HUD.Instance.SetControlsActive(false);

        open = true;

        picking = true;
        hold = true;
        cam.enabled = true;
        if (GameCamera.main)
            GameCamera.main.enabled = false;

        int startTroops = troops.Length;

        int camIndex = UnityEngine.Random.Range(0, pickCamPoints.Length);
        camPoint = pickCamPoints[camIndex];

        // A kinematic body keeps the plane still while troops are spawned beside it; the last
        // steps restore it.
        GetComponent<Rigidbody>().isKinematic = true;

        cam.transform.localPosition = pickCamPoints[camIndex].localPosition;
        cam.transform.localRotation = pickCamPoints[camIndex].localRotation;

        Vector3 point = cam.transform.position;
        RaycastHit hit;

        // Drops the spawn point to the ground within 100 units below the camera, lifted 0.1 along
        // the surface normal; without a hit it stays at the camera.
        if (Physics.Raycast(cam.transform.position, -Vector3.up, out hit, 100))
        {
            point = hit.point + (hit.normal * 0.1f);
        }
        // Shifts the point one unit along the camera's right axis, opposite in sign to the
        // camera's local x; a camera at x = 0 gets no shift.
        if (cam.transform.localPosition.x > 0)
        {
            point -= cam.transform.right;
        }
        else if (cam.transform.localPosition.x < 0)
        {
            point += cam.transform.right;
        }

        var forwardFlat = cam.transform.forward;
        forwardFlat.y = 0;
        forwardFlat.Normalize();
        point -= forwardFlat;

        List<GameObject> spawned = new List<GameObject>();
        // types runs parallel to spawned so each troop's type is still known after its object is
        // gone.
        List<int> types = new List<int>();

        while (spawned.Count < inputTroops.Length)
        {
            int index = spawned.Count;
            types.Add(inputTroops[index]);

            // The length check comes first so the type index is never read past the array's end.
            if (customTroops.Length > inputTroops[spawned.Count]
                && customTroops[inputTroops[spawned.Count]])
            {
                GameObject obj = Instantiate(customTroops[inputTroops[spawned.Count]], point, Quaternion.identity);
                obj.GetComponent<Troop>().index = inputTroops[spawned.Count];
                obj.GetComponent<Troop>().mode = Troop.Mode.Stay;
                obj.GetComponent<Troop>().waypoint = PlaneController.waypoint;
                spawned.Add(obj);
            }
            else
            {
                spawned.Add(Game.Instance.SpawnTrooper(inputTroops[spawned.Count], Troop.Mode.Stay, point, PlaneController.waypoint));
            }

            // Waits 1.3 seconds between spawns but not after the last; three troops take 2.6
            // seconds.
            if (spawned.Count < inputTroops.Length) yield return new WaitForSeconds(1.3f);
        }

        // A troop that is never destroyed keeps this loop, and the whole sequence, running.
        while (spawned.Count > 0)
        {
            for (int i = 0; i < spawned.Count; i++)
            {
                if (!spawned[i])
                {
                    // At most one destroyed troop is handled per frame; the break is needed
                    // because RemoveAt shifts later entries of both lists.
                    spawned.RemoveAt(i);
                    AddCargo(types[i]);
                    types.RemoveAt(i);

                    break;
                }
            }
            yield return null;
        }

        open = false;

        while (doorMove > 0.1f) yield return null;

        cam.enabled = false;
        if (GameCamera.main)
            GameCamera.main.enabled = true;
        GetComponent<Rigidbody>().isKinematic = false;

        hold = false;
        picking = false;
        HUD.Instance.SetControlsActive(true);
    }

    IEnumerator DropCargo(int count)
    {
        PlaneController.throttle = Inputs.throttle = 0.6f;

        HUD.Instance.SetControlsActive(false);
        hold = true;
        cam.enabled = true;
        if (GameCamera.main)
            GameCamera.main.enabled = false;

        yield return new WaitForSeconds(0.3f);

        open = true;

        // count must not exceed loadedCargo, since index walks down from the last element and
        // reads troops[index] each time.
        int index = troops.Length - 1;
        GameObject firstObj = null;

        int fired = 0;
        while (fired < count)
        {
            GameObject obj;
            if (customTroops.Length > troops[index] && customTroops[troops[index]] != null)
            {
                obj = Instantiate(customTroops[troops[index]], transform.position, Quaternion.identity);
                
                var trp = obj.GetComponent<Troop>();
                trp.index = troops[index];
                trp.mode = Troop.Mode.Parachute;
                trp.waypoint = null;
            }
            else
            {
                obj = Game.Instance.SpawnTrooper(troops[index], Troop.Mode.Parachute, transform.position, null);
            }

            var lea = obj.transform.localEulerAngles;
            lea.y = UnityEngine.Random.Range(0f, 270f);
            obj.transform.localEulerAngles = lea;

            if (firstObj == null)
            {
                firstObj = obj;
                // Only the first troop is followed; starting by name lets StopCoroutine by name
                // end it later.
                StartCoroutine("MoveBombCamera", firstObj.transform);
            }

            // Launch velocity is the plane's divided by 1.2 plus up to 5 either way along the
            // plane's right axis: 60 forward gives 50 forward and -5 to 5 sideways.
            obj.GetComponent<Rigidbody>().velocity = PlaneController.velocity / 1.2f + (transform.right * 5 * UnityEngine.Random.Range(-1f, 1f));

            // Removing the last element leaves earlier indices valid, so the decrement below
            // points index at the new last element.
            RemoveCargo(index);

            yield return new WaitForSeconds(0.5f);

            index--;
            fired++;
        }

        open = false;

        yield return new WaitForSeconds(2);

        StopCoroutine("MoveBombCamera");

        cam.enabled = false;
        if (GameCamera.main)
            GameCamera.main.enabled = true;
        hold = false;

        HUD.Instance.SetControlsActive(true);
    }

    /// <summary>
    /// For up to 3 seconds, moves the camera in plane-local space toward the troop at 0.25 units
    /// per second, looking at the midpoint of troop and plane. If the troop is destroyed first, it
    /// keeps going toward its last position.
    /// </summary>
    IEnumerator MoveBombCamera(Transform parent)
    {
        float time = 0;

        var lastParentPos = parent.position;

        while (time < 3 && parent != null)
        {
            cam.transform.localPosition = Vector3.MoveTowards(cam.transform.localPosition, transform.InverseTransformPoint(parent.position), Time.deltaTime * 0.25f);
            cam.transform.LookAt((parent.position + transform.position) / 2);

            time += Time.deltaTime;
            lastParentPos = parent.position;

            yield return new WaitForEndOfFrame();
        }

        while (time < 3)
        {
            cam.transform.localPosition = Vector3.MoveTowards(cam.transform.localPosition, transform.InverseTransformPoint(lastParentPos), Time.deltaTime * 0.25f);
            cam.transform.LookAt((lastParentPos + transform.position) / 2);
            time += Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator MoveDropCamera(Transform parent)
    {
        while (cam.transform.localPosition.y < 2)
        {
            cam.transform.Translate(Vector3.up * Time.deltaTime * 0.5f);
            cam.transform.LookAt((parent.position + transform.position) / 2);
            yield return null;
        }
    }

    public void AddCargo(int type)
    {
        int[] newTroops = new int[troops.Length + 1];

        for (int i = 0; i < newTroops.Length; i++)
        {
            if (i < troops.Length)
            {
                newTroops[i] = troops[i];
            }
            else
            {
                newTroops[i] = type;
            }
        }
        troops = newTroops;
    }

    public void RemoveCargo(int index)
    {
        // Copy one element shorter that skips index; it needs a non-empty array and an index
        // inside it.
        int[] newTroops = new int[troops.Length - 1];

        for (int i = 0; i < troops.Length; i++)
        {
            if (i < index)
            {
                newTroops[i] = troops[i];
            }
            else if(i > index)
            {
                newTroops[i - 1] = troops[i];
            }
        }
        troops = newTroops;
    }
}
