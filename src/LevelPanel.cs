/*
 * Passes each level's data and index to the button at the same position. It needs at least as many
 * buttons as there are levels.
 */
using UnityEngine;

public class LevelPanel : MonoBehaviour
{
	public LoadLevelButton[] buttons;

	private void Start()
	{
		for (int i = 0; i < Game.Instance.levels.Length; i++)
		{
			buttons[i].FeedInfo(Game.Instance.levels[i], i);
		}
	}

	private void Update()
	{
	}
}
