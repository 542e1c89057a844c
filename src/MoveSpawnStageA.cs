/*
 * When the player enters this trigger while the static OnMove is 0, a coroutine carries the player
 * toward PointB and then gives control back. OnMove works as a small state value: 0 means idle, 1
 * means triggered, and 2 means moving, in which case Update steps the player each frame. The value
 * 3 is written into MoveSpawnStageBScript so that its trigger stays shut during the trip.
 * PlayerScript.ToEvent and CameraFollowController.changeObjetive are raised for the trip and
 * cleared at its end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveSpawnStageA : MonoBehaviour
{
    public Transform PointA;
    public Transform PointB;
    public Transform Player;
    public GameObject PlayerSprite;
    float speed = 1.5f;
    Vector2 Objetive;
    public BoxCollider2D Colaider;
    /// <summary>
    /// Static, so it is shared by every instance; OnMovefloat only mirrors it for the inspector.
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
            Objetive = new Vector2(PointB.position.x, PointB.position.y);
            // The player moves at 1.5 units per second while OnMove is 2, which lasts the 8.5 s
            // wait, so at most 12.75 units are covered before OnMove returns to 0.
            Player.position = Vector2.MoveTowards(Player.position, Objetive, speed * Time.deltaTime);
        }
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player") && OnMove == 0)
        {
            StartCoroutine(MoveToB());
            // The coroutine runs up to its first yield before this line, so stage B is already set
            // to 3 in the same frame.
            OnMove = 1;
        }
    }
    void MovePlayer()
    {
        StartCoroutine(MoveToB());
    }
    IEnumerator MoveToB()
    {
        PlayerScript.ToEvent = 1f;
        WallPoitACollider.SetActive(false);
        WallPoitBCollider.SetActive(false);
        // Stage B's trigger requires its own OnMove to be 0, so 3 blocks a reverse trip.
        MoveSpawnStageBScript.OnMove = 3;
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(0.1f);
        OnMove = 2f;
        CameraFollowController.changeObjetive = 1f;
        yield return new WaitForSeconds(8.5f);
        PlayerSprite.SetActive(true);
        PlayerScript.ToEvent = 0f;
        OnMove = 0f;
        CameraFollowController.changeObjetive = 0f;
        MoveSpawnStageBScript.OnMove = 0f;
        // The wall colliders come back 0.2 s after every flag is cleared.
        yield return new WaitForSeconds(.2f);
        WallPoitACollider.SetActive(true);
        WallPoitBCollider.SetActive(true);
    }
}
