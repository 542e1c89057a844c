/*
 * Plays the splash clip once when spawned and removes its GameObject 0.3 seconds later.
 */
using UnityEngine;

public class GrenadeSplashScript : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip splashSound;


    void Start()
    {
        Destroy(this.gameObject, 0.3f);
        PlaySound();
    }

    void Update()
    {

    }
    public void PlaySound()
    {
        audioSource.clip = splashSound;
        audioSource.Play();
    }
}
