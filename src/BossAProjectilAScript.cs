/*
 * Flies toward the spot where the Player stood at spawn and plays its clip once. It is destroyed
 * on touching the Player or a Fence, or after 1.5 seconds.
 */
using UnityEngine;

public class BossAProjectilAScript : MonoBehaviour
{
    public float speed = 5f;
    private Transform player;
    private Vector2 Objetive;
    public AudioSource audioSource;
    public AudioClip projectilSound;


	void Start(){
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // The target is a Vector2 copy taken once, so the shot keeps heading for that point and
        // does not follow the player after launch.
        Objetive = new Vector2(player.position.x, player.position.y);

        Destroy(gameObject, 1.5f);

        audioSource.clip = projectilSound;
        audioSource.Play();
    }

	void FixedUpdate(){
        transform.position = Vector2.MoveTowards(transform.position, Objetive, speed * Time.deltaTime);
    }

	private void OnTriggerEnter2D(Collider2D col){
        if(col.CompareTag("Player")){   
            Destroy(gameObject);   
        }
        if (col.CompareTag("Fence")){
            Destroy(gameObject);
        }
    }
}
