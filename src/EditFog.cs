/*
 * Sets fog color and density and clears the main camera to the same color; unparented it applies
 * once at Start, parented it reapplies every LateUpdate.
 */
using UnityEngine;

public class EditFog : MonoBehaviour 
{
    public Color color;
    public float expFog = 0.1f;
    void Start()
    {
        if (transform.parent == null)
        {
            Fog();
        }
    }

    void Fog()
    {
        Camera.main.clearFlags = CameraClearFlags.SolidColor;

        RenderSettings.fogColor = color;

        Camera.main.backgroundColor = RenderSettings.fogColor;

        RenderSettings.fogDensity = expFog;
    }
    void LateUpdate()
    {
        if (transform.parent != null) Fog();
    }
}
