/*
 * Moves an enemy shot horizontally toward the player's x at spawn while keeping its own y, and
 * plays its sound on start. The shot is destroyed after 1 s or when it touches a Player or Fence
 * collider.
 */
using UnityEngine;

public class E014CProjectilScript : MonoBehaviour
{
	public float speed = 6f;
	private Transform player;

	private Vector2 Objetive;

	public AudioSource audioSource;
	public AudioClip ProjectilSound;

	void Start()
	{
		player = GameObject.FindGameObjectWithTag("Player").transform;
		// The target is fixed once here, so later player movement does not steer the shot.
		Objetive = new Vector2(player.position.x, transform.position.y);

		audioSource.clip = ProjectilSound;
		audioSource.Play();

		Destroy(gameObject, 1);
	}

	void FixedUpdate()
	{
		transform.position = Vector2.MoveTowards(transform.position, Objetive, speed * Time.deltaTime);
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag("Player"))
		{
			Destroy(gameObject);
		}

		if (col.CompareTag("Fence"))
		{
			Destroy(gameObject);
		}

	}
}
