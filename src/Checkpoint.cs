/*
 * Chains mission checkpoints through next links and keeps the one the player must reach in a
 * static current shared by all checkpoints. Enabling or disabling a checkpoint does the same to
 * its next, so runs of the chain switch together up to a terminator. When the player's plane
 * enters the current checkpoint, or lands inside one that requires landing, Mark saves a respawn
 * pose, hands current to the next checkpoint and turns itself off. Marking the last one ends the
 * level and slows time to a stop. Update recolors the checkpoint whenever its state or the shared
 * current changes.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Mission checkpoint control
/// </summary>
public class Checkpoint : MonoBehaviour
{
    public Checkpoint next;
    /// <summary>
    /// Set only by the previous checkpoint's Awake; null marks the start of a chain.
    /// </summary>
    protected Checkpoint previous;

    public Color normalColor;
    public Color activeColor;
    public Color inactiveColor;

    /// <summary>
    /// Values seen at the last redraw, so HandleRendering only touches materials when something
    /// changed.
    /// </summary>
    Checkpoint lastCurrent;
    bool lastState;

    public AudioClip music;

    public bool requirePlayerToLand;
    /// <summary>
    /// A terminator does not switch its next on or off when it is itself enabled or disabled.
    /// </summary>
    public bool isTerminator;
    public bool deactivateNext;

    public Renderer[] colorRends;
    public Renderer[] switchRends;
    public GameObject[] switchObjects;
    public ParticleSystem[] colorParticles;

    public Transform startOff;
    public float startThrottle = 0.5f;

    public GoalDialog dialog;

    public string caption = string.Empty;
    public float textDelay = 0.2f;

    public int exitTipTouch = -1;
    public int exitTipTilt = -1;

    /// <summary>
    /// Mark clears this; once cleared, triggers and GetController ignore the checkpoint.
    /// </summary>
    protected bool state = true;
    
    public static Checkpoint current = null;//static current checkpoint
    public bool isCurrent { get { return current == this; } }//if this checkpoint is the current checkpoint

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

    public virtual void OnTriggerEnter(Collider col)
    {
        OnEnter(col);
    }

    public virtual void OnTriggerStay(Collider col)
    {
        OnStay(col);
    }
    
    void Update()
    {
        HandleRendering();
    }


    //default behaviours
    protected void AwakeCheckpoint()
    {
        //automatically set the checkpoint behind in the chain if something was set as next in the inspector
        if (next != null)
        {
            // Awake runs on every object active at load before any Start, so previous is filled
            // before StartCheckpoint tests it.
            next.previous = this;
        }
    }

    protected void StartCheckpoint()
    {
        // A checkpoint nobody links to as next becomes current; with several such chains, the last
        // one to start wins.
        if(previous == null)
        {
            current = this;
        }
        if (deactivateNext && next != null)
        {
            // OnEnable already switched next on; deactivating it runs next's OnDisable, which
            // deactivates its own next unless it is a terminator.
            next.gameObject.SetActive(false);
        }
    }

    protected void HandleRendering()
    {
        // A state change switches renderers, their colliders and switch objects, and applies the
        // normal or inactive color. When state and current change in one frame, the colors of the
        // current check below win. lastState starts false and state true, so the first Update runs
        // the switch-on branch.
        if (lastState != state)
        {
            if (state)
            {
                //enable sphere
                for (int i = 0; i < switchRends.Length; i++)
                {
                    switchRends[i].enabled = true;
                    if (switchRends[i].GetComponent<Collider>() != null) switchRends[i].GetComponent<Collider>().enabled = true;
                }
                for (int i = 0; i < switchObjects.Length; i++)
                {
                    switchObjects[i].SetActive(true);
                }
                for (int i = 0; i < colorRends.Length; i++)
                {
                    colorRends[i].material.SetColor("_TintColor", normalColor);
                }
                for (int i = 0; i < colorParticles.Length; i++)
                {
                    colorParticles[i].startColor = normalColor;
                }
            }
            else
            {
                for (int i = 0; i < switchRends.Length; i++)
                {
                    switchRends[i].enabled = false;
                    if (switchRends[i].GetComponent<Collider>() != null) switchRends[i].GetComponent<Collider>().enabled = false;
                }
                for (int i = 0; i < switchObjects.Length; i++)
                {
                    switchObjects[i].SetActive(false);
                }
                for (int i = 0; i < colorRends.Length; i++)
                {
                    colorRends[i].material.SetColor("_TintColor", inactiveColor);
                }
                for (int i = 0; i < colorParticles.Length; i++)
                {
                    colorParticles[i].startColor = inactiveColor;
                }
            }

            lastState = state;
        }
        if (lastCurrent != current)
        {
            if (isCurrent)
            {
                // Only renderers are re-enabled here, not their colliders.
                for(int i = 0; i < switchRends.Length; i++)
                {
                    switchRends[i].enabled = true;
                }
                for (int i = 0; i < switchObjects.Length; i++)
                {
                    switchObjects[i].SetActive(true);
                }
                for (int i = 0; i < colorRends.Length; i++)
                {
                    colorRends[i].material.SetColor("_TintColor", activeColor);
                }
                for (int i = 0; i < colorParticles.Length; i++)
                {
                    colorParticles[i].startColor = activeColor;
                }
            }
            else
            {
                if (state)
                {
                    for (int i = 0; i < colorRends.Length; i++)
                    {
                        colorRends[i].material.SetColor("_TintColor", normalColor);
                    }
                    for (int i = 0; i < colorParticles.Length; i++)
                    {
                        colorParticles[i].startColor = normalColor;
                    }
                }
                else
                {
                    for (int i = 0; i < colorRends.Length; i++)
                    {
                        colorRends[i].material.SetColor("_TintColor", inactiveColor);
                    }
                    for (int i = 0; i < colorParticles.Length; i++)
                    {
                        colorParticles[i].startColor = inactiveColor;
                    }
                }
            }

            lastCurrent = current;

        }
    }

    protected PlaneController GetController(Collider col)
    {
        // Only a checkpoint still on and a collider tagged PLAYER give a controller, taken from
        // the root of the collider's hierarchy.
        if (state && col.tag == "PLAYER")
        {
            PlaneController controller = col.transform.root.GetComponent<PlaneController>();
            return controller;
        }
        return null;
    }

    protected void DisableCheckpoint()
    {
        if (next != null && !isTerminator)
        {
            next.gameObject.SetActive(false);
        }
    }
    protected void EnableCheckpoint()
    {
        //enable next one
        if (next != null && !isTerminator)
        {
            next.gameObject.SetActive(true);
        }
    }

    public bool Mark(PlaneController controller)
    {//tell game this checkpoint is marked
        if (!state) return false;//if checkpoint is off, reject command

        if (controller == null) return false;

        if(dialog != null)
        {
            dialog.gameObject.SetActive(true);
        }

        // With a next checkpoint: save the respawn pose, switch next on and make it current, then
        // show this leg's caption, control tip and music.
        if (next != null)//override the next current checkpoint and save it
        {
            Save(controller);
            next.gameObject.SetActive(true);//enable next checkpoint
            current = next;//override the current checkpoint

            CaptionManager.ShowText(caption, 10, Color.white, CaptionPosition.CenterTop);

            if (Game.useTilt) { CaptionManager.ShowImageTip(exitTipTilt, 10); }
            else{ CaptionManager.ShowImageTip(exitTipTouch, 10); }

            if (music != null) Game.Instance.SwitchMusicGradually(music);
        }
        else
        {
            // The last checkpoint clears current and ends the level once any dialog it opened has
            // closed.
            current = null;
            state = false;
            StartCoroutine(EndLevel());

            return true;
        }

        state = false;//deactivate locking to this checkpoint

        return true;
    }

    protected void Save(PlaneController controller)
    {
        // With startOff the plane is saved at that pose and moved there at once; otherwise the
        // checkpoint's own pose is saved and the plane stays put.
        if (startOff != null)
        {
            controller.CheckpointSave(startOff.position, startOff.rotation, startThrottle);
            controller.LoadCheckpoint();
        }
        else
        {
            controller.CheckpointSave(transform.position, transform.rotation, startThrottle);
        }
    }

    IEnumerator EndLevel()
    {
        if (dialog != null)
        {
            // GoalDialog deactivates itself when its texts are done or skipped, which ends this
            // wait.
            while (dialog.gameObject.activeSelf)
            {
                yield return null;
            }
        }
        yield return new WaitForSeconds(1);
        Debug.Log("Ending level");
        Game.EndLevel();

        StartCoroutine(StopTime());
    }

    IEnumerator StopTime()
    {
        //normal end behaviour
        while (Time.timeScale > 0)
        {
            // deltaTime scales with timeScale, so dividing by it gives about one unit per real
            // second: from 1, time stops after roughly a second. The loop ends at 0 before a zero
            // timeScale reaches the division.
            Time.timeScale = Mathf.MoveTowards(Time.timeScale, 0, Time.deltaTime * 1 / Time.timeScale);

            yield return null;
        }
    }

    public bool GetState()
    {
        return state;
    }

    public virtual void OnDrawGizmos()
    {
        // Linked checkpoints get a blue line and a sphere of radius 5 times the x scale; the last
        // in a chain gets a red sphere twice that size.
        if (Application.isEditor)
        {
            Gizmos.color = Color.blue;
            if (next != null)
            {
                Gizmos.DrawLine(transform.position, next.transform.position);
                Gizmos.DrawSphere(transform.position, 5 * transform.localScale.x);
            }
            else
            {
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(transform.position, 10 * transform.localScale.x);
            }
        }
    }

    protected void OnEnter(Collider col)
    {
        // Fly-through checkpoints mark on entry; entering a checkpoint that is not current does
        // nothing.
        if (state && col.tag == "PLAYER" && !requirePlayerToLand)
        {
            PlaneController controller = GetController(col);

            if (controller == null) return;

            if (isCurrent)//check if this is the current checkpoint
            {
                Mark(controller);//mark it
            }
        }
    }
    protected void OnStay(Collider col)
    {
        // Checked each physics step while the player is inside, so marking waits until the plane
        // reports it has landed; Mark then clears state, so it happens once.
        if (state && col.tag == "PLAYER" && requirePlayerToLand)
        {
            PlaneController controller = GetController(col);

            if (controller == null) return;

            if (!controller.IsLanded()) return;

            if (isCurrent)
            {
                Mark(controller);
            }
        }
    }
}
