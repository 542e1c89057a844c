/*
 * Types out a dialogue when an object tagged Player enters this trigger while the shared static
 * Unlock is 0, and sets PlayerScript.ToEvent to 1. One character appears per typingSpeed seconds,
 * and public NextText advances the line. ClearText runs 0.5 s after the last line is complete and
 * resets both the text and ToEvent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class toStage2Script : MonoBehaviour
{
    public BoxCollider2D Colaider;

    public static float Unlock = 0f;
    public float Unlockfloat = 0f;

    public GameObject imageText;

    public Text zoneText;
    [TextArea(5, 10)]
    public string[] lines;
    public float typingSpeed = 0.05f;

    private int index;

    private static float OnText = 0;

    /// <summary>
    /// Nothing here clears zoneText, so it keeps its initial text until the first StartDialogue.
    /// </summary>
    void Start()
    {
    }

    void FixedUpdate()
    {
        // IsInvoking keeps one pending ClearText instead of one per physics step.
        if (index == lines.Length - 1 && zoneText.text == lines[index] && !IsInvoking("ClearText"))
        {
            Invoke("ClearText", 0.5f);
        }
    }

    void OnTriggerEnter2D(Collider2D zoneCol)
    {

        if (zoneCol.CompareTag("Player") && Unlock == 0f)
        {
            PlayerScript.ToEvent = 1f;
            OnText = 1;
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
        OnText = 0;
    }

    IEnumerator WriteText()
    {
        foreach (char x in lines[index].ToCharArray())
        {
            zoneText.text += x;
            yield return new WaitForSeconds(typingSpeed);
        }
    }
}
