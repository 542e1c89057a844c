/*
 * Types out text when an object tagged Player enters the trigger while the static Unlock is 0, and
 * sets PlayerScript.ToEvent and OnText to 1. After the last line is fully typed, FixedUpdate calls
 * ClearText 0.5 s later, which resets both to 0. Unlike its sibling scripts, Start leaves zoneText
 * as authored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ZoneAStage2Script : MonoBehaviour
{

    public BoxCollider2D Colaider;

    public static float Unlock;

    public float Unlockfloat;

    public GameObject imageText;

    public Text zoneText;

    [TextArea(5, 10)]
    public string[] lines;

    public float typingSpeed = 0.05f;

    private int index;

    static float OnText;

    // Start is called before the first frame update
    void Start()
    {

    }

    private void FixedUpdate()
    {

        // Polled every physics step; once the last line is fully typed, one Invoke call is
        // queued until ClearText runs. Throws if lines is empty.
        if (index == lines.Length - 1 && zoneText.text == lines[index] && !IsInvoking("ClearText"))
        {
            Invoke("ClearText", 0.5f);
        }
    }


    private void OnTriggerEnter2D(Collider2D zoneCol)
    {

        // The static Unlock shares one value across all ZoneAStage2Script instances; nonzero
        // disables the dialogue.
        if (zoneCol.CompareTag("Player") && Unlock == 0)
        {

            PlayerScript.ToEvent = 1f;

            OnText = 1f;

            StartDialogue();
        }
    }

    public void StartDialogue()
    {

        zoneText.text = string.Empty;

        index = 0;

        StartCoroutine(WriteText());

    }

    public void NextText()
    {
        // Moves on only while lines remain; at the last line nothing happens and FixedUpdate's
        // clear takes over.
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

        PlayerScript.ToEvent = 0f;

        OnText = 0f;
    }

    IEnumerator WriteText()
    {

        foreach (char letter in lines[index].ToCharArray())
        {

            zoneText.text += letter;

            yield return new WaitForSeconds(typingSpeed);

        }

    }

}
