/*
 * Keeps the shield on the player and removes it when its 120-second timer runs out. The coroutine
 * started in Start raises a shared static flag, and FixedUpdate then clears the shield flag on all
 * three player scripts before destroying the object.
 */
using System.Collections;
using UnityEngine;

public class Shield3Script : MonoBehaviour
{
    /// <summary>
    /// Static, so every shield instance shares it: it is 0 while the timer runs and 1 once it has
    /// expired.
    /// </summary>
    public static float DeactiveShield;
    public float DeactiveShieldfloat;
    private float speed = 26;

    private Transform player;
    private Vector2 Objetive;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(ShieldCooldown());
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }
    private void FixedUpdate()
    {
        Objetive = new Vector2(player.position.x, player.position.y);
        // Moves at most speed times the step length toward the player each step, so the shield
        // trails a fast-moving player instead of snapping onto it.
        transform.position = Vector2.MoveTowards(transform.position, Objetive, speed * Time.deltaTime);
        DeactiveShieldfloat = DeactiveShield;
        if (DeactiveShield == 1)
        {
            PlayerAScript.ShieldActive = 0;
            PlayerBScript.ShieldActive = 0;
            PlayerCScript.ShieldActive = 0;
            Destroy(gameObject, 0.1f);
        }
    }
    private IEnumerator ShieldCooldown()
    {
        DeactiveShield = 0;
        yield return new WaitForSeconds(120);
        DeactiveShield = 1;
    }
}
