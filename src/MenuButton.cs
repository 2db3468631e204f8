/*
 * Menu button. On click, destroyRoot takes priority over exitMenu, and a plain button switches
 * Menu.state to setState. Buttons with exitMenu also close the menu on Escape.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour
{
	public bool exitMenu;

	public bool destroyRoot;

	public MenuState setState = MenuState.Home;

	public void Update()
	{
		if (exitMenu && Input.GetKeyDown(KeyCode.Escape))
		{
			Menu.Exit();
		}
	}

	public void Click()
	{
		if (destroyRoot)
		{
			Destroy(transform.root.gameObject);
		}
		else if (exitMenu)
		{
			Menu.Exit();
		}
		else
		{
			Menu.state = (int)setState;
		}
	}
}
