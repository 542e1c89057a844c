using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SavePointSpriteVersion2Script: MonoBehaviour
{

    //Initializing all of the variables that will be needed for other objects to work. The collider is needed for UI text, the animator and audio.
    public BoxCollider2D Colaider;


    public Animator animator;


    public AudioSource audioSource;
    public AudioClip soundOpen;



    /// <summary>
    /// Static, so every save point of this class shares one picked state. Only the value 0 lets a
    /// key press start the dialogue.
    /// </summary>
    public static float Picked;
    public float Pickedfloat;

    private Transform player;
    public float playerPos;
    

    public GameObject imageText;
    public Text zoneText;
    public float OnRange = 2f;
    public float typingSpeed = 0.05f;
	
    [TextArea(5, 10)]
    public string[] lines;
    private int index;

    public static float OnText;
    public float OnTextfloat;

    //start function for UI text and the player position object.
    private void Start()
    {
        zoneText.text = string.Empty;

        player = GameObject.FindGameObjectWithTag("Player").transform;

    }



    //the fixed update mirrors the global values, checks the player position range and the key press.
    //When the last line has been fully written, the text will disappear.
    private void FixedUpdate()
    {
		
        // The statics are copied into instance fields so their values show in the inspector.
        Pickedfloat = Picked;
        OnTextfloat= OnText;


        
        playerPos = Vector2.Distance((Vector2)player.transform.position, (Vector2)transform.position);

        // GetKey reports a held key, and it is polled every physics step. Unlike the gates, the
        // range test here is inclusive.
        if (playerPos <= OnRange && Picked == 0 && Input.GetKey("x"))
        {


            CheckSavePoint();
            // CheckSavePoint sets Picked to 1 first, so the value left after this call is 2.
            Picked = 2f;



        }


        // This holds on every physics step once the last line is fully typed, but only one
        // ClearText call is queued at a time. With a single line, index 0 is already the last
        // line.
        if (index == lines.Length - 1)
        {
            if (zoneText.text == lines[index] && !IsInvoking("ClearText"))
            {
                Invoke("ClearText", 1.5f);
            }
        }


    }


    private void PickedCooldown()
    {

        
    }





    private void OnTriggerEnter2D(Collider2D col)
    {

		// basic function to test it.
        if (col.CompareTag("Player"))
        {
            if (Picked == 0)
            {
                if (Input.GetKey("x"))
                {



                }



            }
        }
    }

    //started Startdialogue function, just for opening the text and the  check to open it.
    void CheckSavePoint()
    {
        
        StartDialogue();
        Picked = 1f;

    }


    //sound function 
    void PickSound()
    {
        

        audioSource.clip = soundOpen;
        audioSource.Play();



    }

    //startdialogue will startup the text, set everything to its press setting. So it prepares everything, to be able to start with the lines and all the writetext function that writes it real time through all the letters of , and then the next thing.
    public void StartDialogue()
    {


        zoneText.text = string.Empty;

        index = 0;
        StartCoroutine(WriteText());
		// the Ontext is to activate the stuff that has to start, so the player has to press X or E or any other key, to read the next lines.
        OnText = 1f;

        // The player event flag stays at 1 while text is shown, and ClearText returns it to 0.
        PlayerScript.ToEvent = 1f;



    }



    //next text function to be able to read the next lines, if there is more than 1 lines. Still a start function, usefull if a new one needs to be done.
    public void NextText()
    {
        // Stops at the last line. For an empty array, Length - 1 is -1, so nothing advances.
        if (index < lines.Length - 1)
        {
            index++;
            zoneText.text = string.Empty;
            StartCoroutine(WriteText());
        }


        

    }


    //end of dialogue, function, clears it all out.
    public void ClearText()
    {


        zoneText.text = string.Empty;
        PlayerScript.ToEvent = 0f;
        OnText = 0f;
        Picked = 0f;



    }



    //Writetext function for writing the text and how fast it display's every single letter of the sentence.
    IEnumerator WriteText()
    {
        // Each letter waits typingSpeed seconds, so a 20-letter line at 0.05 takes about one
        // second.
        foreach (char letter in lines[index].ToCharArray())
        {
            zoneText.text += letter;
            yield return new WaitForSeconds(typingSpeed);

        }



    }

	
	// Draws in scene view a green circle around the object where the range is. If the player stands within this green range, it can read the text from the Savepoint.
	void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, OnRange);
    }
}
