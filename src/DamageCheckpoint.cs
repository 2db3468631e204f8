/*
 * A checkpoint completed by destroying it: triggers are ignored, and Health's damage message marks
 * it once health reaches the minimum.
 */
using UnityEngine;

public class DamageCheckpoint : Checkpoint
{
    Health health;
    public GameObject explosion;

    void Awake()
    {
        health = GetComponent<Health>();
        AwakeCheckpoint();
    }
    void Start()
    {
        StartCheckpoint();
        HUD.targets++;
    }

    void OnDisable()
    {
        DisableCheckpoint();
    }
    void OnEnable()
    {
        EnableCheckpoint();
    }

    void Update()
    {
        HandleRendering();
    }

    public override void OnTriggerEnter(Collider col)
    {
    }

    public override void OnTriggerStay(Collider col)
    {
    }

    void OnHealthDamaged()
    {
        if (!state) return;
        
        if (!isCurrent)
        {
            // Damage taken out of order is undone, so targets fall only in chain order.
            health.Set(health.max);
        }
        else if(health.current <= health.min)
        {
            if (Mark(PlaneController.current))
            {
                HUD.targetsDown++;
                explosion.SetActive(true);
            }
        }
    }
}
