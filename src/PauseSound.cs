/*
 * Mutes this AudioSource whenever the game leaves the Action state and restores the saved volume
 * when it returns.
 */
using UnityEngine;

public class PauseSound : MonoBehaviour
{
	private GameState lastState;

	private AudioSource audio;

	private float previousVolume;

	private void Start()
	{
		lastState = Game.state;
		audio = GetComponent<AudioSource>();
		previousVolume = audio.volume;
	}

	private void Update()
	{
		if (lastState != Game.state)
		{
			if (Game.state != GameState.Action)
			{
				// Volume is saved only when leaving Action. Moving between two non-Action states
				// therefore never stores the muted 0.
				if (lastState == GameState.Action)
				{
					previousVolume = audio.volume;
				}
				audio.volume = 0f;
			}
			else
			{
				audio.volume = previousVolume;
			}
			lastState = Game.state;
		}
	}
}
