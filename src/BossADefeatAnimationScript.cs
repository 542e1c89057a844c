/*
 * Glides its object toward a point 100 units to its left at speed units per second, then destroys
 * it after nine seconds.
 */
using UnityEngine;

public class BossADefeatAnimationScript : MonoBehaviour
{
    private Vector2 Objetive;
    public float speed = 6f;
    void Start()
    {
        Objetive = new Vector2(transform.position.x - 100, transform.position.y);

        Destroy(gameObject, 9f);  
    }

    void FixedUpdate()
    {
        transform.position = Vector2.MoveTowards(transform.position, Objetive, speed * Time.deltaTime);
    }
}
