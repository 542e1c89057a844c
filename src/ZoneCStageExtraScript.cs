/*
 * Starts a typewriter dialogue when a Player-tagged collider enters the trigger while the static
 * Unlock is 0, setting PlayerScript.ToEvent and OnText to 1. WriteText types lines[index] one
 * character per typingSpeed seconds. Half a second after the final line is complete, ClearText
 * clears the text and returns both flags to 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ZoneCStageExtraScript : MonoBehaviour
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

    /// <summary>
    /// Moves to the next line only while one remains, and clears the text first so the new line is
    /// not appended to the old one.
    /// </summary>
    public void NextText()
    {
        if(index < lines.Length - 1)
        {
            index++;
            zoneText.text = string.Empty;
            StartCoroutine(WriteText());
        }
    }

    /// <summary>
    /// Puts PlayerScript.ToEvent back to 0, the value it had before the entry set it to 1.
    /// </summary>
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
