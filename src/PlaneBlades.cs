/*
 * Animates propeller blades as three sets, a sharp one and two blurred ones, chosen by a smoothed
 * throttle value. Each frame that value follows Inputs.throttle, rising at 0.08 per second and
 * falling at 0.04, and is held no lower than PlaneController.throttle. Up to 0.2 the regular set
 * shows, up to 0.55 the first blur set, and above that the second. Each set is shown or hidden
 * through the parent of its first blade, then every blade in the shown set spins about its local z
 * axis.
 */
using UnityEngine;

public class PlaneBlades : MonoBehaviour
{
    public Transform[] regularBlades;
    public Transform[] blurBlades1;
    public Transform[] blurBlades2;

    public float regularBladeSpeed = 20f;
    public float blurBlades1Speed = 10f;
    public float blurBlades2Speed = 2f;

    float propellerThrottle;

    void Start()
    {
    }

    void Update()
    {
        if (Inputs.throttle > propellerThrottle)
            propellerThrottle = Mathf.MoveTowards(propellerThrottle, Inputs.throttle, Time.deltaTime * 0.08f);
        else
            propellerThrottle = Mathf.MoveTowards(propellerThrottle, Inputs.throttle, Time.deltaTime * 0.04f);

        // PlaneController.throttle is a floor, so the blades spin at least as fast as the plane's
        // applied throttle.
        propellerThrottle = Mathf.Max(propellerThrottle, PlaneController.throttle);

        // With no regular blades nothing is switched or spun, whatever the blur arrays hold.
        if (regularBlades.Length > 0)
        {
            if (propellerThrottle <= 0.2f)
            {
                if (blurBlades1.Length > 0)
                {
                    blurBlades1[0].parent.gameObject.SetActive(false);
                }
                if (blurBlades2.Length > 0)
                {
                    blurBlades2[0].parent.gameObject.SetActive(false);
                }
                if (regularBlades.Length > 0)
                {
                    regularBlades[0].parent.gameObject.SetActive(true);
                }

                foreach (var rb in regularBlades)
                {
                    // Speed scales with throttle / 0.1: at 0.2 the factor is 2, so 20 × 2 = 40
                    // degrees per second.
                    rb.Rotate(Vector3.forward * regularBladeSpeed * (propellerThrottle / 0.1f) * Time.deltaTime, Space.Self);
                }
            }
            else if (propellerThrottle <= 0.55f)
            {
                if (regularBlades.Length > 0)
                {
                    regularBlades[0].parent.gameObject.SetActive(false);
                }
                if (blurBlades2.Length > 0)
                {
                    blurBlades2[0].parent.gameObject.SetActive(false);
                }
                if (blurBlades1.Length > 0)
                {
                    blurBlades1[0].parent.gameObject.SetActive(true);
                }

                foreach (var rb in blurBlades1)
                {
                    // The blur sets also use regularBladeSpeed; at 0.4 the factor is (0.4 - 0.05)
                    // / 0.35 = 1, giving 20 degrees per second.
                    rb.Rotate(Vector3.forward * regularBladeSpeed * ((propellerThrottle - 0.05f) / (0.55f - 0.2f)) * Time.deltaTime, Space.Self);
                }
            }
            else
            {
                if (regularBlades.Length > 0)
                {
                    regularBlades[0].parent.gameObject.SetActive(false);
                }
                if (blurBlades1.Length > 0)
                {
                    blurBlades1[0].parent.gameObject.SetActive(false);
                }
                if (blurBlades2.Length > 0)
                {
                    blurBlades2[0].parent.gameObject.SetActive(true);
                }

                foreach (var rb in blurBlades2)
                {
                    // At 0.85 the factor is (0.85 - 0.4) / 0.45 = 1; at full throttle it is about
                    // 1.33.
                    rb.Rotate(Vector3.forward * regularBladeSpeed * ((propellerThrottle - 0.4f) / 0.45f) * Time.deltaTime, Space.Self);
                }
            }
        }
    }
}
