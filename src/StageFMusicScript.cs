/*
 * Plays the stage melody on start when the music setting is 1 and stops it when it is 0. Here
 * PlaySound can be called only from this class.
 */
using UnityEngine;
public class StageFMusicScript : MonoBehaviour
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
    void PlaySound()
    {
        audioSource.clip = MelodyStartGameScene;
        audioSource.Play();
    }
    public void StopSound()
    {
        // The clip is set before stopping, so this melody stays assigned to the source while music
        // is off.
        audioSource.clip = MelodyStartGameScene;
        audioSource.Stop();
    }
}
