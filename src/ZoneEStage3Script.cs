/*
 * Shows a dialogue typed one character per typingSpeed seconds when an object tagged Player enters
 * while the shared static Unlock is 0. PlayerScript.ToEvent is set to 1 at the start. Public
 * NextText advances through the lines, and 0.5 s after the last line is complete, ClearText resets
 * both the text and ToEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ZoneEStage3Script : MonoBehaviour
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
    // Start is called before the first frame update
    void Start()
    {
        zoneText.text = string.Empty;
    }

    void FixedUpdate()
    {
        // All three conditions must hold. The last line must be fully typed out, and no ClearText
        // may already be pending, or one would be queued on every physics step.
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
        // Each trigger entry restarts at the first line, whatever line was shown before.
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
