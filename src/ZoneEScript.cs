/*
 * When an object tagged Player enters this trigger while the shared static Unlock is 0, a dialogue
 * is typed out and PlayerScript.ToEvent is set to 1 until it ends. WriteText adds one character
 * every typingSpeed seconds. Public NextText steps through the lines, and ClearText runs 0.5 s
 * after the last line is complete, emptying the text and setting ToEvent back to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ZoneEScript : MonoBehaviour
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
        // The check needs the last line fully typed, so it matches only after WriteText has
        // finished. With an empty lines array it never matches, because index 0 never equals -1.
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
        // On the last line this does nothing, so index never goes past lines.Length - 1.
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
