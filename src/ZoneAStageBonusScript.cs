using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types out text once an object tagged Player enters the trigger, provided the static Unlock is 0,
/// and sets ToEvent and OnText to 1. StartDialogue restarts from lines[0]. When the last line is
/// fully written, FixedUpdate calls ClearText after 0.5 s to empty the text and set both back to 0.
/// </summary>
public class ZoneAStageBonusScript : MonoBehaviour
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

        // True on every physics step until the text is cleared; ClearText is queued once at a
        // time. Throws on an empty lines array.
        if (index == lines.Length - 1 && zoneText.text == lines[index] && !IsInvoking("ClearText"))
        {
            Invoke("ClearText", 0.5f);
        }

    }

    private void OnTriggerEnter2D(Collider2D zoneCol)
    {

        // Unlock is shared by all instances of this class; any nonzero value keeps the trigger
        // silent.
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

        // One character per typingSpeed seconds: a 10-character line at 0.05 s is complete after
        // about 0.5 s.
        foreach (char letter in lines[index].ToCharArray())
        {

            zoneText.text += letter;

            yield return new WaitForSeconds(typingSpeed);

        }

    }

}
