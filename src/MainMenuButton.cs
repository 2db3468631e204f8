/*
 * Click returns to the main menu through Game.LoadMainMenu.
 */
using UnityEngine;

public class MainMenuButton : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void Click()
	{
		Game.LoadMainMenu();
	}
}
