/*
 * Types a line of text into zoneText when an object tagged Player enters the trigger while the
 * static Unlock is 0, setting ToEvent and OnText to 1. Each character waits typingSpeed seconds.
 * Once the last line matches the text exactly, FixedUpdate calls ClearText 0.5 s later. ClearText
 * resets both values to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ZoneBScript : MonoBehaviour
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

    void Start()
    {
        zoneText.text = string.Empty;

    }

    private void FixedUpdate()
    {

        // Repeats every physics step once the last line is done, queuing one ClearText call at a
        // time. Throws if lines is empty.
        if (index == lines.Length - 1 && zoneText.text == lines[index] && !IsInvoking("ClearText"))
        {
            Invoke("ClearText", 0.5f);
        }
    }


    private void OnTriggerEnter2D(Collider2D zoneCol)
    {

        // The static Unlock is one value shared by every ZoneBScript; any nonzero value turns the
        // dialogue off.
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

        // A 30-character line at the default 0.05 s takes about 1.5 s, then about 0.5 s more
        // before the clear.
        foreach (char letter in lines[index].ToCharArray())
        {

            zoneText.text += letter;

            yield return new WaitForSeconds(typingSpeed);

        }

    }

}
