/*
 * Each physics step moves this object to the player's x and to the player's y minus 150, so it
 * copies the player's motion at a fixed offset below.
 */
using UnityEngine;

public class PlayerInMiniMapScript : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Rigidbody2D rb2D;
    public BoxCollider2D colaider;
    public Transform player;
    public Vector2 miniMapPos;
    public float speed = 3f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void FixedUpdate() 
    {
        gameObject.transform.position = new Vector2(player.position.x, player.position.y - 150);
    }
}
