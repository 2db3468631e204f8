/*
 * Registers this object's Camera as GameCamera.map, then each frame copies the x and z of the
 * object tagged PLAYER while keeping its own height, searching until one exists.
 */
using UnityEngine;

public class MapCamera : MonoBehaviour
{
    Transform player;
    void Awake()
    {
        GameCamera.map = GetComponent<Camera>();
    }

    void Update()
    {
        if (player == null)
        {
            GameObject playerObj = GameObject.FindGameObjectWithTag("PLAYER");

            if (playerObj != null)
            {
                player = playerObj.transform;
            }
        }
        else
        {
            Vector3 pos = transform.position;

            pos.z = player.position.z;
            pos.x = player.position.x;

            transform.position = pos;
        }
    }
}
