/*
 * Empty behaviour: Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
