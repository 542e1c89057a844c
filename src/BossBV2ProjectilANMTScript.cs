/*
 * Plays the assigned clip once when spawned and destroys its object half a second later.
 */
using UnityEngine;

public class BossBV2ProjectilANMTScript : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip hgSound;
    
    void Start()
    {
        audioSource.clip = hgSound;
        audioSource.Play();
        
        Destroy(gameObject, 0.5f);
    }

    void Update()
    {
        
    }
}
