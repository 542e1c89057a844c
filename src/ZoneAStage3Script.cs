using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Typed-dialogue zone with its own static Unlock gate: the player is frozen until the last line
/// finishes and is cleared.
/// </summary>
public class ZoneAStage3Script : MonoBehaviour
{

    public BoxCollider2D Colaider;

    /// <summary>
    /// Shared by all instances; the dialogue plays only while it is 0, and it is never changed in
    /// this class.
    /// </summary>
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

        // Repeats every physics step once the last line is fully shown, but only one ClearText
        // call is queued at a time. An empty lines array throws here.
        if (index == lines.Length - 1 && zoneText.text == lines[index] && !IsInvoking("ClearText"))
        {
            Invoke("ClearText", 0.5f);
        }
    }


    private void OnTriggerEnter2D(Collider2D zoneCol)
    {

        if (zoneCol.CompareTag("Player") && Unlock == 0)
        {

            PlayerScript.ToEvent = 1f;

            OnText = 1f;

            // Triggers again on every player entry while Unlock stays 0.
            StartDialogue();
        }
    }

    public void StartDialogue()
    {

        zoneText.text = string.Empty;

        index = 0;

        StartCoroutine(WriteText());

    }

    /// <summary>
    /// Advances only when called from outside and stops at the last line; the clear happens
    /// automatically.
    /// </summary>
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

        // Typing time is the length times typingSpeed, e.g. 30 characters at 0.05 s is 1.5 s.
        foreach (char letter in lines[index].ToCharArray())
        {

            zoneText.text += letter;

            yield return new WaitForSeconds(typingSpeed);

        }

    }

}
