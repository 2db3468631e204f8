/*
 * Holds static input state shared by HUD buttons and gameplay code; with tilt on, Update derives
 * steer from the accelerometer relative to a calibrated baseline.
 */
using UnityEngine;
using System.Collections;

public class Inputs : MonoBehaviour
{
    public static float throttle = 0;
    public static bool fire = false;
    public static bool brake = false;
    public static bool bomb = false;
    public static Vector2 steer = Vector2.zero;
    private static Vector3 calibration = Vector3.zero;

    private void Update()
    {
        if (Game.useTilt)
        {
            steer = Input.acceleration - calibration;
            // Scale is sensitivity divided by 10, times 3, so the default of 5 gives 1.5.
            steer *= Game.tiltSensitivity / 10f * 3f;

            // Rounds each axis to three decimals and zeroes values within 0.05, which acts as a
            // dead zone.
            steer.x = Mathf.Round(steer.x * 1000f) / 1000f;

            if (Mathf.Abs(steer.x) <= 0.05f)
            {
                steer.x = 0;
            }

            steer.y = Mathf.Round(steer.y * 1000f) / 1000f;

            if (Mathf.Abs(steer.y) <= 0.05f)
            {
                steer.y = 0;
            }
        }
    }

    public static void Reset()
    {
        throttle = 0;
        brake = bomb = fire = false;
        steer = Vector2.zero;
    }

    public void Bomb()
    {
        // Bomb is a one-frame pulse that stays true only until the end of the current frame.
        bomb = true;
        StartCoroutine(StopBombing());
    }

    IEnumerator StopBombing()
    {
        yield return new WaitForEndOfFrame();
        bomb = false;
    }

    public static void Calibrate()
    {
        // Stores the current acceleration as the neutral orientation that Update subtracts.
        calibration = Input.acceleration;
    }
}
