/*
 * Waits until the Text on its parent is enabled, then unparents this object each frame and starts
 * its particle system if not already playing.
 */
using UnityEngine;

public class Missiles : MonoBehaviour
{
    Transform player;
    UnityEngine.UI.Text label;
    ParticleSystem sys;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("PLAYER").transform;

        label = transform.parent.GetComponent<UnityEngine.UI.Text>();
        sys = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if (!label.enabled)
        {
            return;
        }

        transform.parent = null;
        if (!sys.isPlaying)
        {
            sys.Play();
        }
    }
}
