using UnityEngine;

public class CheckpointActivator:MonoBehaviour
{
    //activates some game object when this Checkpoint becomes the current Checkpoint

    public GameObject toActivate;

    Checkpoint checkpoint;

    bool lastCurrent = false;
    void Start()
    {
        checkpoint = GetComponent<Checkpoint>();
    }

    void Update()
    {
        // Activates toActivate on each change to current and never deactivates it. Needs a
        // Checkpoint on the same object.
        if (lastCurrent != checkpoint.isCurrent)
        {
            if (!lastCurrent)
            {
                toActivate.SetActive(true);
            }
            lastCurrent = checkpoint.isCurrent;
        }
    }
}
