using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoomCStageExtraScript : MonoBehaviour
{
    public Animator animator;
   
 

    private Transform player;

    public float rangeZone =2.3f;
    private float playerPos;
   
    // Initialize variables for the Audio Source and the 2 audios it will play.
    public AudioSource audioSource;
    public AudioClip gateClosed;
    public AudioClip gateOpened;
   
    public static float openSound;
    public static float closeSound;
    //Start function
    void Start()
    {
        //Get the person with the player tag
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }
    //Fixed update function, for checking player position on the x and y axis to the gates.
    private void FixedUpdate()
    {
        // Casting to Vector2 drops z, so only x and y count. A player at (1,1) and a gate at (0,0)
        // are about 1.41 apart, which is inside the default 2.3.
        playerPos = Vector2.Distance((Vector2)player.transform.position, (Vector2)transform.position);

        //If the player is close it will play the gate close sound.
        if (playerPos < rangeZone && closeSound == 0)
        {
            audioSource.clip = gateClosed;
            audioSource.Play();
            // closeSound is static, so all gates of this class share one cooldown. While it is 1,
            // no gate of this class plays.
            closeSound = 1f;
            StartCoroutine(SoundCooldown());
        }
    }
    //Just for the circle visual in scene view to see where the range is.
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeZone);
    }
    //Cooldown before the gate close sound can play again.
    private IEnumerator SoundCooldown()
    {
        // After one second the flag resets, so a player who stays in range hears the sound again
        // every second.
        yield return new WaitForSeconds(1);
        closeSound = 0;
    }
}
