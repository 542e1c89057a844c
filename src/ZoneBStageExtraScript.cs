/*
 * Shows a typewriter dialogue when a Player-tagged collider enters the trigger while the static
 * Unlock is 0. It sets PlayerScript.ToEvent and OnText to 1, and WriteText then adds one character
 * of the current line every typingSpeed seconds. Once the last line is fully shown, FixedUpdate
 * queues ClearText, which empties the text and sets both flags back to 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ZoneBStageExtraScript : MonoBehaviour
{
    public BoxCollider2D Colaider;
    /// <summary>
    /// Static, so every instance of this class shares one Unlock value, and no code in this class
    /// writes it.
    /// </summary>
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
            // Runs every step while the last line stays full; only one ClearText call is queued at
            // a time.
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
