/*
 * Base for plane add-ons: setting hold zeroes the controller's steering, and Crash calls Die on
 * every module.
 */
using UnityEngine;

public class PlaneModule : MonoBehaviour
{
    protected PlaneController controller;
    public bool hold;
    protected int camIndex;

    public int cameraIndex { get { return camIndex; } }


    protected void Init()
    {
        controller = GetComponent<PlaneController>();
    }

    public virtual void Die()
    {

    }


    protected void Run()
    {

    }
}
