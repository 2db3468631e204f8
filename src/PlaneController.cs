/*
 * Flies the player's plane by moving its Rigidbody straight along its forward axis at maxSpeed
 * times a smoothed throttle, while drag and a ConstantForce are blended by takeOffPower, the share
 * of takeOffSpeed reached. FixedUpdate runs in a fixed order: freeze during dialog or cutscene,
 * wait out a crash, update HUD and camera, raycast each wheel for ground, crossfade engine sounds,
 * then smooth throttle, steer and move. Ground that is not tagged RUNWAY, found by wheel rays or
 * collisions, calls Crash, which makes every PlaneModule Die and starts a three-second timer
 * before LoadCheckpoint restores the saved pose and throttle. Static fields publish flight values
 * for other scripts and are shared by all instances.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class PlaneController : MonoBehaviour {

    /// <summary>
    /// Scaled by 0.1 in FixedUpdate: at 20, applied throttle rises 2 units per second toward its
    /// target.
    /// </summary>
    public float acceleration = 20f;
    /// <summary>
    /// Throttle falls at brakeForce × 0.1 per second with no wheel down, up to brakeForce × 0.3
    /// with every wheel down; 20 gives 2 to 6.
    /// </summary>
    public float brakeForce = 20f;
    /// <summary>
    /// Forward local speed at which takeOffPower reaches 1; Start divides it by maxSpeed for
    /// minAirThrottle, 120 / 200 = 0.6.
    /// </summary>
    public float takeOffSpeed = 120f;
    public float maxSpeed = 200f;
    public float turnSpeed = 50f;
    public float turnQuickness = 2.5f;

    /// <summary>
    /// Length of the downward rays in IsRunwayBeneath and LoadCheckpoint, and the height at which
    /// runway levelling is weakest.
    /// </summary>
    public float runwayCheckHeight = 10f;

    public Transform body;
    /// <summary>
    /// Smoothed steering, moved toward Inputs.steer at turnQuickness per second in HandleSteering.
    /// </summary>
    public static float horizontalTilt;
    /// <summary>
    /// Applied engine throttle, trailing the input value; PlaneBlades reads it as a floor.
    /// </summary>
    public static float throttle;

    public WheelCollider[] frontWheels;
    public WheelCollider[] rearWheels;

    public Transform rudder;
    public Transform leftFlap;
    public Transform rightFlap;

    /// <summary>
    /// Follow-camera offsets for cameraMode 0, 1 and 2; mode 2 also sets the follower's speeds to
    /// zero.
    /// </summary>
    public Vector3 camPos1 = new Vector3(0f, 1.5f, 8f);
    public Vector3 camPos2 = new Vector3(0f, 3.5f, 11f);
    public Vector3 camPos3 = new Vector3(0f, 0.5f, -5f);

    public ParticleSystem[] crashParticles;

    public GameObject crashedModel;

    public AudioSource takeOffSound;
    public AudioSource landSound;
    public AudioSource flySound;
    public AudioSource idleSound;
    public AudioSource startSound;

    /// <summary>
    /// When set, HandleSteering gets hold and zeroes all tilt, as when a module holds.
    /// </summary>
    public bool lockSteering;

    /// <summary>
    /// Replaced in Start by takeOffSpeed / maxSpeed; the lowest throttle allowed while airborne
    /// with no runway below.
    /// </summary>
    float minAirThrottle = 0.3f;
    Vector3 savePos = Vector3.zero;
    Quaternion saveRot = Quaternion.identity;
    public float startThrottle;
    Vector3 initConstForce = Vector3.zero;


    public LayerMask raycastMask;


    public static float altitude;
    public static float distance;
    public static bool seesTarget;

    public static bool inAir;

    public static bool crashed;
    /// <summary>
    /// Velocity set by HandleMovement; turned into localVelocity and given to wreck pieces on a
    /// hard crash.
    /// </summary>
    Vector3 lastVelocity = Vector3.zero;

    public static TrooperWaypoint waypoint;

    int cameraMode;
    public static Vector3 velocity;

    /// <summary>
    /// localVelocity.z / takeOffSpeed clamped to 0..1, set in HandleGravity; 60 at takeOffSpeed 120
    /// gives 0.5.
    /// </summary>
    public static float takeOffPower;

    float wheelSteer;

    /// <summary>
    /// Computed after the sound block, so those checks read the previous step's value.
    /// </summary>
    Vector3 localVelocity;


    /// <summary>
    /// Caches the TrooperWaypoint on the child named WP and the Rigidbody before any Start runs.
    /// </summary>
    void Awake()
    {
        waypoint = transform.FindChild("WP").GetComponent<TrooperWaypoint>();

        rigidbody = GetComponent<Rigidbody>();
    }

    void Start () {
        constForce = GetComponent<ConstantForce>();
        // Kept so HandleGravity can fade the force from this value to zero.
        initConstForce = constForce.force;
        minAirThrottle = takeOffSpeed / maxSpeed;

        modules = GetComponents<PlaneModule>();

        // Sets the static current to this plane; a later plane's Start replaces it.
        current = this;

        chatterCount = 0;

        chatterSource = GetComponent<AudioSource>();


        centerOfMass = transform.FindChild("CenterOfMass");
        // Center of mass comes from the child named CenterOfMass; FixedUpdate reapplies it each
        // step.
        rigidbody.centerOfMass = centerOfMass.localPosition;


        // -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen on.
        Screen.sleepTimeout = -1;

        // Engine, input and checkpoint throttle all start from startThrottle, so a reload before
        // any checkpoint returns to it.
        throttle = Inputs.throttle = saveThrot = startThrottle;

        HUD.Instance.SetThrotte(throttle);

        // The start pose serves as the checkpoint until CheckpointSave replaces it.
        savePos = transform.position;
        saveRot = transform.rotation;

        follower = GameCamera.main.GetComponent<SmoothFollow>();
        follower.target = transform;

        idleSound.volume = 0f;
        flySound.volume = 0f;
        takeOffSound.volume = 0f;
        landSound.volume = 0f;

        // Collisions are ignored for one second after spawning.
        spawnProtection = true;
        StartCoroutine(WearOffprotection());

        inAir = false;
    }


    void OnDestroy()
    {
    }


    void FixedUpdate()
    {
        // Dialogs and cutscenes zero velocities, skipping a kinematic body, and stop the rest of
        // the step.
        if (Game.state == GameState.Dialog || Game.state == GameState.Cutscene)
        {
            if (!rigidbody.isKinematic)
            {
                rigidbody.velocity = Vector3.zero;
                rigidbody.angularVelocity = Vector3.zero;
            }
            return;
        }


        // While crashed only the timer is checked; three seconds after Crash, LoadCheckpoint
        // respawns the plane.
        if (crashed)
        {
            if (crashTimer < Time.time)
                LoadCheckpoint();
            return;
        }


        HUD.Instance.SetThrottleFill(throttle);


        // True if any module holds, which later zeroes steering.
        bool hold = false;

        for (int i = 0; i < modules.Length; i++)
        {
            if (modules[i].hold)
            {
                hold = true;
                break;
            }
        }


        rigidbody.centerOfMass = centerOfMass.localPosition;


        // Height above y = 220, rounded: y 345.4 gives 125.
        altitude = Mathf.Round(transform.position.y - 220f);

        // World distance divided by 3 and rounded: 300 units gives 100.
        if (Checkpoint.current != null)
            distance = Mathf.Round(Vector3.Distance(transform.position, Checkpoint.current.transform.position) / 3f);


        if (cameraMode == 0)
        {
            follower.offset = camPos1;
            follower.lookOffset = new Vector3(0f, 0.2f, 0f);
            follower.positionSpeed = 25f;
            follower.rotationSpeed = 0.1f;
        }
        if (cameraMode == 1)
        {
            follower.offset = camPos2;
            follower.lookOffset = new Vector3(0f, 0.38f, 0f);
            follower.positionSpeed = 25f;
            follower.rotationSpeed = 0.05f;
        }
        if (cameraMode == 2)
        {
            follower.offset = camPos3;
            follower.lookOffset = new Vector3(0f, 0f, 0f);
            follower.positionSpeed = 0f;
            follower.rotationSpeed = 0f;
        }


        float groundCollision = 0f;

        for (int i = 0; i < frontWheels.Length; i++)
        {
            RaycastHit hit;

            Transform tr = frontWheels[i].transform;

            // The ray starts one radius above the wheel centre and runs two radii plus 0.1,
            // reaching 0.1 below the wheel's bottom.
            if (Physics.Raycast(tr.position + tr.up * frontWheels[i].radius, -tr.up, out hit, frontWheels[i].radius * 2f + 0.1f, raycastMask))
            {
                groundCollision += 1f;

                // Wheel contact with anything not tagged RUNWAY crashes the plane, hard when
                // takeOffPower is above 0.9.
                if (hit.transform.tag != "RUNWAY" && !crashed)
                {
                    if (takeOffPower > 0.9f)
                        Crash(true);
                    else
                        Crash(false);
                }
            }
        }
        for (int i = 0; i < rearWheels.Length; i++)
        {
            RaycastHit hit;

            Transform tr = rearWheels[i].transform;
            if (Physics.Raycast(tr.position + tr.up * rearWheels[i].radius, -tr.up, out hit, rearWheels[i].radius * 2f + 0.1f, raycastMask))
            {
                groundCollision += 1f;

                if (hit.transform.tag != "RUNWAY" && !crashed)
                {
                    if (takeOffPower > 0.9f)
                        Crash(true);
                    else
                        Crash(false);
                }
            }
        }

        // groundFlag counts touching wheels; groundCollision becomes the fraction, so 2 of 3
        // wheels gives 0.67 for ground braking.
        groundFlag = Mathf.RoundToInt(groundCollision);

        groundCollision /= frontWheels.Length + rearWheels.Length;

        bool runwayBeneath = IsRunwayBeneath();
        inAir = groundFlag == 0;


        // Raising input above 0.1 from a stopped engine restarts the start sound at pitch 0.4,
        // which then climbs toward 1 at throttle / 0.3 per second.
        if (throttle == 0f)
        {
            if (Inputs.throttle > 0.1f)
            {
                startSound.Stop();
                startSound.Play();
                startSound.pitch = 0.4f;
            }
        }

        if (startSound.isPlaying)
        {
            startSound.pitch = Mathf.MoveTowards(startSound.pitch, 1f, Time.deltaTime * throttle / 0.3f);
        }

        // Engine sounds crossfade at one volume unit per second: take-off while grounded with
        // input above throttle and takeOffPower at least 0.5, landing while grounded with input
        // below throttle at or above takeOffSpeed, flying with no wheel down, idle otherwise.
        if (groundFlag > 0 && Inputs.throttle > throttle && takeOffPower >= 0.5f)
        {
            takeOffSound.volume = Mathf.MoveTowards(takeOffSound.volume, 1f, Time.deltaTime);

            idleSound.volume = Mathf.MoveTowards(idleSound.volume, 0f, Time.deltaTime);
            landSound.volume = Mathf.MoveTowards(landSound.volume, 0f, Time.deltaTime);
            flySound.volume = Mathf.MoveTowards(flySound.volume, 0f, Time.deltaTime);
        }
        else if (groundFlag > 0 && Inputs.throttle < throttle && localVelocity.z >= takeOffSpeed && takeOffPower >= 0.4f)
        {
            idleSound.volume = Mathf.MoveTowards(idleSound.volume, 0f, Time.deltaTime);
            landSound.volume = Mathf.MoveTowards(landSound.volume, 1f, Time.deltaTime);

            takeOffSound.volume = Mathf.MoveTowards(takeOffSound.volume, 0f, Time.deltaTime);
            flySound.volume = Mathf.MoveTowards(flySound.volume, 0f, Time.deltaTime);
        }
        else if (groundFlag == 0)
        {
            // Pitch is 1.2 × throttle within 0.7 to 1.2: throttle 0.5 gives 0.6, raised to 0.7.
            flySound.pitch = Mathf.Clamp(1.2f * throttle, 0.7f, 1.2f);

            idleSound.volume = Mathf.MoveTowards(idleSound.volume, 0f, Time.deltaTime);
            flySound.volume = Mathf.MoveTowards(flySound.volume, 1f, Time.deltaTime);

            takeOffSound.volume = Mathf.MoveTowards(takeOffSound.volume, 0f, Time.deltaTime);
            landSound.volume = Mathf.MoveTowards(landSound.volume, 0f, Time.deltaTime);
        }
        else
        {
            // Idle fades in once the start sound has played 0.8 seconds or stopped, with pitch
            // throttle / 0.5 + 0.5, so 0.25 gives 1.
            if (throttle > 0f && (startSound.time >= 0.8f || !startSound.isPlaying))
            {
                idleSound.pitch = (throttle / 0.5f) + 0.5f;
                idleSound.volume = Mathf.MoveTowards(idleSound.volume, 1f, Time.deltaTime);

                flySound.volume = Mathf.MoveTowards(flySound.volume, 0f, Time.deltaTime);
                takeOffSound.volume = Mathf.MoveTowards(takeOffSound.volume, 0f, Time.deltaTime);
                landSound.volume = Mathf.MoveTowards(landSound.volume, 0f, Time.deltaTime);
            }
            else
            {
                idleSound.volume = Mathf.MoveTowards(idleSound.volume, 0f, Time.deltaTime);

                flySound.volume = Mathf.MoveTowards(flySound.volume, 0f, Time.deltaTime);
                takeOffSound.volume = Mathf.MoveTowards(takeOffSound.volume, 0f, Time.deltaTime);
                landSound.volume = Mathf.MoveTowards(landSound.volume, 0f, Time.deltaTime);
            }
        }



        // A kinematic body, as after TurnOff, gets no gravity blend, steering or movement.
        if (rigidbody.isKinematic)
            return;


        float dot = Vector3.Dot(transform.up, Vector3.up);

        float absDot = Mathf.Abs(dot);

        localVelocity = transform.InverseTransformDirection(lastVelocity);


        HandleGravity();

        float realThrottle = Inputs.throttle;

        // Airborne with no runway below, throttle cannot fall under minAirThrottle: input 0.2
        // becomes 0.6.
        if (inAir && !runwayBeneath)
        {
            realThrottle = Mathf.Clamp(realThrottle, minAirThrottle, 1f);
        }


        // W and S move the input one unit per second, but realThrottle was already read, so the
        // change applies next step.
        if (Input.GetKey(KeyCode.W))
        {
            Inputs.throttle = Mathf.MoveTowards(Inputs.throttle, 1f, Time.deltaTime * 1f);
            HUD.Instance.SetThrotte(Inputs.throttle);
        }
        if (Input.GetKey(KeyCode.S))
        {
            Inputs.throttle = Mathf.MoveTowards(Inputs.throttle, 0f, Time.deltaTime * 1f);
            HUD.Instance.SetThrotte(Inputs.throttle);
        }


        if (realThrottle > throttle)
            throttle = Mathf.MoveTowards(throttle, realThrottle, Time.deltaTime * acceleration * 0.1f);
        else
            throttle = Mathf.MoveTowards(throttle, realThrottle, Time.deltaTime * (brakeForce * 0.1f + brakeForce * 0.2f * groundCollision));


        // Over a runway with throttle not rising, at most one wheel down and the plane not level,
        // the nose eases toward horizontal at a rate from 2 at the runway to 0.1 at
        // runwayCheckHeight, times takeOffPower.
        if (runwayBeneath && Inputs.throttle <= throttle && groundFlag <= 1 && throttle > 0f && dot < 1f)
        {
            Vector3 forward = transform.forward;
            forward.y = 0f;

            Quaternion lookRot = Quaternion.LookRotation(forward.normalized, transform.up);

            transform.rotation = Quaternion.Slerp(transform.rotation, lookRot, Time.deltaTime * Mathf.Lerp(2f, 0.1f, distanceToRunway / runwayCheckHeight) * takeOffPower);
        }



        // Steering runs before movement so this step's turn sets the direction of travel.
        HandleSteering(hold || lockSteering);
        HandleMovement(throttle);
    }


    /// <summary>
    /// Stores what LoadCheckpoint restores; a minThrottle at or below minAirThrottle makes the
    /// reload snap onto a runway below.
    /// </summary>
    public void CheckpointSave(Vector3 pos, Quaternion rot, float minThrottle)
    {
        savePos = pos;
        saveRot = rot;
        saveThrot = minThrottle;
    }


    float distanceToRunway;

    /// <summary>
    /// Casts straight down runwayCheckHeight; true only on a RUNWAY hit, recording its distance,
    /// otherwise records runwayCheckHeight so levelling uses its lowest rate.
    /// </summary>
    bool IsRunwayBeneath()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, -Vector3.up, out hit, runwayCheckHeight, raycastMask))
        {
            if (hit.transform.tag == "RUNWAY")
            {
                distanceToRunway = hit.distance;
                return true;
            }

            distanceToRunway = runwayCheckHeight;
        }
        else
        { 
            distanceToRunway = runwayCheckHeight;
        }
        return false;
    }

    public void LoadCheckpoint()
    {
        transform.position = savePos;
        transform.rotation = saveRot;


        RaycastHit hit;
        // A low saved throttle means a ground restart: the plane is set one unit along the runway
        // normal above the hit. This ray has no layer mask.
        if (saveThrot <= minAirThrottle)
        {
            if (Physics.Raycast(transform.position, -Vector3.up, out hit, runwayCheckHeight))
            {
                if (hit.transform.tag == "RUNWAY")
                {
                    transform.position = hit.point + hit.normal;
                }
            }
        }


        // Puts the main camera five units behind the plane so the follower starts near it.
        GameCamera.main.transform.position = transform.position - transform.forward * 5f;


        if (debris != null)
        {
            // Removes the wreck left by a hard crash.
            Destroy(debris);
        }
        debris = null;
        crashed = false;


        // Undoes the hard-crash changes: colliders, physics and renderers come back, and crash
        // particles stop.
        foreach (var collider in GetComponentsInChildren<Collider>())
        {
            collider.enabled = true;
        }

        rigidbody.isKinematic = false;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.centerOfMass = centerOfMass.localPosition;

        throttle = Inputs.throttle = saveThrot;


        Renderer[] rendArr = GetComponentsInChildren<Renderer>();
        foreach (var rend in rendArr)
        {
            rend.enabled = true;
        }

        foreach (var particle in crashParticles)
        {
            particle.Stop();
        }


        // Respawn gets the same one-second collision grace as Start.
        spawnProtection = true;
        StartCoroutine(WearOffprotection());


        inAir = false;
    }



    /// <summary>
    /// As takeOffPower goes from 0 to 1, drag goes from 0.01 to 1 and the constant force fades to
    /// zero; at 0.5 drag is 0.505 and the force is halved.
    /// </summary>
    void HandleGravity()
    {
        takeOffPower = Mathf.Clamp01(localVelocity.z / takeOffSpeed);

        rigidbody.drag = Mathf.Lerp(0.01f, 1f, takeOffPower);

        constForce.force = Vector3.Lerp(initConstForce, Vector3.zero, takeOffPower);
    }

    public static float verticalTilt = 0;
    void HandleSteering(bool hold)
    {
        horizontalTilt = Mathf.MoveTowards(horizontalTilt, Inputs.steer.x, Time.deltaTime * turnQuickness);
        verticalTilt = Mathf.MoveTowards(verticalTilt, Inputs.steer.y, Time.deltaTime * turnQuickness);



        float localVerticalTilt = Mathf.Clamp(verticalTilt, -1f, 1f);
        float localHorizontalTilt = Mathf.Clamp(-horizontalTilt, -1f, 1f);


        // Holding zeroes both stored and local tilt, so steering restarts from neutral after
        // release.
        if (hold)
        {
            verticalTilt = localHorizontalTilt = localVerticalTilt = horizontalTilt = 0f;
        }


        if (rudder != null)
        {
            // Rudder turns up to 20 degrees with yaw input and takeOffPower, on top of a fixed -30
            // degree tilt about x.
            rudder.localRotation = Quaternion.AngleAxis(20f * localHorizontalTilt * takeOffPower, transform.InverseTransformDirection(rudder.up)) * Quaternion.AngleAxis(-30f, Vector3.right);
        }

        if (leftFlap != null && rightFlap != null)
        {
            leftFlap.transform.localEulerAngles = -Vector3.right * 20f * localVerticalTilt * takeOffPower;
            rightFlap.transform.localEulerAngles = -Vector3.right * 20f * localVerticalTilt * takeOffPower;
        }


        // With the nose under 30 degrees above horizontal (forward·up below 0.5), roll eases back
        // toward upright, less with more pitch input.
        float dot = Vector3.Dot(transform.forward, Vector3.up);

        if (dot < 0.5f)
        {
            // Pitch input 0.5 leaves half the righting rate; full input removes it.
            float bonusMaxRot = 1f - Mathf.Abs(localVerticalTilt);

            Quaternion targetRot = Quaternion.LookRotation(transform.forward, Vector3.up);

            transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, Time.deltaTime * 0.5f * bonusMaxRot);
        }


        // Wheel yaw fades out as air control fades in: takeOffPower 0.25 gives ground 0.5, air 0;
        // 0.5 gives ground 0, air 0.5; 0.75 gives air 1.
        float groundPower = Mathf.Clamp01(1f - (takeOffPower * 2f));
        float airPower = Mathf.Clamp01((takeOffPower * 2f) - 0.5f);

        // Positive steer input is doubled and clamped for the wheels, and the easing rate of 0.5,
        // 2 or 4 per second depends on the signs of the current value and the input.
        if (wheelSteer > 0f)
        {
            if (horizontalTilt >= 0f)
            {
                wheelSteer = Mathf.MoveTowards(wheelSteer, Mathf.Clamp(-localHorizontalTilt * 2f, -1f, 1f), Time.deltaTime * 2f);
            }
            else
            {
                wheelSteer = Mathf.MoveTowards(wheelSteer, -localHorizontalTilt, Time.deltaTime * 4f);
            }
        }
        else
        {
            if (horizontalTilt >= 0f)
            {
                wheelSteer = Mathf.MoveTowards(wheelSteer, Mathf.Clamp(-localHorizontalTilt * 2f, -1f, 1f), Time.deltaTime * 4f);
            }
            else
            {
                wheelSteer = Mathf.MoveTowards(wheelSteer, -localHorizontalTilt, Time.deltaTime * 0.5f);
            }
        }

        // Ground yaw up to 80 degrees per second, scaled by groundPower and by speed up to 7 units
        // per second.
        transform.Rotate(Vector3.up * wheelSteer * 80f * groundPower * Time.deltaTime * Mathf.Clamp01(lastVelocity.magnitude / 7f));



        transform.Rotate(Vector3.up * -localHorizontalTilt * turnSpeed * airPower * Time.deltaTime, Space.Self);
        transform.Rotate(Vector3.right * localVerticalTilt * turnSpeed * airPower * Time.deltaTime, Space.Self);


        // Throttle times how far takeOffPower is past 0.5: throttle 0.8 at power 0.75 gives 0.4.
        float planeZRot = throttle / 1f * Mathf.Clamp01((takeOffPower - 0.5f) / 0.5f);

        // Airborne, the body banks up to 30 degrees with yaw input; with any wheel down it levels
        // at five times the rate.
        if (groundFlag == 0)
        {
            Vector3 ea = body.localEulerAngles;
            ea.z = Mathf.LerpAngle(ea.z, 30f * localHorizontalTilt * planeZRot, Time.deltaTime * 1f);
            body.localEulerAngles = ea;
        }
        else
        {
            Vector3 ea = body.localEulerAngles;
            ea.z = Mathf.LerpAngle(ea.z, 0f, Time.deltaTime * 5f);
            body.localEulerAngles = ea;
        }
    }


    /// <summary>
    /// Velocity is recomputed each step, not accumulated: forward × maxSpeed × percent, so 0.5 at
    /// maxSpeed 200 gives 100 units per second. In debug mode F multiplies by 5 and V by -5.
    /// </summary>
    void HandleMovement(float percent)
    {
        float devSpeed = 1f;

        if (Game.debugMode)
        {
            if (Input.GetKey(KeyCode.F))
                devSpeed = 5f;
            if (Input.GetKey(KeyCode.V))
                devSpeed = -5f;
        }

        velocity = transform.forward * maxSpeed * devSpeed * percent;

        lastVelocity = velocity;

        rigidbody.MovePosition(rigidbody.position + velocity * Time.deltaTime);
    }


    public static AudioSource chatterSource;
    int groundFlag;

    void LateUpdate()
    {
        if (Game.state != GameState.Action)
            return;
    }



    /// <summary>
    /// Ends the spawn protection set before it is started, one second later.
    /// </summary>
    IEnumerator WearOffprotection()
    {
        yield return new WaitForSeconds(1f);

        spawnProtection = false;
    }


    /// <summary>
    /// Past spawn protection, probes from one unit above the first contact point down 5 units for
    /// the surface normal, using world up if nothing is hit.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        if (spawnProtection)
            return;

        if (!crashed)
        {
            Vector3 normal = Vector3.zero;
            RaycastHit hit;


            Vector3 pos = transform.position;
            if (col.contacts.Length > 0)
            {
                pos = col.contacts[0].point;
            }


            if (Physics.Raycast(pos + Vector3.up, -Vector3.up, out hit, 5f))
            {
                normal = hit.normal;
            }
            else
            {
                normal = Vector3.up;
            }


            float fwDot = Vector3.Dot(normal, transform.forward);

            // With the nose pointing into the surface, the plane is turned so its up matches the
            // normal.
            if (fwDot < 0f)
            {
                Quaternion rot = Quaternion.FromToRotation(transform.up, normal);

                Quaternion total = rot * transform.rotation;

                transform.rotation = total;
            }

            // Crashes on anything not tagged RUNWAY, a steep nose-in (below -0.5), or a milder one
            // (below -0.1) at throttle 0.5 or more; hard at or above takeOffSpeed.
            if (col.transform.tag != "RUNWAY" || fwDot < -0.5f || (fwDot < -0.1f && throttle >= 0.5f))
            {
                if (lastVelocity.magnitude >= takeOffSpeed)
                {
                    Crash(true);
                }
                else
                {
                    Crash(false);
                }

            }

            // Stops spin and drops vertical motion from lastVelocity when the nose meets the
            // surface.
            if (fwDot <= 0f && !rigidbody.isKinematic)
            {
                rigidbody.angularVelocity = Vector3.zero;

                Vector3 change = lastVelocity;
                change.y = 0f;
                lastVelocity = change;
            }
        }
    }


    /// <summary>
    /// Marks the plane crashed, makes each module Die and sets the respawn time three seconds
    /// ahead. A hard crash disables colliders and every renderer except the crash particles' own,
    /// spawns crashedModel with lastVelocity on each piece and makes the body kinematic; a soft one
    /// halves velocity and plays the particles.
    /// </summary>
    void Crash(bool hard)
    {
        crashed = true;

        foreach (var module in modules)
        {
            module.Die();
        }


        if (hard)
        {
            foreach (var collider in GetComponentsInChildren<Collider>())
            {
                collider.enabled = false;
            }

            Renderer[] rendArr = GetComponentsInChildren<Renderer>();
            foreach (var rend in rendArr)
            {
                bool isParticle = false;
                for (int i = 0; i < crashParticles.Length; i++)
                {
                    isParticle = false;
                    if (rend.transform == crashParticles[i].transform)
                    {
                        isParticle = true;
                        break;
                    }
                }
                if (!isParticle)
                    rend.enabled = false;
            }

            debris = Instantiate(crashedModel, transform.position, transform.rotation);

            Rigidbody[] rigids = debris.GetComponentsInChildren<Rigidbody>();

            if (rigids != null)
            {
                foreach (var rb in rigids)
                {
                    rb.velocity = lastVelocity;
                }
            }

            rigidbody.isKinematic = true;
        }
        else
        {
            rigidbody.velocity /= 2f;

            foreach (var particle in crashParticles)
            {
                particle.Play();
            }
        }

        crashTimer = Time.time + 3f;
    }



    /// <summary>
    /// Counts the first two front wheels and first rear wheel, so at least that many must be
    /// assigned; landed needs all three grounded, throttle at most 0.01 and no crash.
    /// </summary>
    public bool IsLanded()
    {
        int groundedCount = 0;
        if (frontWheels[0].isGrounded)
            groundedCount++;
        if (frontWheels[1].isGrounded)
            groundedCount++;
        if (rearWheels[0].isGrounded)
            groundedCount++;

        return throttle <= 0.01f && groundedCount >= 3 && !crashed;
    }

    /// <summary>
    /// Hides the plane and stops its physics and engine sounds; TurnOn reverses this except for
    /// sounds.
    /// </summary>
    public void TurnOff()
    {
        foreach (var collider in GetComponentsInChildren<Collider>())
        {
            collider.enabled = false;
        }

        rigidbody.isKinematic = true;

        Renderer[] rendArr = GetComponentsInChildren<Renderer>();
        foreach (var rend in rendArr)
        {
            rend.enabled = false;
        }

        idleSound.volume = 0f;
        flySound.volume = 0f;
        takeOffSound.volume = 0f;
        landSound.volume = 0f;
    }

    /// <summary>
    /// Restarts one second of collision grace before collisions come back.
    /// </summary>
    public void TurnOn()
    {
        spawnProtection = true;
        StartCoroutine(WearOffprotection());

        foreach (var collider in GetComponentsInChildren<Collider>())
        {
            collider.enabled = true;
        }

        rigidbody.isKinematic = false;

        Renderer[] rendArr = GetComponentsInChildren<Renderer>();
        foreach (var rend in rendArr)
        {
            rend.enabled = true;
        }
    }


    static int chatterCount;
    static int lastChatter;

    /// <summary>
    /// While touching, a nose pointing into the contact normal (dot below -0.2) at or above
    /// minAirThrottle is a hard crash.
    /// </summary>
    void OnCollisionStay(Collision col)
    {
        if (spawnProtection)
            return;

        if (!crashed)
        {
            Vector3 normal = Vector3.up;

            if (col.contacts.Length > 0)
            {
                normal = col.contacts[0].normal;
            }


            if (Vector3.Dot(transform.forward, normal) < -0.2f && throttle >= minAirThrottle)
            {
                Crash(true);
            }
        }
    }


    SmoothFollow follower;

    /// <summary>
    /// Throttle restored by LoadCheckpoint; set in Start and CheckpointSave.
    /// </summary>
    float saveThrot;

    public static PlaneController current;

    float crashTimer;
    bool spawnProtection;

    GameObject debris;

    PlaneModule[] modules;

    ConstantForce constForce;
    Rigidbody rigidbody;

    Transform centerOfMass;

    public AnimationCurve throttleCurve;
}
