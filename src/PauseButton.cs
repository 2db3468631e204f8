using UnityEngine;

public class PauseButton : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		if (Game.state == GameState.Action && Input.GetKeyDown(KeyCode.Escape))
		{
			// The Home menu is opened when pausing; Escape and the button share this path.
			Menu.state = (int)MenuState.Home;
			Game.Instance.OpenMainMenu();
		}
	}

	public void Click()
	{
		if (Game.state == GameState.Action)
		{
			Menu.state = (int)MenuState.Home;
			Game.Instance.OpenMainMenu();
		}
	}
}
