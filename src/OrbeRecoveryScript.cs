/*
 * On contact with the player, RecoverySound plays through the assigned AudioSource and this object
 * is destroyed 0.1 seconds later.
 */
using UnityEngine;

public class OrbeRecoveryScript : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip RecoverySound;
    void Start()
    {
        
    }


    void Update()
    {

    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
			Destroy(gameObject, 0.1f);
			audioSource.clip = RecoverySound;
			audioSource.Play();
        }
    }
}
