/*
 * One entry in the level list. FeedInfo fills in the number, title and image and hides the text
 * behind a lock icon when the level is beyond Game.unlockedLevel. Click starts the level or shows
 * a "Level Locked" caption under the same rule.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadLevelButton : MonoBehaviour
{
	public int levelIndex;

	public Text levelNumber;

	public Text levelTitle;

	public Image lockImage;

	private Image levelImage;

	private void Start()
	{
		levelImage = GetComponent<Image>();
	}

	private void OnEnable()
	{
		// OnEnable runs before any Start, so levelImage is already set when another component's
		// Start calls FeedInfo.
		levelImage = GetComponent<Image>();
	}

	private void Update()
	{
	}

	public void FeedInfo(Level info, int number)
	{
		// Shown numbers are one-based: index 0 displays "1".
		levelNumber.text = number + 1 + string.Empty;
		levelTitle.text = info.levelName;
		levelImage.sprite = info.image;
		levelIndex = number;
		// Example: with unlockedLevel 2, indexes 0 to 2 are open and 3 and above are locked.
		// Nothing here re-enables the text once it has been hidden.
		if (Game.unlockedLevel < number)
		{
			lockImage.enabled = true;
			levelNumber.enabled = false;
			levelTitle.enabled = false;
		}
	}

	public void Click()
	{
		if (levelIndex <= Game.unlockedLevel)
		{
			Game.Instance.StartLevel(levelIndex);
		}
		else
		{
			CaptionManager.ShowText("Level Locked", 1f, Color.yellow, CaptionPosition.Center);
		}
	}
}
