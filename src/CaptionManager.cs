using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows timed captions on three lines and tip images, on the persistent UI. Timers run on unscaled
/// time, so captions also come and go while time is stopped.
/// </summary>
public class CaptionManager : MonoBehaviour
{
	public Text center;
	public Text centerTop;
	public Text centerBottom;
	public Image[] tips;

	private static CaptionManager instance;

	private float[] textTimers = new float[3];
	private int tipIndex = -1;
	private float tipTimer;

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// A newer text on the same line replaces the older one and its timer.
	/// </summary>
	public static void ShowText(string text, float seconds, Color color, CaptionPosition position)
	{
		Text line = instance.GetLine(position);
		line.text = text;
		line.color = color;
		line.enabled = true;
		instance.textTimers[(int)position] = seconds;
	}

	/// <summary>
	/// Index -1 shows no tip.
	/// </summary>
	public static void ShowImageTip(int index, float seconds)
	{
		instance.tipIndex = index;
		instance.tipTimer = seconds;
	}

	private Text GetLine(CaptionPosition position)
	{
		if (position == CaptionPosition.CenterTop)
		{
			return centerTop;
		}
		if (position == CaptionPosition.CenterBottom)
		{
			return centerBottom;
		}
		return center;
	}

	private void Update()
	{
		for (int i = 0; i < textTimers.Length; i++)
		{
			textTimers[i] -= Time.unscaledDeltaTime;
			GetLine((CaptionPosition)i).enabled = textTimers[i] > 0f;
		}
		tipTimer -= Time.unscaledDeltaTime;
		for (int i = 0; i < tips.Length; i++)
		{
			tips[i].enabled = i == tipIndex && tipTimer > 0f;
		}
	}
}
