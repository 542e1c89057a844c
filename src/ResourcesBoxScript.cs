/*
 * Lets the player open a box by holding X within OnRange, which sets PlayerScript.boxArmor, plays
 * a sound and types a dialogue. FixedUpdate checks range and input, PickResources and
 * StartDialogue raise the shared flags and PlayerScript.ToEvent, WriteText types the current line,
 * and ClearText ends the dialogue and drops ToEvent back to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResourcesBoxScript : MonoBehaviour
{
    public BoxCollider2D ColaiderBox;
    public Animator animator;
    public float OnRange = 1f;
    /// <summary>
    /// Static and shared by every box: after any box opens it stays 1, so none opens again until a
    /// Start resets it to 0.
    /// </summary>
    public static float Picked;
    public float Pickedfloat;
    public Transform player;
    public float playerPos;
    public GameObject imageText;
    public Text zoneText;
    [TextArea(5, 10)]
    public string[] lines;
    public float typingSpeed = 0.05f;
    private int index;
    public static float OnText;
    public float OnTextfloat;
    public AudioSource audioSource;
    public AudioClip soundOpen;


    void Start()
    {
        zoneText.text = string.Empty;
        Picked = 0;
    }


    void FixedUpdate()
    {
        playerPos = Vector2.Distance(transform.position, player.position);
        // Mirrors the static flags into instance fields that show in the inspector.
        Pickedfloat = Picked;
        OnTextfloat = OnText;
        if (playerPos <= OnRange && Input.GetKey("x") && Picked == 0)
        {
            animator.SetBool("Picked", true);
            Picked = 2; 
            PickResources();
        }
        // While the last line is fully shown, each physics step queues another ClearText 1.5 s
        // later; the first to run empties the text and ends this condition.
        if (index == lines.Length - 1 && zoneText.text == lines[index])
        {
            Invoke("ClearText", 1.5f);
        }
        // Pressing X on the finished last line clears at once instead of waiting.
        if (Input.GetKeyDown("x") && index == lines.Length - 1 && zoneText.text == lines[index]) 
        {
            ClearText();

        }
    }
    public void PickResources()
    {
        // Asks the player for 10 armor (boxArmor 1).
        PlayerScript.boxArmor = 1;
        audioSource.clip = soundOpen;
        audioSource.Play();
        Picked = 1;
        StartDialogue();
    }

    public void StartDialogue()
    {
        zoneText.text = string.Empty;
        index = 0;
        StartCoroutine(WriteText());
        OnText = 1;
        PlayerScript.ToEvent = 1;

    }
    public void NextText()
    {


        // Stops at the last line, so index never passes lines.Length - 1.
        if (index < lines.Length - 1)
        {
            index++;
            zoneText.text = string.Empty;
            StartCoroutine(WriteText());

        }

    }
    public void ClearText()
    {
        zoneText.text = string.Empty;
        PlayerScript.ToEvent = 0;
        OnText = 0;

    }

    /// <summary>
    /// Each letter waits typingSpeed, so a 20-letter line takes 1 s at 0.05.
    /// </summary>
    IEnumerator WriteText()
    {
        foreach (char letter in lines[index].ToCharArray())
        {
            zoneText.text += letter;
            yield return new WaitForSeconds(typingSpeed);
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, OnRange);
    }

    void PassFloats ()
    {

    }
}
