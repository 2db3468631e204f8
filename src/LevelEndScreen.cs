/*
 * Level-complete screen. It sets the title and the button label once. Then, while the game is
 * effectively paused, it plays the victory music, wipes the background in, and reveals the
 * activate objects one by one as the fill grows.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelEndScreen : MonoBehaviour
{
	public Text levelText;

	public Text nextLevelText;

	public GameObject[] activate;

	public Image background;

	public AudioClip victorySound;

	private void Start()
	{
		// currentLevel is zero-based, so index 0 is shown as LEVEL 1.
		levelText.text = "LEVEL " + (Game.currentLevel + 1) + " COMPLETE!";
		// Level index LEVEL_COUNT is treated as the last level, so the button reads "OK" instead of
		// "NEXT LEVEL".
		if (Game.currentLevel == Game.LEVEL_COUNT)
		{
			nextLevelText.text = "OK";
		}
		else
		{
			nextLevelText.text = "NEXT LEVEL";
		}
		background.fillAmount = 0f;
	}

	private void Update()
	{
		// Runs only when the time scale is below 0.1, so it uses unscaled time to keep animating.
		if (Time.timeScale < 0.1f)
		{
			if (victorySound != null)
			{
				Game.Instance.SwitchMusicInstantly(victorySound);
			}
			background.fillAmount = Mathf.MoveTowards(background.fillAmount, 1f, Time.unscaledDeltaTime * 1.5f);
			// The fill reaches 1 in about 0.67 seconds. Worked example: with 5 objects and a fill
			// of 0.5, round(0.5 × 4) = 2, so objects 0 to 2 are active.
			int lastActive = Mathf.RoundToInt(background.fillAmount * (activate.Length - 1));
			for (int i = 0; i < activate.Length; i++)
			{
				activate[i].SetActive(i <= lastActive);
			}
		}
	}
}
