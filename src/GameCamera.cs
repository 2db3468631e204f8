/*
 * Publishes this object's Camera as the static GameCamera.main on Start.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
	public static Camera main;
	public static Camera map;

	private void Start()
	{
		main = GetComponent<Camera>();
	}

	private void Update()
	{

	}
}
