/*
 * Plays the assigned wave clip once on start and destroys its object one second later.
 */
using UnityEngine;

public class BossAAttackAScript : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip waveSound;
    void Start()
    {
        audioSource.clip = waveSound;
        audioSource.Play();
        Destroy(gameObject, 1);
    }

    void Update()
    {
        
    }
}
