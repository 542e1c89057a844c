/*
 * Drifts this object left, tilted slightly upward, for half a second and then destroys it.
 */
using UnityEngine;

public class Projectil07BScript : MonoBehaviour
{
    private Vector2 Objetive;
    private float speed = 1f;
    // Start is called before the first frame update
    void Start()
    {
        Destroy(gameObject, 0.5f);
    }

    void FixedUpdate()
    {
        // The target is rebuilt from the current position every step. With speed 1 and a 0.02 step
        // it lies 3 left and 0.04 up, so the motion is almost horizontal.
        Objetive = new Vector2(gameObject.transform.position.x - 3, (gameObject.transform.position.y) + (2 * speed * Time.deltaTime));
        gameObject.transform.position = Vector2.MoveTowards(gameObject.transform.position, Objetive, speed * Time.deltaTime);
    }
}
