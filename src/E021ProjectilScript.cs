/*
 * Enemy shot aimed at where the player stood at Start: it moves straight toward that fixed point
 * at speed units per second and rests there, and is destroyed after 2.5 s or on touching a Player-
 * or Fence-tagged collider.
 */
using UnityEngine;

public class E021ProjectilScript : MonoBehaviour
{
    // Enemy bullet variables
    public float speed = 3.5f;
    private Transform player;
    private Vector2 Objetive;

    private void Start()
    {
        this.player = GameObject.FindGameObjectWithTag("Player").transform;
        this.Objetive = new Vector2(this.player.position.x, this.player.position.y);
        Object.Destroy(base.gameObject, 2.5f);
    }

    private void FixedUpdate()
    {
        base.transform.position = Vector2.MoveTowards(base.transform.position, this.Objetive, this.speed * Time.deltaTime);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            Object.Destroy(base.gameObject);
        }
        if (col.CompareTag("Fence"))
        {
            Object.Destroy(base.gameObject);
        }
    }
}
