/*
 * Aims at where the player stands when spawned, moves straight toward that fixed point every
 * physics step, and removes itself after one second or on touching the player or a fence.
 */
using UnityEngine;

public class E012ProjectilScript : MonoBehaviour {
    public float speed = 5f;
    Transform player;
    Vector2 Objetive;

    void Start() {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // Captured once, so the shot does not track later movement; MoveTowards never overshoots,
        // so it rests at this point until its lifetime ends.
        Objetive = new Vector2(player.position.x, player.position.y);

        Destroy(this.gameObject, 1f);
    }

    void FixedUpdate() {
        transform.position = Vector2.MoveTowards(transform.position, Objetive, speed * Time.deltaTime);
    }

    void OnTriggerEnter2D(Collider2D col) {
        if(col.CompareTag("Player")) {
            Destroy(this.gameObject);
        }
        if(col.CompareTag("Fence")) {
            Destroy(this.gameObject);
        }
    }

}
