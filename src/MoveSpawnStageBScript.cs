/*
 * When the player enters this trigger while the static OnMove is 0, a coroutine carries the player
 * toward PointA and then returns control. OnMove goes from 0 (idle) to 1 (triggered) to 2, and
 * while it is 2 Update moves the player each frame. The coroutine writes 3 into
 * MoveSpawnStageA.OnMove so the opposite trigger ignores the player. It also raises
 * PlayerScript.ToEvent and CameraFollowController.changeObjetive, resetting everything after nine
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveSpawnStageBScript : MonoBehaviour
{
    public Transform PointA;
    public Transform PointB;
    public Transform Player;
    public GameObject PlayerSprite;
    float speed = 1.5f;
    Vector2 Objetive;
    public BoxCollider2D Colaider;
    /// <summary>
    /// Static and shared with every instance; MoveSpawnStageA writes 3 and 0 into it.
    /// </summary>
    public static float OnMove;
    public float OnMovefloat;
    SpriteRenderer PlayerSpriteRenderer;
    public GameObject WallPoitBCollider;
    public GameObject WallPoitACollider;
    void Start()
    {
        OnMove = 0;
        Player = GameObject.FindGameObjectWithTag("Player").transform;
    }
    void Update()
    {
        OnMovefloat = OnMove;

        if (OnMove == 2)
        {
            // The 2 units per second over the 9 s wait give a reach of 18 units before OnMove
            // drops to 0.
            speed = 2f;
            Objetive = new Vector2(PointA.position.x, PointA.position.y);
            Player.position = Vector2.MoveTowards(Player.position, Objetive, speed * Time.deltaTime);
        }
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player") && OnMove == 0)
        {
            StartCoroutine(MoveToA());
            // The coroutine has already run up to its first yield, so stage A is set to 3 in this
            // same frame.
            OnMove = 1;
        }
    }
    void MovePlayer()
    {
        StartCoroutine(MoveToA());
    }
    IEnumerator MoveToA()
    {
        PlayerScript.ToEvent = 1f;
        WallPoitACollider.SetActive(false);
        WallPoitBCollider.SetActive(false);
        // Stage A's trigger needs its own OnMove to be 0, so 3 keeps it closed.
        MoveSpawnStageA.OnMove = 3;
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(0.1f);
        OnMove = 2f;
        CameraFollowController.changeObjetive = 1f;
        yield return new WaitForSeconds(9f);
        PlayerSprite.SetActive(true);
        PlayerScript.ToEvent = 0f;
        OnMove = 0f;
        CameraFollowController.changeObjetive = 0f;
        MoveSpawnStageA.OnMove = 0f;
        // The walls are re-enabled 0.2 s after the flags reset.
        yield return new WaitForSeconds(.2f);
        WallPoitACollider.SetActive(true);
        WallPoitBCollider.SetActive(true);
    }
}
