/*
 * Plays soundOrbe when a Player-tagged collider enters its trigger, then removes the orb 0.1
 * seconds later.
 */
using UnityEngine;

public class DestroyOrbe : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip soundOrbe;
    void Start()
    {
        
    }

    void Update()
    {
        
    }
    public void Collected()
    {
        audioSource.clip=soundOrbe;
        audioSource.Play();
    }
    void OnTriggerEnter2D(Collider2D OrbeCol) 
    {
        if(OrbeCol.CompareTag("Player"))
        {
            Collected();
            Destroy(gameObject , 0.1f);
        }
    }
}
