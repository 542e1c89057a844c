/*
 * Starts the stage music only if the music setting is 1, and stops it if the setting is 0. Other
 * values leave the AudioSource untouched.
 */
using UnityEngine;
public class StageBMusicScript : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip MelodyStartGameScene;
    void Start()
    {
        if (GameStatusScript.MusicOn == 1)
        {
            PlaySound();
        }
        if (GameStatusScript.MusicOn == 0)
        {
            StopSound();
        }
    }
    void Update()
    {

    }
    public void PlaySound()
    {
        audioSource.clip = MelodyStartGameScene;
        audioSource.Play();
    }
    public void StopSound()
    {
        // The clip is assigned before stopping, so the source still holds this melody when music
        // is off.
        audioSource.clip = MelodyStartGameScene;
        audioSource.Stop();
    }
}
