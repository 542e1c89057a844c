/*
 * Types text when an object tagged Player enters this trigger while the static Unlock is 0,
 * setting ToEvent and OnText to 1. Each line builds one character at a time. Once the last one is
 * fully shown, FixedUpdate calls ClearText after 0.5 s. ClearText empties the text and sets
 * ToEvent and OnText back to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ZoneBStageBonusScript : MonoBehaviour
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

        // True every physics step until the text is cleared; one ClearText call is queued at a
        // time. Throws on an empty lines array.
        if (index == lines.Length - 1 && zoneText.text == lines[index] && !IsInvoking("ClearText"))
        {
            Invoke("ClearText", 0.5f);
        }

    }

    private void OnTriggerEnter2D(Collider2D zoneCol)
    {

        // Unlock is one static value for every instance of this class; nonzero skips the dialogue.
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

        // One character per typingSpeed seconds; a 16-character line at 0.05 s completes after
        // about 0.8 s.
        foreach (char letter in lines[index].ToCharArray())
        {

            zoneText.text += letter;

            yield return new WaitForSeconds(typingSpeed);

        }

    }

}
