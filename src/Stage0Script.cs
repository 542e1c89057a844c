/*
 * Runs the opening tutorial stage. It marks the stage as 1, shows the stage name for three
 * seconds, types an intro line, and then drives a numbered Dialogue state machine from
 * FixedUpdate. Dialogue set A starts when the player enters this object's trigger. Sets B, C, D
 * and E each wait for a static flag (E07InStage, E02AInStage, E02BInStage, E02EInStage) to reach
 * 1, a value this class never assigns. Each line is typed one character at a time by a coroutine,
 * and the state machine advances only once the displayed text equals the whole current line. Set E
 * walks two arrow markers across PointA to PointI and ends by showing ClearPanel and setting
 * PlayerScript.ClearLevel to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class Stage0Script : MonoBehaviour
{   
    /// <summary>
    /// Stage number for other scripts. Start sets it to 1, and OnStagefloat mirrors it each physics
    /// tick.
    /// </summary>
    public static float OnStage;
    public float OnStagefloat;
    /// <summary>
    /// Set to 0 in Start and to 1 on every tick while PlayerScript.OnHG is 1.
    /// </summary>
    public static float EventStage;
    public float EventStagefloat;
    public static float E07tutorialfloat;
    public float E07tutorial;
    public static float E02tutorialfloat;
    public float E02tutorial;

    public GameObject StageName;

    public BoxCollider2D ColaiderBox;
    public GameObject imageText;
    
    /// <summary>
    /// Receives the intro line and dialogue sets A to D; set E writes to zoneTextTutorial instead.
    /// </summary>
    public Text zoneText;

//Dialogos
    [TextArea (5,10)]
    public string[] lines;
    /// <summary>
    /// Dialogue sets A to E. Each has its own index field and its own Start, Next, Clear and Write
    /// methods.
    /// </summary>
    public string[] TextA;
    public string[] TextB;
    public string[] TextC;
    public string[] TextD;
    public string[] TextE;
    /// <summary>
    /// Current line of lines; indexA to indexE do the same for their sets, and each is reset to 0
    /// by the matching StartDialogue method.
    /// </summary>
    private int index;
    private int indexA;
    private int indexB;
    private int indexC;
    private int indexD;
    private int indexE;
    /// <summary>
    /// 1 while a dialogue is showing and 0 after any Clear method. States 1, 2, 4, 5, 7, 8, 10, 11
    /// and 13 to 22 advance only while it is 1.
    /// </summary>
    public static float OnText;
    public float OnTextfloat;
    /// <summary>
    /// Seconds between typed characters; at 0.05 a 20-character line takes about 1 second to
    /// finish.
    /// </summary>
    public float typingSpeed = 0.05f;
    public Transform player;
    /// <summary>
    /// Radius compared with playerPos and drawn by OnDrawGizmos.
    /// </summary>
    public float OnRange = 1f;
    public float playerPos;

    //Audio
    public AudioSource audioSource;
    public AudioClip soundOpen;
    
    //SecuenceText
    public static float Dialogue;
    public float Dialoguefloat;
    //E07 tutorial
    public static float E07InStage;
    public static float E02AInStage;
    public static float E02BInStage;
    public static float E02CInStage;
    public static float E02DInStage;
    public static float E02EInStage;
    public float E07InStagefloat;
    public float E02AInStagefloat;
    public float E02BInStagefloat;
    public float E02CInStagefloat;
    public float E02DInStagefloat;
    public float E02EInStagefloat;

    //Colliders
    public GameObject ColliderA;
    public GameObject ColliderB;
    public GameObject ColliderC;
    public GameObject ColliderD;
    public GameObject ColliderE;
    /// <summary>
    /// Arrow markers moved between the Point transforms during set E; both return to Point0 between
    /// uses.
    /// </summary>
    public GameObject ArrowSignal;
    public GameObject ArrowSignalSave;

    public Transform Point0;
    public Transform PointA;
    public Transform PointB;
    public Transform PointC;
    public Transform PointD;
    public Transform PointE;
    public Transform PointF;
    public Transform PointG;
    public Transform PointH;
    public Transform PointI;

    /// <summary>
    /// Panels switched by set E; ClearPanel is only switched on, at state 22.
    /// </summary>
    public GameObject ClearPanelTutorial;
    public GameObject UpgradesPanelTutorial;
    public GameObject ClearPanel;
    public GameObject imageTextTutorial;
    public Text zoneTextTutorial;

    // Method that runs at the start of the game
    void Start()
    {   
        //Arrowposition

        ArrowSignal.transform.position = Point0.transform.position;
        ArrowSignalSave.transform.position = Point0.transform.position;
        imageTextTutorial.SetActive(false);
        ClearPanelTutorial.SetActive(false);
        UpgradesPanelTutorial.SetActive(false);
        //Tutoriales
        E02DInStage = 0;
        //tutorial collider
        ColliderA.SetActive(true);
        ColliderB.SetActive(true);
        ColliderC.SetActive(true);
        ColliderD.SetActive(true);
        ColliderE.SetActive(true);
        zoneText.text = string.Empty;
        zoneTextTutorial.text = string.Empty;
        StageName.SetActive(true);
        EventStage = 0f;
        EventStagefloat = EventStage;

        OnStage = 1f;
        OnStagefloat = OnStage;
        GameStatusScript.playerStage = OnStagefloat;
        // OnNewGame and StartGameTransition run 0.1s later; the stage title hides after 3s.
        Invoke("OnNewGame", 0.1f);
        Invoke("StageNameCooldown", 3f);

        TransitionScript.StartStages = 0f;
        Invoke("StartGameTransition", 0.1f);

        // StartDialogue types lines[0] and queues ClearText 3s later, which sets ToEvent and
        // OnText back to 0.
        PlayerScript.ToEvent = 1f;
        StartDialogue();

        // Zeroing here, after StartDialogue, does not change the intro text. The coroutine's
        // foreach already took lines[0]'s characters when it started, and Dialogue 0 lets
        // OnTriggerEnter2D start set A.
        index = 0;
        indexA = 0;
        indexB = 0;
        indexC = 0;
        indexD = 0;
        indexE = 0;
        Dialogue = 0;

    }
    
    // Method for the Update 
    void FixedUpdate()
    {   
        // Copies the static state into the public instance fields every physics tick.
        E07InStagefloat = E07InStage;
        E02AInStagefloat = E02AInStage;
        E02BInStagefloat = E02BInStage;
        E02CInStagefloat = E02CInStage;
        E02DInStagefloat = E02DInStage;
        Dialoguefloat = Dialogue;
        EventStagefloat = EventStage;
        OnStagefloat = OnStage;

//Bonus Game
        if(PlayerScript.OnHG == 1f)
        {
            // While PlayerScript.OnHG is 1, the stage re-marks itself as in an event on every
            // tick.
            EventStage = 1f;
            PlayerScript.ToEvent = 1f;
        }

        // Distance to the player, compared with OnRange below.
        playerPos = Vector2.Distance(transform.position, player.position);
        OnTextfloat = OnText;

        if(playerPos <= OnRange)
        {
            if(Input.GetKey ("x"))
            {
            
            }
        }
        //MainDialoge
        if(index == lines.Length - 1)
        {
            if(zoneText.text == lines[index])
            {
            
            }
               
        }
        if(indexA == TextA.Length - 1)
        {
            if(zoneText.text == TextA[index] && !IsInvoking("ClearTextA"))
            {
                // This check runs on every physics tick while the condition holds, but only one
                // ClearTextA call is queued at a time, 1.5s later.
                Invoke("ClearTextA",1.5f);
            }    
        }       
        // Sets B to E use the same one-pending-call guard, so further ticks inside the 1.5s wait
        // queue nothing extra.
        if(indexB == TextB.Length - 1)
        {
            if(zoneText.text == TextB[index] && !IsInvoking("ClearTextB"))
            {
                Invoke("ClearTextB",1.5f);
            }    
        }
        if(indexC == TextC.Length - 1)
        {
            if(zoneText.text == TextC[index] && !IsInvoking("ClearTextC"))
            {
                Invoke("ClearTextC",1.5f);
            }    
        }
        if(indexD == TextD.Length - 1)
        {
            if(zoneText.text == TextD[index] && !IsInvoking("ClearTextD"))
            {
                Invoke("ClearTextD",1.5f);
            }    
        }
        if(indexE == TextE.Length - 1)
        {
            if(zoneText.text == TextE[index] && !IsInvoking("ClearTextE"))
            {
                Invoke("ClearTextE",1.5f);
            }    
        }
        //Fin Dialogo principal
        if(Input.GetKeyDown ("x") && index == lines.Length - 1 && zoneText.text == lines[index])
        {
        }
        //Tutorial
        if(Dialogue == 1f && OnText == 1f)
        {
            // State 1: holding C once the first A line has fully typed shows the next A line. The
            // equality test stops a held key from skipping a line that is still typing. If TextA
            // has one entry, NextTextA does nothing, but the state still moves to 2.
            if(Input.GetKey ("c") && zoneText.text == TextA[indexA])
            {
                NextTextA();
                Dialogue = 2f;
            }
        }
        if(Dialogue == 2f && OnText == 1f)
        {
            // State 2: holding Z after the current A line is complete closes set A. State 3 then
            // waits for E07InStage.
            if(Input.GetKey ("z") && zoneText.text == TextA[indexA])
            {
                ClearTextA();
                Dialogue = 3f;
            }
        }
        if(Dialogue == 3f)
        {
            if(E07InStage == 1f)
            {
                StartDialogueB();
                Dialogue = 4f;
                // Moving the flag to 2 stops this branch from firing again, and the value above 0
                // still hides ColliderA.
                E07InStage = 2f;
            }
        }
        if(Dialogue == 4f && OnText == 1f)
        {
            // States 4 and 5 need no key. Set B shows its next line as soon as the first finishes
            // typing, then clears once that line finishes too.
            if(zoneText.text == TextB[indexB])
            {
                NextTextB();
                Dialogue = 5f;
            }
        }
        if(Dialogue == 5f && OnText == 1f)
        {
            if(zoneText.text == TextB[indexB])
            {
                ClearTextB();
                Dialogue = 6f;
            }
        }
        if(Dialogue == 6f)
        {
            if(E02AInStage == 1f)
            {
                StartDialogueC();
                Dialogue = 7f;
                E02AInStage = 2f;
            }
        }
        if(Dialogue == 7f && OnText == 1f)
        {
            // States 7 to 11 repeat the same automatic two-line pattern for sets C and D.
            if(zoneText.text == TextC[indexC])
            {
                NextTextC();
                Dialogue = 8f;
            }
        }
        if(Dialogue == 8f && OnText == 1f)
        {
            if(zoneText.text == TextC[indexC])
            {
                ClearTextC();
                Dialogue = 9f;
            }
        }
        if(Dialogue == 9f)
        {
            if(E02BInStage == 1f)
            {
                StartDialogueD();
                Dialogue = 10f;
                E02BInStage = 2f;
            }
        }
        if(Dialogue == 10f && OnText == 1f)
        {
            if(zoneText.text == TextD[indexD])
            {
                NextTextD();
                Dialogue = 11f;
            }
        }
        if(Dialogue == 11f && OnText == 1f)
        {
            if(zoneText.text == TextD[indexD])
            {
                ClearTextD();
                Dialogue = 12f;
            }
        }
        if(Dialogue == 12f)
        {
            if(E02EInStage == 1f)
            {
                // State 12 opens set E on the tutorial text box and shows its image and
                // ClearPanelTutorial. ArrowSignalSave jumps to PointI while ArrowSignal stays on
                // Point0.
                StartDialogueE();
                Dialogue = 13f;
                imageTextTutorial.SetActive(true);
                ArrowSignal.transform.position = Point0.transform.position;
                ArrowSignalSave.transform.position = PointI.transform.position;
                ClearPanelTutorial.SetActive(true);
            }
        }
        if(Dialogue == 13f && OnText == 1f)
        {
            if(zoneTextTutorial.text == TextE[indexE])
            {
                NextTextE();
                Dialogue = 14f;
                UpgradesPanelTutorial.SetActive(true);
                ArrowSignalSave.transform.position = Point0.transform.position;
                ArrowSignal.transform.position = PointA.transform.position;
            }
        }
        if(Dialogue == 14f && OnText == 1f)
        {
            if(zoneTextTutorial.text == TextE[indexE])
            {
                NextTextE();
                Dialogue = 15f;
                ArrowSignal.transform.position = PointB.transform.position;
            }
        }
        if(Dialogue == 15f && OnText == 1f)
        {
            if(zoneTextTutorial.text == TextE[indexE])
            {
                NextTextE();
                Dialogue = 16f;
                ArrowSignal.transform.position = PointC.transform.position;
            }
        }
        if(Dialogue == 16f && OnText == 1f)
        {
            if(zoneTextTutorial.text == TextE[indexE])
            {
                NextTextE();
                Dialogue = 17f;
                ArrowSignal.transform.position = PointD.transform.position;
            }
        }
        if(Dialogue == 17f && OnText == 1f)
        {
            if(zoneTextTutorial.text == TextE[indexE])
            {
                NextTextE();
                Dialogue = 18f;
                ArrowSignal.transform.position = PointE.transform.position;
            }
        }
        if(Dialogue == 18f && OnText == 1f)
        {
            if(zoneTextTutorial.text == TextE[indexE])
            {
                NextTextE();
                Dialogue = 19f;
                ArrowSignal.transform.position = PointF.transform.position;
                // State 18 swaps the upgrades panel back out for the clear panel.
                ClearPanelTutorial.SetActive(true);
                UpgradesPanelTutorial.SetActive(false);
            }
        }
        if(Dialogue == 19f && OnText == 1f)
        {
            if(zoneTextTutorial.text == TextE[indexE])
            {
                NextTextE();
                Dialogue = 20f;
                ArrowSignal.transform.position = PointG.transform.position;
            }
        }
        if(Dialogue == 20f && OnText == 1f)
        {
            if(zoneTextTutorial.text == TextE[indexE])
            {
                NextTextE();
                Dialogue = 21f;
                ArrowSignal.transform.position = Point0.transform.position;
                ArrowSignalSave.transform.position = PointH.transform.position;
            }
        }
        if(Dialogue == 21f && OnText == 1f)
        {
            if(zoneTextTutorial.text == TextE[indexE])
            {
                NextTextE();
                Dialogue = 22f;
                ArrowSignalSave.transform.position = Point0.transform.position;
            }
        }
        if(Dialogue == 22f && OnText == 1f)
        {
            if(zoneTextTutorial.text == TextE[indexE])
            {
                // State 22 ends the tutorial: it clears set E, hides the tutorial UI, shows
                // ClearPanel and raises PlayerScript.ClearLevel.
                ClearTextE();
                Dialogue = 23f;
                ArrowSignal.transform.position = Point0.transform.position;
                ClearPanelTutorial.SetActive(false);
                UpgradesPanelTutorial.SetActive(false);
                imageTextTutorial.SetActive(false);
                ClearPanel.SetActive(true);
                PlayerScript.ClearLevel = 1f;
            }
        }
        //Extra
        if(E07InStage > 0f)
        {
            // Each blocker hides once its flag leaves 0; nothing in this block reactivates one.
            ColliderA.SetActive(false);
        }
        if(E02AInStage > 0f)
        {
            ColliderB.SetActive(false);
        }
        if(E02BInStage > 0f)
        {
            ColliderC.SetActive(false);
        }
        // ColliderD instead hides while E02DInStage is 0. Since Start sets it to 0, ColliderD goes
        // inactive on the first tick unless the flag has changed.
        if(E02DInStage == 0f)
        {
            ColliderD.SetActive(false);
        }
        if(E02EInStage > 0f)
        {
            ColliderE.SetActive(false);
        }
    }

    private IEnumerator SaveSignalPos()
    {
        yield return new WaitForSeconds(0.2f);
        ArrowSignalSave.transform.position = new Vector2(transform.position.x, transform.position.y - 1f);
        yield return new WaitForSeconds(0.2f);
        ArrowSignalSave.transform.position = new Vector2(transform.position.x, transform.position.y + 1f);
        yield return new WaitForSeconds(0.2f);
        ArrowSignalSave.transform.position = new Vector2(transform.position.x, transform.position.y + 1f);

        yield return new WaitForSeconds(0.2f);
        ArrowSignalSave.transform.position = new Vector2(transform.position.x, transform.position.y - 1f);
        yield return new WaitForSeconds(0.2f);
        ArrowSignalSave.transform.position = new Vector2(transform.position.x, transform.position.y - 1f);
        yield return new WaitForSeconds(0.2f);
        ArrowSignalSave.transform.position = new Vector2(transform.position.x, transform.position.y + 1f);

        yield return new WaitForSeconds(0.2f);
        ArrowSignalSave.transform.position = new Vector2(transform.position.x, transform.position.y + 1f);
        yield return new WaitForSeconds(0.2f);
        ArrowSignalSave.transform.position = new Vector2(transform.position.x, transform.position.y + 1f);
        yield return new WaitForSeconds(0.2f);
        ArrowSignalSave.transform.position = new Vector2(transform.position.x, transform.position.y - 1f);

        yield return new WaitForSeconds(0.2f);
        ArrowSignalSave.transform.position = new Vector2(transform.position.x, transform.position.y + 1f);
        yield return new WaitForSeconds(0.2f);
        ArrowSignalSave.transform.position = new Vector2(transform.position.x, transform.position.y + 1f);
        yield return new WaitForSeconds(0.2f);
        ArrowSignalSave.transform.position = new Vector2(transform.position.x, transform.position.y - 1f);
    }

    /// <summary>
    /// Only a player entry while Dialogue is 0 starts set A and moves to state 1; later entries do
    /// nothing.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.CompareTag("Player"))
        {
            if(Dialogue == 0)
            {
            PlayerScript.ToEvent = 1f;
            StartDialogueA();
            Dialogue = 1f;
            }
        }
        if(col.CompareTag("Enemy"))
        {
        }
    }
    
    /// <summary>
    /// Runs 0.1s after Start and resets GameStatusScript.NewGame.
    /// </summary>
    public void OnNewGame()
    {
        //Transitions
        GameStatusScript.NewGame = 0f;
    }

    void StageNameCooldown()
    {
        StageName.SetActive(false);
    }

    /// <summary>
    /// Runs 0.1s after Start; here it repeats the 0 that Start already wrote to
    /// TransitionScript.StartStages.
    /// </summary>
    void StartGameTransition()
    {
        TransitionScript.StartStages = 0f;
    }
//Dialogos
    public void StartDialogue()
    {
        zoneText.text = string.Empty;
        index = 0;
        StartCoroutine(WriteText());

        OnText = 1;
        PlayerScript.ToEvent = 1f;
        Invoke("ClearText",3f);
        
    }
    /// <summary>
    /// StartDialogueA to D type the first line of their set into zoneText and set OnText and
    /// ToEvent to 1. Unlike StartDialogue, they schedule no clear, so the state machine or the
    /// queued Clear in FixedUpdate ends them.
    /// </summary>
    public void StartDialogueA()
    {
        zoneText.text = string.Empty;
        indexA = 0;
        StartCoroutine(WriteTextA());

        OnText = 1;
        PlayerScript.ToEvent = 1f;
        
    }
    public void StartDialogueB()
    {
        zoneText.text = string.Empty;
        indexB = 0;
        StartCoroutine(WriteTextB());

        OnText = 1;
        PlayerScript.ToEvent = 1f;
        
    }
    public void StartDialogueC()
    {
        zoneText.text = string.Empty;
        indexC = 0;
        StartCoroutine(WriteTextC());

        OnText = 1;
        PlayerScript.ToEvent = 1f;
        
    }
    public void StartDialogueD()
    {
        zoneText.text = string.Empty;
        indexD = 0;
        StartCoroutine(WriteTextD());

        OnText = 1;
        PlayerScript.ToEvent = 1f;
        
    }
    /// <summary>
    /// Same as the others, but writes to zoneTextTutorial.
    /// </summary>
    public void StartDialogueE()
    {
        zoneTextTutorial.text = string.Empty;
        indexE = 0;
        StartCoroutine(WriteTextE());

        OnText = 1;
        PlayerScript.ToEvent = 1f;
        
    }

    /// <summary>
    /// Each Next method steps its index only while it is below the last entry. On the last entry
    /// the call changes nothing, and the shown text keeps matching.
    /// </summary>
    public void NextText()
    {
        if(index < lines.Length - 1)
        {
            index ++;
            zoneText.text = string.Empty;
            StartCoroutine(WriteText());
        }
    }
    public void NextTextA()
    {
        if(indexA < TextA.Length - 1)
        {
            indexA ++;
            zoneText.text = string.Empty;
            StartCoroutine(WriteTextA());
        }
    }
        public void NextTextB()
    {
        if(indexB < TextB.Length - 1)
        {
            indexB ++;
            zoneText.text = string.Empty;
            StartCoroutine(WriteTextB());
        }
    }
    public void NextTextC()
    {
        if(indexC < TextC.Length - 1)
        {
            indexC ++;
            zoneText.text = string.Empty;
            StartCoroutine(WriteTextC());
        }
    }
        public void NextTextD()
    {
        if(indexD < TextD.Length - 1)
        {
            indexD ++;
            zoneText.text = string.Empty;
            StartCoroutine(WriteTextD());
        }
    }
    public void NextTextE()
    {
        if(indexE < TextE.Length - 1)
        {
            indexE ++;
            zoneTextTutorial.text = string.Empty;
            StartCoroutine(WriteTextE());
        }
    }
    /// <summary>
    /// Each Clear method empties its text box and returns ToEvent and OnText to 0, leaving its
    /// index where it was.
    /// </summary>
    public void ClearText()
    {
            zoneText.text = string.Empty;
            PlayerScript.ToEvent = 0f;
            OnText = 0;
    }
    public void ClearTextA()
    {
            zoneText.text = string.Empty;
            PlayerScript.ToEvent = 0f;
            OnText = 0;
    }
    public void ClearTextB()
    {
            zoneText.text = string.Empty;
            PlayerScript.ToEvent = 0f;
            OnText = 0;
    }
    public void ClearTextC()
    {
            zoneText.text = string.Empty;
            PlayerScript.ToEvent = 0f;
            OnText = 0;
    }
    public void ClearTextD()
    {
            zoneText.text = string.Empty;
            PlayerScript.ToEvent = 0f;
            OnText = 0;
    }
    public void ClearTextE()
    {
            zoneTextTutorial.text = string.Empty;
            PlayerScript.ToEvent = 0f;
            OnText = 0;
    }
    /// <summary>
    /// Appends one character every typingSpeed seconds, so the full-line equality checks in
    /// FixedUpdate become true only after the last character. The line is read once when the
    /// coroutine starts, so a later index change does not alter a line already being typed.
    /// </summary>
    IEnumerator WriteText()
    {
        foreach (char c in lines[index].ToCharArray())
        {
            zoneText.text += c;
            yield return new WaitForSeconds(typingSpeed);
        }
    }
    IEnumerator WriteTextA()
    {
        foreach (char c in TextA[indexA].ToCharArray())
        {
            zoneText.text += c;
            yield return new WaitForSeconds(typingSpeed);
        }
    }
    IEnumerator WriteTextB()
    {
        foreach (char c in TextB[indexB].ToCharArray())
        {
            zoneText.text += c;
            yield return new WaitForSeconds(typingSpeed);
        }
    }
    IEnumerator WriteTextC()
    {
        foreach (char c in TextC[indexC].ToCharArray())
        {
            zoneText.text += c;
            yield return new WaitForSeconds(typingSpeed);
        }
    }
    IEnumerator WriteTextD()
    {
        foreach (char c in TextD[indexD].ToCharArray())
        {
            zoneText.text += c;
            yield return new WaitForSeconds(typingSpeed);
        }
    }
    IEnumerator WriteTextE()
    {
        foreach (char c in TextE[indexE].ToCharArray())
        {
            zoneTextTutorial.text += c;
            yield return new WaitForSeconds(typingSpeed);
        }
    }

    /// <summary>
    /// Editor wire sphere showing OnRange.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere (this.transform.position, OnRange); //ruango de puerta
    }
}
