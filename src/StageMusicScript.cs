/*
 * Plays the assigned melody as soon as the scene starts, without checking the music setting.
 */
using UnityEngine;
public class StageMusicScript : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip MelodyStartGameScene;
    void Start()
    {
        PlaySound();
    }
    void Update()
    {

    }
    void PlaySound()
    {
        audioSource.clip = MelodyStartGameScene;
        audioSource.Play();
    }
}
