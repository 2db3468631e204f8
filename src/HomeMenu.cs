/*
 * Shows the in-game menu when opened during Action, and the main menu otherwise.
 */
using UnityEngine;

public class HomeMenu : MonoBehaviour
{
	public GameObject mainMenu;
	public GameObject gameMenu;

	private void Start()
	{
		mainMenu.SetActive(Game.previousState != GameState.Action);
		gameMenu.SetActive(Game.previousState == GameState.Action);
	}

	private void Update()
	{

	}
}
