/*
 * Types text into zoneText when an object tagged Player enters the trigger while the static Unlock
 * is 0, and sets PlayerScript.ToEvent and OnText to 1. FixedUpdate watches for the final line to
 * be fully shown, then calls ClearText after 0.5 s. ClearText empties the text and sets both back
 * to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ZoneBStage3Script : MonoBehaviour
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
        zoneText.text = string.Empty;

    }

    private void FixedUpdate()
    {

        // Queues ClearText, one call at a time, until the text is cleared. Throws when lines is
        // empty.
        if (index == lines.Length - 1 && zoneText.text == lines[index] && !IsInvoking("ClearText"))
        {
            Invoke("ClearText", 0.5f);
        }
    }


    private void OnTriggerEnter2D(Collider2D zoneCol)
    {

        // Unlock is static and shared across all ZoneBStage3Script instances; nonzero means the
        // trigger does nothing.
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
        // Advances only before the last line; called at the last line it does nothing.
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
