/*
 * Types out a dialogue when an object tagged Player enters this trigger while the shared static
 * Unlock is 0, and sets PlayerScript.ToEvent to 1 until it ends. WriteText adds one character
 * every typingSpeed seconds. Public NextText moves to the next line, and 0.5 s after the last line
 * is complete, ClearText empties the text and sets ToEvent back to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ZoneDStageExtraScript : MonoBehaviour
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
        // The IsInvoking test stops a second ClearText from being scheduled on every physics step
        // during the 0.5 s wait.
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
        // At the default 0.05 s per character, a 20-character line takes about one second to
        // appear.
        foreach (char x in lines[index].ToCharArray())
        {
            zoneText.text += x;
            yield return new WaitForSeconds(typingSpeed);
        }
    }
}
