/*
 * Plays a short melody 1.5 s after Start and, at 9 s, the full song, but only when
 * GameStatusScript.UnlockGalleryV2 is 1. Both share one AudioSource, so the song replaces the
 * melody.
 */
using UnityEngine;

public class MelodySoundScript : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip MelodySound;
    public AudioClip MelodySong;
    public AudioClip IntroSound;

    // Start is called before the first frame update
    void Start()
    {
        Invoke("PlayMelodySound", 1.5f);
        Invoke("PlayMelodySong", 9f);
    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame, so playback stays stopped for as long as MusicOn is 0.
        if (GameStatusScript.MusicOn == 0)
        {
            StopMusic();

        }

    }
    void PlayMelodySound()
    {
        audioSource.clip = MelodySound;
        audioSource.Play();
    }

    void PlayIntroSound()
    {
        audioSource.clip = IntroSound;
        audioSource.Play();
    }


    void PlayMelodySong()
    {
        if (GameStatusScript.UnlockGalleryV2 == 1)
        {

            audioSource.clip = MelodySong;
            audioSource.Play();

        }


    }

    void StopMusic()
    {
        audioSource.Stop();
    }
}
