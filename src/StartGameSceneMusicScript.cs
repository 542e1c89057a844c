/*
 * Plays MelodyStartGameScene on the assigned AudioSource at start, but only if
 * GameStatusScript.MusicOn is 1 at that moment. A later change to MusicOn is not checked here.
 */
using UnityEngine;

public class StartGameSceneMusicScript : MonoBehaviour
{
	public AudioSource audioSource;
	public AudioClip MelodyStartGameScene;


	void Start()
	{
		if (GameStatusScript.MusicOn == 1)
		{
			PlaySound();
		}
	}


	void Update()
	{
	}

	void PlaySound()
	{
		// Decir que se está sonando esa canción
		audioSource.clip = MelodyStartGameScene;
		audioSource.Play();
	}
}
