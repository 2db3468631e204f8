/*
 * Adds an AudioSource at start and plays one clip chosen at random from sounds.
 */
using UnityEngine;

public class PlayRandomSound : MonoBehaviour
{
	public AudioClip[] sounds;

	private void Start()
	{
		AudioSource audioSource = gameObject.AddComponent<AudioSource>();
		// The integer Random.Range excludes its maximum, so each index from 0 to Length−1 can be
		// chosen. The array must not be empty.
		audioSource.clip = sounds[Random.Range(0, sounds.Length)];
		audioSource.Play();
	}

	private void Update()
	{
	}
}
