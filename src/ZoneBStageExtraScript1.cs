/*
 * Runs a typewriter dialogue that starts when a Player-tagged collider enters the trigger while
 * the static Unlock is 0, and sets PlayerScript.ToEvent and OnText to 1. WriteText types the
 * current line one character per typingSpeed seconds, and the x key either completes that line at
 * once or moves on to the next one. Half a second after the last line is complete, ClearText
 * empties the text and resets both flags.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ZoneBStageExtraScript1 : MonoBehaviour
{
    public BoxCollider2D Colaider;
    public static float Unlock =0f;
    public float Unlockfloat;
    public GameObject imageText;

    public Text zoneText;
    [TextArea(5, 10)]
    public string[] lines;
    public float typingSpeed = 0.05f;
    private int index;
    static float OnText = 0f;


    void Start()
    {
        zoneText.text = string.Empty;
    }

    private void FixedUpdate()
    {
        // A first press mid-line stops WriteText and shows the whole line; a second press finds
        // the text matching and calls NextText, which does nothing on the last line.
        if(Input.GetKeyDown("x") && OnText == 1f)
        {
            if(zoneText.text == lines[index])
            {
                NextText();
            }
            else
            {
                StopAllCoroutines();
                zoneText.text = lines[index];
            }
        }
        if(index == lines.Length - 1 && zoneText.text == lines[index] && !IsInvoking("ClearText"))
        {
            Invoke("ClearText", 0.5f);
        }
    }

    private void OnTriggerEnter2D(Collider2D zoneCol)
    {
        if (zoneCol.CompareTag("Player") && Unlock == 0f)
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
        if(index < lines.Length - 1)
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
        foreach (char c in lines[index].ToCharArray())
        {
            zoneText.text += c;
            yield return new WaitForSeconds(typingSpeed);
        }
    }
}
