/*
 * Plays the StageBCSound clip once through the assigned AudioSource when the object starts,
 * replacing the clip that source held.
 */
using UnityEngine;

public class StageBunnyCostumeAudioSoundScript : MonoBehaviour
{
	public AudioSource audioSource;
	public AudioClip StageBCSound;


	void Start()
	{
		PlaySoundStageBC();
	}


	void Update()
	{

	}
	void PlaySoundStageBC()
	{

		audioSource.clip = StageBCSound;
		audioSource.Play();
	}
}
