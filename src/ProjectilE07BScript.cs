/*
 * Plays a sound and moves a projectile leftward with a slight upward drift each physics step,
 * removing it after half a second.
 */
using UnityEngine;

public class ProjectilE07BScript : MonoBehaviour
{
    float speed = 1;
    Vector2 Objetive;
    public AudioSource audioSource;
    public AudioClip projectilSound;

    void Start()
    {
        Destroy(gameObject, .5f);
        audioSource.clip = projectilSound;
        audioSource.Play();
    }


    void FixedUpdate()
    {
        // The target is 3 units left and 2·speed·dt up, but MoveTowards steps only speed·dt, e.g.
        // 0.02 with speed 1 and a 0.02 s step.
        Objetive = new Vector2(transform.position.x - 3, transform.position.y + 2 * speed * Time.deltaTime);

        transform.position = Vector2.MoveTowards(transform.position, Objetive, speed * Time.deltaTime);
    }
}
