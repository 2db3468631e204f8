/*
 * Shows one panel from menus, chosen by the static Menu.state, and swaps panels only when the
 * state changes. A request from Exit sets the game back to its previous state and destroys the
 * menu object.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
	public GameObject[] menus;

	public static int state;

	private static int lastState = -1;

	private static bool setExit;

	public static bool introPlayed;

	private void Start()
	{
		// lastState is static and outlives this object, so it is reset so that a new menu always
		// activates its panel on the first Update.
		lastState = -1;
		Game.SetState(GameState.Menu);
	}

	public static void Exit()
	{
		setExit = true;
	}

	private void Update()
	{
		if (lastState != state)
		{
			for (int i = 0; i < menus.Length; i++)
			{
				menus[i].SetActive(false);
			}
			// state is a direct index into menus, taken from the MenuState value a button sets.
			menus[state].SetActive(true);
			lastState = state;
		}
		if (setExit)
		{
			setExit = false;
			Game.SetState(Game.previousState);
			Destroy(gameObject);
		}
	}
}
