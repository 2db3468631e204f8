using UnityEngine;

/// <summary>
/// Assumes at least as many buttons as Game levels, or indexing throws.
/// </summary>
public class LevelPanel : MonoBehaviour
{
	public LoadLevelButton[] buttons;

	private void Start()
	{
		for (int i = 0; i < Singleton<Game>.Instance.levels.Length; i++)
		{
			buttons[i].FeedInfo(Singleton<Game>.Instance.levels[i], i);
		}
	}

	private void Update()
	{
	}
}
