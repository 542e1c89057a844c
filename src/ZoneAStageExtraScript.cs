/*
 * Shows typed text when an object tagged Player enters the trigger and the static Unlock is 0,
 * setting ToEvent and OnText to 1. Text builds one character at a time from lines[index].
 * FixedUpdate then clears it 0.5 s after the final line is complete. ClearText returns ToEvent and
 * OnText to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ZoneAStageExtraScript : MonoBehaviour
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

        // Stays true until ClearText empties the text; Invoke is queued once at a time. Throws
        // on an empty lines array.
        if (index == lines.Length - 1 && zoneText.text == lines[index] && !IsInvoking("ClearText"))
        {
            Invoke("ClearText", 0.5f);
        }

    }

    private void OnTriggerEnter2D(Collider2D zoneCol)
    {

        // Unlock is static, so one value gates every instance of this class; nonzero skips the
        // text.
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

        // With a single-entry lines array, index 0 is already the last line, so clearing follows
        // as soon as this loop finishes.
        foreach (char letter in lines[index].ToCharArray())
        {

            zoneText.text += letter;

            yield return new WaitForSeconds(typingSpeed);

        }

    }

}
