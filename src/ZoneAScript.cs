/*
 * Types out text when an object tagged Player enters the trigger while the static Unlock is 0.
 * StartDialogue types lines[0] one character at a time. FixedUpdate then waits for the last line
 * to be fully shown and calls ClearText after 0.5 s. ClearText empties the text and resets
 * PlayerScript.ToEvent and OnText to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ZoneAScript : MonoBehaviour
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

        // This stays true for every physics step until ClearText empties the text; only one
        // ClearText call is queued at a time. With an empty lines array, lines[index] throws.
        if (index == lines.Length - 1 && zoneText.text == lines[index] && !IsInvoking("ClearText"))
        {
            Invoke("ClearText", 0.5f);
        }

    }

    private void OnTriggerEnter2D(Collider2D zoneCol)
    {

        // Unlock is static, so one value gates every ZoneAScript instance; any nonzero value skips
        // the dialogue.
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

        // Appends one character per typingSpeed seconds; a 20-character line at 0.05 takes about 1
        // s before FixedUpdate sees it complete.
        foreach (char letter in lines[index].ToCharArray())
        {

            zoneText.text += letter;

            yield return new WaitForSeconds(typingSpeed);

        }

    }

}
