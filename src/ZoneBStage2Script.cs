using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Typed-dialogue zone with its own static Unlock gate: the player stays frozen until the last line
/// has been shown and cleared.
/// </summary>
public class ZoneBStage2Script : MonoBehaviour
{

    public BoxCollider2D Colaider;

    /// <summary>
    /// Static, so it applies to every instance; the dialogue plays only while it is 0, and this
    /// class never changes it.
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

        // Polled every physics step; after the last line completes, ClearText is queued once at a
        // time until the text is empty. Throws on an empty lines array.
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

            StartDialogue();
        }
    }

    public void StartDialogue()
    {

        zoneText.text = string.Empty;

        // Re-entry restarts at line 0 while an older WriteText may still be appending.
        index = 0;

        StartCoroutine(WriteText());

    }

    /// <summary>
    /// Advances only when called from outside and stops at the final line; no clear happens here.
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
