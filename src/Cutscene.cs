/*
 * Plays a timed intro or outro. For duration seconds it keeps the HUD controls off, the player's
 * plane hidden and the game camera disabled. Then it opens the optional goal dialog with its state
 * set, restores camera, controls and plane, and destroys itself.
 */
using UnityEngine;

/// <summary>
/// script for level intro and outro
/// </summary>
public class Cutscene : MonoBehaviour 
{
    float startTime;
    public float duration = 5;//cutscene duration

    public GoalDialog dialog;//goal dialog after this cutscene

    GameObject player;//reference player on activation time

    void Start()
    {
        startTime = Time.time;
        HUD.Instance.SetControlsActive(false);
    }
    void Update()
    {
        // The plane is found once and then deactivated each frame, so it stays visible until the
        // frame after it is found.
        if (player != null) player.SetActive(false);
        else
        {
            var pc = FindObjectOfType<PlaneController>();
            if (pc != null) player = pc.gameObject;
        }

        if (GameCamera.main != null)
        {
            GameCamera.main.enabled = false;
        }
        if (Time.time - startTime > duration && dialog)
        {
            dialog.state = true;
            dialog.gameObject.SetActive(true);
            Debug.Log("enabling dialog");
        }
        if (Time.time - startTime > duration)
        {
            if (GameCamera.main != null)
            {
                GameCamera.main.enabled = true;
            }
            HUD.Instance.SetControlsActive(true);

            if (player != null) player.SetActive(true);
            Destroy(gameObject);
        }
    }
}
