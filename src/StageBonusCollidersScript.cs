/*
 * Pickup trigger that types a list of lines into a text box when the player touches it. Each touch
 * restarts the dialogue from the first line and sets Picked to 2. Once the last line has fully
 * typed, ClearText runs 1.5s later: it empties the text, releases PlayerScript.ToEvent and returns
 * Picked to 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StageBonusCollidersScript : MonoBehaviour
{   
    public BoxCollider2D ColaiderBox;
    /// <summary>
    /// 0 at start and after ClearText, 2 after the player touches the trigger; mirrored into
    /// Pickedfloat.
    /// </summary>
    public static float Picked;
    public float Pickedfloat;
    public Transform player;
    public float playerPos;
    public float OnRange = 5f;

    public GameObject imageText;
    
    public Text zoneText;

//Dialogos
    [TextArea (5,10)]
    public string[] lines;
    private int index;
    public static float OnText;
    public float OnTextfloat;
    public float typingSpeed = 0.05f;

    void Start()
    {   
        zoneText.text = string.Empty;
        Picked = 0f;
    }
    
    // Method for the Update 
    void FixedUpdate()
    {   
        playerPos = Vector2.Distance(transform.position, player.position);
        Pickedfloat = Picked;
        OnTextfloat = OnText;

        // Once the last line has fully typed, ClearText is queued 1.5s later; only one call
        // is queued at a time while the condition holds.
        if(index == lines.Length - 1)
        {
            if(zoneText.text == lines[index] && !IsInvoking("ClearText"))
            {
                Invoke("ClearText",1.5f);
            }
               
        }
        //Fin Dialogo principal
        if(Input.GetKeyDown ("x") && index == lines.Length - 1 && zoneText.text == lines[index])
        {
        }
    }

//Dialogos
    public void StartDialogue()
    {
        CancelInvoke("ClearText");
        StopAllCoroutines();
        zoneText.text = string.Empty;
        index = 0;
        StartCoroutine(WriteText());

        OnText = 1;
        PlayerScript.ToEvent = 1f;
    
    }
    public void NextText()
    {
        // Steps forward only while not on the last line, so the clear check in FixedUpdate waits
        // until this has reached it.
        if(index < lines.Length - 1)
        {
            index ++;
            zoneText.text = string.Empty;
            StartCoroutine(WriteText());
        }
    }
    public void ClearText()
    {
            zoneText.text = string.Empty;
            PlayerScript.ToEvent = 0f;
            OnText = 0;
            Picked = 0f;
    }
    IEnumerator WriteText()
    {
        // Appends one character every typingSpeed seconds; at 0.05 a 40-character line completes
        // in about 2s.
        foreach (char c in lines[index].ToCharArray())
        {
            zoneText.text += c;
            yield return new WaitForSeconds(typingSpeed);
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere (this.transform.position, OnRange); //ruango de puerta
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.CompareTag("Player"))
        {
            StartDialogue();
            Picked = 2f;
        }
    }
}
