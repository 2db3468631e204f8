/*
 * When the player reaches this checkpoint while it is current, it hides the plane and spawns a
 * cutscene prefab. The checkpoint is marked only after that cutscene object has destroyed itself.
 * Touching it while it is not current sends the player back to the last saved pose.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// [Deprecated] script for a checkpoint to start a cutscene gameobject
/// </summary>
public class CutsceneCheckpoint : Checkpoint
{
    public GameObject cutscene;//cutscene gameobject
    public Transform cutsceneOrigin;//initial position
    
    bool cutsceneState;//attempt to force just 1 cutscene activation

    void Awake()
    {
        AwakeCheckpoint();
    }
    void Start()
    {
        StartCheckpoint();
    }

    void OnDisable()
    {
        DisableCheckpoint();
    }
    void OnEnable()
    {
        EnableCheckpoint();
    }

    void OnTriggerEnter(Collider col)
    {
        PlaneController controller = GetController(col);

        if (controller == null) return;

        if (!isCurrent)
        {
            controller.LoadCheckpoint();
        }
        else if (!requirePlayerToLand)
        {
            StartCoroutine(Activate(controller));
        }
    }

    void OnTriggerStay(Collider col)
    {
        PlaneController controller = GetController(col);

        if (controller == null) return;

        // For land-required checkpoints nothing happens until the plane has landed, the reload
        // included.
        if (!controller.IsLanded() && requirePlayerToLand) return;

        if (!isCurrent)
        {
            controller.LoadCheckpoint();
        }
        else
        {
            StartCoroutine(Activate(controller));
        }
    }

    void Update()
    {
        HandleRendering();
    }

    IEnumerator Activate(PlaneController controller)
    {
        HUD.Instance.SetControlsActive(false);

        cutsceneState = true;
        controller.gameObject.SetActive(false);//disable player
        GameObject cut = Instantiate(cutscene, cutsceneOrigin.position, cutsceneOrigin.rotation);
        // Cutscene destroys its own object after its duration, which ends this wait.
        while (cut != null)
        {
            yield return null;
        }
        Mark(controller);//mark this checkpoint
        controller.gameObject.SetActive(true);//enable player
        cutsceneState = false;

        HUD.Instance.SetControlsActive(true);
    }
}
