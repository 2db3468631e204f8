/*
 * Full-screen loading overlay. While state is true, it grows its canvas scale along enterCurve.
 * After state turns false, it shrinks along exitCurve, then fades its background. It then fades
 * the music, moves audio listening to the main game camera and destroys itself. A banner ad is
 * requested when it starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
	public bool state = true;

	public AnimationCurve enterCurve;

	public AnimationCurve exitCurve;

	private float percent;

	public Image background;

	private float alpha = 1f;

	private float idealPercent;

	private CanvasScaler scaler;

	private AudioListener listener;

	private void Start()
	{
		scaler = GetComponent<CanvasScaler>();
		listener = GetComponent<AudioListener>();
		AdmobAd.Instance().LoadBannerAd(AdmobAd.BannerAdType.Tablets_IAB_MRect_300x250, AdmobAd.AdLayout.Middle_Left, true);
	}

	private void Update()
	{
		float scale;
		if (state)
		{
			idealPercent = 1f;
			percent = Mathf.MoveTowards(percent, idealPercent, Time.unscaledDeltaTime * 2f);
			// Curve outputs are multiplied by 10 to give the CanvasScaler scale factor. percent
			// moves at 2 per second, so each phase lasts half a second.
			scale = enterCurve.Evaluate(percent) * 10f;
		}
		else
		{
			// The exit shrink starts only after the enter phase has reached exactly 1. The fade
			// then waits for percent to reach exactly 0.
			if (percent == 1f)
			{
				idealPercent = 0f;
			}
			if (percent == 0f)
			{
				alpha = Mathf.MoveTowards(alpha, 0f, Time.unscaledDeltaTime * 2f);
			}
			// When the game is paused with a time scale of 0, the fade is skipped and the overlay
			// is removed at once.
			if (Time.timeScale == 0f)
			{
				alpha = 0f;
			}
			percent = Mathf.MoveTowards(percent, idealPercent, Time.unscaledDeltaTime * 2f);
			scale = exitCurve.Evaluate(percent) * 10f;
		}
		scaler.scaleFactor = scale;
		background.color = new Color(1f, 1f, 1f, alpha);
		// Turning off this listener and enabling the game camera's listener before destroying the
		// object keeps one listener active.
		if (alpha == 0f)
		{
			Game.Instance.FadeMusicVolume(0f, 0.25f);
			listener.enabled = false;
			if (GameCamera.main != null)
			{
				GameCamera.main.GetComponent<AudioListener>().enabled = true;
			}
			Destroy(gameObject);
		}
	}
}
