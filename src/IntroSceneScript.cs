/*
 * Runs an intro cutscene. An opaque overlay fades away, then the lines are typed one character at
 * a time and advanced automatically, with two portraits swapping highlight on each new line, and a
 * closing fade hides everything and loads the Stage0 scene. Control passes through shared flags
 * rather than direct calls: TransitionIntro sets IntroStatic to 2, Update starts the dialogue
 * once, and FixedUpdate times and advances each line. Setting ChangeSceneFloat to 1 from any path
 * makes FixedUpdate schedule the scene change. A timer in CharacterColor ends the intro whether or
 * not every line was shown, and holding X can end it earlier once GameStatusScript.canLoad allows
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class IntroSceneScript : MonoBehaviour
{
    /// <summary>
    /// Intro phase: 0 until the opening fade ends, 2 when TransitionIntro finishes, then 1 once
    /// Update has started the dialogue. Being static, it keeps its value across scene loads, so
    /// Start resets it.
    /// </summary>
    public static float IntroStatic;
    /// <summary>
    /// Copy of IntroStatic taken each fixed step, so the static value can be watched on the
    /// component.
    /// </summary>
    public float Introfloat;
    public GameObject imageText;
    public Text zoneText;
    /// <summary>
    /// The TextArea attribute only shows each entry as a 5 to 20 line box in the Inspector.
    /// FixedUpdate reads lines[index] on every step, so the array needs at least one entry.
    /// </summary>
    [TextArea(5, 20)]
    public string[] lines;
    /// <summary>
    /// Position of the line being typed; it only moves forward and stops at the last entry.
    /// </summary>
    private int index;
    /// <summary>
    /// Set to 1 when the dialogue starts so that Update starts it only once; ClearText puts it back
    /// to 0.
    /// </summary>
    static float OnText;
    public Image CharacterIdleA;
    public Image CharacterIdleB;
    public Image Transition;
    public GameObject TransitionG;
    /// <summary>
    /// 0 while a line is typing or waiting, 2 once the 1.5 s timer after a complete line has run
    /// out, which lets FixedUpdate advance; CharacterColorUno also pulses it to 1 for 0.1 s.
    /// </summary>
    public float NextTextCooldown;
    /// <summary>
    /// Handle of the timer started for the current line; while it is non-null, FixedUpdate does not
    /// start another timer on each step.
    /// </summary>
    private Coroutine cooldownRoutine;
    public GameObject PanelCharacterA;
    public GameObject PanelCharacterB;
    /// <summary>
    /// Set to 1 by the skip key or at the end of a closing fade; FixedUpdate then schedules
    /// ChangeScene.
    /// </summary>
    public float ChangeSceneFloat;
    public new GameObject CanvasIntro;
    /// <summary>
    /// Counts advanced lines and picks which portrait is highlighted; Update keeps it at most 8.
    /// </summary>
    public float CharacterSprite;
    /// <summary>
    /// 1 when the skip key works, 0 otherwise; CanSkipWithLoad sets it 2.5 s after Start, and
    /// CanSkipfloat mirrors it each fixed step.
    /// </summary>
    public static float CanSkip;
    public float CanSkipfloat;
    public GameObject CanSkipPanel;
    /// <summary>
    /// Seconds between characters: a 40-character line takes 40 × 0.05 = 2 s to type.
    /// </summary>
    public float typingSpeed = 0.05f;


    /// <summary>
    /// Resets the static and per-run state before the coroutines start, since static fields keep
    /// values from any earlier run of this scene. The opening fade, the end-of-intro timer and the
    /// skip check then run in parallel.
    /// </summary>
    void Start()
    {
        
        CanSkipPanel.SetActive(false);
        CanSkip = 0;
        CharacterSprite = 0;
        CanvasIntro.SetActive(true);
        ChangeSceneFloat = 0;
        StartCoroutine(TransitionIntro());
        IntroStatic = 0;
        OnText = 0;
        
         zoneText.text = string.Empty;
        // CharacterColor checks CharacterSprite as soon as it starts, so the counter has to be set
        // before this call.
        StartCoroutine(CharacterColor());
        imageText.SetActive(true);
        NextTextCooldown = 0;
        // This timer is not stored in cooldownRoutine. It sets NextTextCooldown to 2 after 1.5 s,
        // but FixedUpdate puts it back to 0 on any step where the shown text differs from the
        // current line.
        StartCoroutine(NextTextCooldownVoid());
        PanelCharacterA.SetActive(false);
        PanelCharacterB.SetActive(false);
        
         StartCoroutine(CanSkipVoid());
    }
    void Update()
    {
        // Waits for TransitionIntro to set 2, so typing begins only after the overlay is gone.
        // Moving IntroStatic to 1 means a later ClearText, which resets OnText, cannot start the
        // dialogue again.
        if (IntroStatic == 2 && OnText == 0)
        {
            StartDialogue();
            OnText = 1;
            IntroStatic = 1;
            
        }

         // Runs every frame, so the portrait state always follows the current value of
         // CharacterSprite.
         SpriteCharacterDialogue();


        // After the last line NextText no longer moves, but FixedUpdate still adds 1 to
        // CharacterSprite on every step while NextTextCooldown stays 2; this cap holds it at the
        // final highlight state.
        if (CharacterSprite >= 8)
        {

            CharacterSprite = 8;

        }
    }

    void FixedUpdate()
    {
        CanSkipfloat = CanSkip;
        if (CanSkip == 1)
        {

            // The hint panel shows only while skipping is allowed.
            CanSkipPanel.SetActive(true);

        }

        if (CanSkip == 0)
        {

            CanSkipPanel.SetActive(false);

        }
         // GetKey is true on every step the key is held, so holding X repeats these same settings;
         // the scene change itself waits for the ChangeSceneFloat check below.
         if (Input.GetKey("x")&& CanSkip == 1)
         {

             ClearText();
             ChangeSceneFloat = 1;
             Transition.enabled = false;
             CanvasIntro.SetActive(false);

         }

            Introfloat = IntroStatic;


        // The flag stays 1 once set, so another delayed ChangeScene is scheduled on every fixed
        // step until the new scene replaces this one.
        if (ChangeSceneFloat == 1)
        {

            Invoke("ChangeScene",0.2f);
        }

        // Once a line is fully typed, a single 1.5 s timer per line sets NextTextCooldown to 2.
        if (zoneText.text == lines[index] && cooldownRoutine == null)
        {
            cooldownRoutine = StartCoroutine(NextTextCooldownVoid());
        }

        // Any mismatch, including the step right after NextText empties the text, resets the
        // counter, so a 2 left over from the previous line cannot advance the new one.
        if (zoneText.text != lines[index])
        {
            NextTextCooldown = 0;
        }

        // Example: a 40-character line at 0.05 s per character is complete after 2 s and the timer
        // adds 1.5 s, so the next line starts about 3.5 s after this one did, rounded to fixed
        // steps.
        if (NextTextCooldown == 2)
        {
            if (zoneText.text == lines[index])
            {
                NextText();
                CharacterSprite += 1;

            }
        }


    }
    public void ChangeScene()
    {

        // LoadScene takes effect after the current frame, so the static set on the next line is
        // already in place when Stage0 starts.
        SceneManager.LoadScene("Stage0");
        GameStatusScript.MoveStages = 1;

    }
    /// <summary>
    /// Called once from Update; it starts from the first line with an empty box, and WriteText then
    /// fills it.
    /// </summary>
    public void StartDialogue()
    {
        zoneText.text = string.Empty;
        index = 0;
        StartCoroutine(WriteText());

        


    }

    public void NextText()
    {
        // On the last line nothing happens, so index never runs past the end of lines.
        if (index < lines.Length - 1)
        {

            index++;
            // Clearing the handle lets FixedUpdate start a fresh 1.5 s timer when the next line is
            // complete; stopping it also keeps a still-pending timer from firing during the new
            // line.
            if (cooldownRoutine != null)
            {
                StopCoroutine(cooldownRoutine);
                cooldownRoutine = null;
            }
            zoneText.text = string.Empty;
            StartCoroutine(WriteText());
        }
    }

    /// <summary>
    /// Shared end step for the skip key and every closing fade, run before ChangeSceneFloat is set;
    /// it leaves index and IntroStatic unchanged.
    /// </summary>
    public void ClearText()
    {
        imageText.SetActive(false);
        zoneText.text = string.Empty;
        OnText = 0;
        NextTextCooldown = 0;
    }
    /// <summary>
    /// Appends the current line one character every typingSpeed seconds. StartCoroutine runs it up
    /// to the first wait straight away, so the first character appears in the same step. The line
    /// is read once, when the coroutine starts.
    /// </summary>
    IEnumerator WriteText()
    {
        foreach (char text in lines[index].ToCharArray())
        {
            zoneText.text += text;
            yield return new WaitForSeconds(typingSpeed);
        }
    }
    /// <summary>
    /// Only marks readiness; FixedUpdate checks that the shown text is still the complete current
    /// line before acting on the 2.
    /// </summary>
    IEnumerator NextTextCooldownVoid()
    {
        yield return new WaitForSeconds(1.5f);

        NextTextCooldown = 2;

    }

    /// <summary>
    /// canLoad is read only once, 2.5 s after Start; later changes to it do not affect skipping.
    /// </summary>
    IEnumerator CanSkipVoid()
    {
        yield return new WaitForSeconds(2.5f);
        CanSkipWithLoad();
     



    }

    void CanSkipWithLoad()
    {

        if (GameStatusScript.canLoad == 1)
        {

            CanSkip = 1;

        }

        // Values other than 0 or 1 leave CanSkip as it was, which is 0 from Start.
        if (GameStatusScript.canLoad == 0)
        {

            CanSkip = 0;

        }





    }

    /// <summary>
    /// Even values 0 to 6 light portrait A and show its panel, odd values 1 to 5 light B, 7 lights
    /// A and 8 lights B. Example: after three advances CharacterSprite is 3, so A is tinted grey
    /// and B drawn at full white. A value of 9 or more matches no branch and leaves the previous
    /// state.
    /// </summary>
    void SpriteCharacterDialogue()
    {

        // The image colour multiplies the sprite: the grey at 94/255 dims the silent speaker to
        // about 37% brightness, while white leaves the speaking one unchanged.
        Color DarkColorA = new Color(94/255f,94/255f,94/255f,255 / 255f);
        Color DarkColorB = new Color(94/255f,94/255f,94/255f,255 / 255f);

        Color LightColorA = new Color(255/255f,255/255f,255/255f,255 / 255f);
        Color LightColorB = new Color(255/255f,255/255f,255/255f,255 / 255f);

        if (CharacterSprite == 0)
        {
            CharacterIdleA.color = LightColorA;
            CharacterIdleB.color = DarkColorB;

            PanelCharacterA.SetActive(true);
            PanelCharacterB.SetActive(false);

        }

        if (CharacterSprite == 1)
        {
            CharacterIdleA.color = DarkColorA;
            CharacterIdleB.color = LightColorB;

            PanelCharacterA.SetActive(false);
            PanelCharacterB.SetActive(true);

        }

        if (CharacterSprite == 2)
        {
            CharacterIdleA.color = LightColorA;
            CharacterIdleB.color = DarkColorB;

            PanelCharacterA.SetActive(true);
            PanelCharacterB.SetActive(false);

        }

        if (CharacterSprite == 3)
        {
            CharacterIdleA.color = DarkColorA;
            CharacterIdleB.color = LightColorB;

            PanelCharacterA.SetActive(false);
            PanelCharacterB.SetActive(true);

        }

        if (CharacterSprite == 4)
        {
            CharacterIdleA.color = LightColorA;
            CharacterIdleB.color = DarkColorB;

            PanelCharacterA.SetActive(true);
            PanelCharacterB.SetActive(false);

        }

        if (CharacterSprite == 5)
        {
            CharacterIdleA.color = DarkColorA;
            CharacterIdleB.color = LightColorB;

            PanelCharacterA.SetActive(false);
            PanelCharacterB.SetActive(true);

        }

        if (CharacterSprite == 6)
        {
            CharacterIdleA.color = LightColorA;
            CharacterIdleB.color = DarkColorB;

            PanelCharacterA.SetActive(true);
            PanelCharacterB.SetActive(false);

        }

        if (CharacterSprite == 7)
        {

            CharacterIdleA.color = LightColorA;
            CharacterIdleB.color = DarkColorB;

            PanelCharacterA.SetActive(true);
            PanelCharacterB.SetActive(false);

        }

        if (CharacterSprite == 8)
        {

            CharacterIdleA.color = DarkColorA;
            CharacterIdleB.color = LightColorB;

            PanelCharacterA.SetActive(false);
            PanelCharacterB.SetActive(true);

        }

        







    }



    /// <summary>
    /// Fixed-time version of the dialogue. It calls NextText eight times at set delays and flips
    /// the highlight itself, pulsing NextTextCooldown to 1 for 0.1 s after each call, then runs the
    /// closing fade. The gaps between calls are 5.5, 4.6, 4.3, 6.6, 5.1, 2.6, 2.6 and 6.6 s; with
    /// fewer than nine lines the extra calls do nothing.
    /// </summary>
    IEnumerator CharacterColorUno()

    {
        Color newColorA1 = new Color(94/255f,94/255f,94/255f,255/255f);
        Color newColorB1 = new Color(94/255f,94/255f,94/255f,255/255f);

        Color stadardColorA1 = new Color(255/255f,255/255f,255/255f,255/255f);
        Color stadardColorB1 = new Color(255/255f,255/255f,255/255f,255/255f);

        CharacterIdleA.color = stadardColorA1;
        CharacterIdleB.color = newColorB1;

        PanelCharacterA.SetActive(true);
        PanelCharacterB.SetActive(false);

        yield return new WaitForSeconds(2f);

        CharacterIdleA.color = stadardColorA1;
        CharacterIdleB.color = newColorB1;

        PanelCharacterA.SetActive(true);
        PanelCharacterB.SetActive(false);

        yield return new WaitForSeconds(3.5f);

        CharacterIdleA.color = newColorA1;
        CharacterIdleB.color = stadardColorB1;

        NextText();

        PanelCharacterA.SetActive(false);
        PanelCharacterB.SetActive(true);

        NextTextCooldown = 1;

        yield return new WaitForSeconds(0.1f);

        NextTextCooldown = 0;

        yield return new WaitForSeconds(4.5f);

        CharacterIdleA.color = stadardColorA1;
        CharacterIdleB.color = newColorB1;

        NextText();

        PanelCharacterA.SetActive(true);
        PanelCharacterB.SetActive(false);

        NextTextCooldown = 1;

        yield return new WaitForSeconds(0.1f);

        NextTextCooldown = 0;

        yield return new WaitForSeconds(4.2f);

        CharacterIdleA.color =  newColorA1;
        CharacterIdleB.color = stadardColorB1;

        NextText();

        PanelCharacterA.SetActive(false);
        PanelCharacterB.SetActive(true);

        NextTextCooldown = 1;

        yield return new WaitForSeconds(0.1f);

        NextTextCooldown = 0;

        yield return new WaitForSeconds(6.5f);

        CharacterIdleA.color = stadardColorA1;
        CharacterIdleB.color = newColorB1;

        NextText();

        PanelCharacterA.SetActive(true);
        PanelCharacterB.SetActive(false);

        NextTextCooldown = 1;

        yield return new WaitForSeconds(0.1f);

        NextTextCooldown = 0;

        yield return new WaitForSeconds(5f);

        CharacterIdleA.color = newColorA1;
        CharacterIdleB.color = stadardColorB1;

        NextText();

        PanelCharacterA.SetActive(false);
        PanelCharacterB.SetActive(true);

        NextTextCooldown = 1;

        yield return new WaitForSeconds(0.1f);

        NextTextCooldown = 0;

        yield return new WaitForSeconds(2.5f);

        CharacterIdleA.color = stadardColorA1;
        CharacterIdleB.color = newColorB1;

        NextText();

        PanelCharacterA.SetActive(true);
        PanelCharacterB.SetActive(false);

        NextTextCooldown = 1;

        yield return new WaitForSeconds(0.1f);

        NextTextCooldown = 0;

        yield return new WaitForSeconds(2.5f);

        NextText();

        PanelCharacterA.SetActive(true);
        PanelCharacterB.SetActive(false);

        NextTextCooldown = 1;

        yield return new WaitForSeconds(0.1f);

        NextTextCooldown = 0;


        yield return new WaitForSeconds(6.5f);

        CharacterIdleA.color = stadardColorA1;
        CharacterIdleB.color = newColorB1;

        NextText();

        PanelCharacterA.SetActive(false);
        PanelCharacterB.SetActive(true);

        NextTextCooldown = 1;

        yield return new WaitForSeconds(0.1f);

        NextTextCooldown = 0;

        yield return new WaitForSeconds(3f);

        // Closing fade: the overlay alpha rises through 0, 25, 60, 100, 155, 210 and 255 out of
        // 255 in 0.1 s steps, then holds fully opaque for 2 s before the cutscene elements are
        // hidden.
        Transition.enabled = true;
        Color newColorA = new Color(29 / 255f,26/255f,26/255f,0 / 255f);
        Color newColorB = new Color(29 / 255f,26/255f,26/255f,25 / 255f);
        Color newColorC = new Color(29 / 255f,26/255f,26/255f,60 / 255f);
        Color newColorD = new Color(29 / 255f,26/255f,26/255f,100 / 255f);
        Color newColorE = new Color(29 / 255f, 26/255f, 26 / 255f, 155 / 255f);
        Color newColorF = new Color(29 / 255f, 26/255f, 26 / 255f, 210 / 255f);
        Color newColorG = new Color(29 / 255f,26/255f,26/255f,255 / 255f);

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorA;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorB;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorC;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorD;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorE;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorF;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorG;

        yield return new WaitForSeconds(2f);

        PanelCharacterA.SetActive(false);
        PanelCharacterB.SetActive(false);

        CharacterIdleA.enabled = false;
        CharacterIdleB.enabled = false;

        imageText.SetActive(false);

        yield return new WaitForSeconds(0.1f);

        ClearText();
        ChangeSceneFloat = 1;
        Transition.enabled = false;
        CanvasIntro.SetActive(false);




    }


    /// <summary>
    /// Same timeline and closing fade as CharacterColorUno, but it only moves the highlight and
    /// panels. It never calls NextText or touches NextTextCooldown, so FixedUpdate still advances
    /// the lines.
    /// </summary>
    IEnumerator CharacterColorDos()
    {
        Color newColorA1 = new Color(94 / 255f, 94 / 255f, 94 / 255f, 255 / 255f);
        Color newColorB1 = new Color(94 / 255f, 94 / 255f, 94 / 255f, 255 / 255f);

        Color stadardColorA1 = new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f);
        Color stadardColorB1 = new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f);

        CharacterIdleA.color = stadardColorA1;
        CharacterIdleB.color = newColorB1;

        PanelCharacterA.SetActive(true);
        PanelCharacterB.SetActive(false);

        yield return new WaitForSeconds(2f);

        CharacterIdleA.color = stadardColorA1;
        CharacterIdleB.color = newColorB1;

        PanelCharacterA.SetActive(true);
        PanelCharacterB.SetActive(false);

        yield return new WaitForSeconds(3.5f);

        CharacterIdleA.color = newColorA1;
        CharacterIdleB.color = stadardColorB1;

        PanelCharacterA.SetActive(false);
        PanelCharacterB.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        yield return new WaitForSeconds(4.5f);

        CharacterIdleA.color = stadardColorA1;
        CharacterIdleB.color = newColorB1;

        PanelCharacterA.SetActive(true);
        PanelCharacterB.SetActive(false);

        yield return new WaitForSeconds(0.1f);

        yield return new WaitForSeconds(4.2f);

        CharacterIdleA.color = newColorA1;
        CharacterIdleB.color = stadardColorB1;

        PanelCharacterA.SetActive(false);
        PanelCharacterB.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        yield return new WaitForSeconds(6.5f);

        CharacterIdleA.color = stadardColorA1;
        CharacterIdleB.color = newColorB1;

        PanelCharacterA.SetActive(true);
        PanelCharacterB.SetActive(false);

        yield return new WaitForSeconds(0.1f);

        yield return new WaitForSeconds(5f);

        CharacterIdleA.color = newColorA1;
        CharacterIdleB.color = stadardColorB1;

        PanelCharacterA.SetActive(false);
        PanelCharacterB.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        yield return new WaitForSeconds(2.5f);

        CharacterIdleA.color = stadardColorA1;
        CharacterIdleB.color = newColorB1;

        PanelCharacterA.SetActive(true);
        PanelCharacterB.SetActive(false);

        yield return new WaitForSeconds(0.1f);

        yield return new WaitForSeconds(2.5f);

        PanelCharacterA.SetActive(true);
        PanelCharacterB.SetActive(false);

        yield return new WaitForSeconds(0.1f);


        yield return new WaitForSeconds(6.5f);

        CharacterIdleA.color = stadardColorA1;
        CharacterIdleB.color = newColorB1;

        PanelCharacterA.SetActive(false);
        PanelCharacterB.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        yield return new WaitForSeconds(3f);

        Transition.enabled = true;
        Color newColorA = new Color(29 / 255f, 26 / 255f, 26 / 255f, 0 / 255f);
        Color newColorB = new Color(29 / 255f, 26 / 255f, 26 / 255f, 25 / 255f);
        Color newColorC = new Color(29 / 255f, 26 / 255f, 26 / 255f, 60 / 255f);
        Color newColorD = new Color(29 / 255f, 26 / 255f, 26 / 255f, 100 / 255f);
        Color newColorE = new Color(29 / 255f, 26 / 255f, 26 / 255f, 155 / 255f);
        Color newColorF = new Color(29 / 255f, 26 / 255f, 26 / 255f, 210 / 255f);
        Color newColorG = new Color(29 / 255f, 26 / 255f, 26 / 255f, 255 / 255f);

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorA;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorB;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorC;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorD;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorE;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorF;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorG;

        yield return new WaitForSeconds(2f);

        PanelCharacterA.SetActive(false);
        PanelCharacterB.SetActive(false);

        CharacterIdleA.enabled = false;
        CharacterIdleB.enabled = false;

        imageText.SetActive(false);

        yield return new WaitForSeconds(0.1f);

        ClearText();
        ChangeSceneFloat = 1;
        Transition.enabled = false;
        CanvasIntro.SetActive(false);




    }


    /// <summary>
    /// Started from Start; it ends the intro on a clock, however far the dialogue has got.
    /// </summary>
    IEnumerator CharacterColor()
    {

        Color newColorA1 = new Color(94 / 255f, 94 / 255f, 94 / 255f, 255 / 255f);
        Color newColorB1 = new Color(94 / 255f, 94 / 255f, 94 / 255f, 255 / 255f);

        Color stadardColorA1 = new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f);
        Color stadardColorB1 = new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f);

        // These checks run only once, in order, when the coroutine begins. If CharacterSprite is
        // 2, the last check wins, leaving A lit and the counter at 0.
        if (CharacterSprite == 2)
        {
            CharacterIdleA.color = stadardColorA1;
            CharacterIdleB.color = newColorB1;

            PanelCharacterA.SetActive(true);
            PanelCharacterB.SetActive(false);

        }

        if (CharacterSprite == 2)
        {
            CharacterIdleA.color = newColorA1;
            CharacterIdleB.color = stadardColorB1;

            PanelCharacterA.SetActive(false);
            PanelCharacterB.SetActive(true);

        }

        if (CharacterSprite == 2)
        {
            CharacterIdleA.color = stadardColorA1;
            CharacterIdleB.color = newColorB1;

            PanelCharacterA.SetActive(true);
            PanelCharacterB.SetActive(false);

            CharacterSprite = 0;
        }

         // Example: 40 + 2 s of waiting, 0.7 s of fade steps, the 2 s hold and 0.1 s more set
         // ChangeSceneFloat about 44.8 s after Start, and FixedUpdate loads Stage0 about 0.2 s
         // later.
         yield return new WaitForSeconds(40f);

        yield return new WaitForSeconds(2f);

        // The overlay darkens with the same seven alpha steps as the other closing fades.
        Transition.enabled = true;
        Color newColorA = new Color(29 / 255f,26/255f,26/255f,0 / 255f);
        Color newColorB = new Color(29 / 255f,26/255f,26/255f,25 / 255f);
        Color newColorC = new Color(29 / 255f,26/255f,26/255f,60 / 255f);
        Color newColorD = new Color(29 / 255f,26/255f,26/255f,100 / 255f);
        Color newColorE = new Color(29 / 255f, 26/255f, 26 / 255f, 155 / 255f);
        Color newColorF = new Color(29 / 255f, 26/255f, 26 / 255f, 210 / 255f);
        Color newColorG = new Color(29 / 255f,26/255f,26/255f,255 / 255f);

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorA;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorB;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorC;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorD;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorE;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorF;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorG;

        yield return new WaitForSeconds(2f);

        PanelCharacterA.SetActive(false);
        PanelCharacterB.SetActive(false);

        CharacterIdleA.enabled = false;
        CharacterIdleB.enabled = false;

        imageText.SetActive(false);

        yield return new WaitForSeconds(0.1f);

        // Same end steps as the skip key in FixedUpdate.
        ClearText();
        ChangeSceneFloat = 1;
        Transition.enabled = false;
        CanvasIntro.SetActive(false);



    }
    /// <summary>
    /// Opening fade: the overlay is held fully opaque for 1 s, then its alpha drops through 210,
    /// 155, 100, 60, 25 and 0 in 0.1 s steps. After 0.1 + 1 + 0.5 + 0.1 + 0.2 = 1.9 s it sets
    /// IntroStatic to 2, which Update turns into the start of the dialogue.
    /// </summary>
    IEnumerator TransitionIntro() //transition entrada
    {
        Transition.enabled = true;
        Color newColorA = new Color(29 / 255f,26/255f,26/255f,255 / 255f);
        Color newColorB = new Color(29 / 255f,26/255f,26/255f,210 / 255f);
        Color newColorC = new Color(29 / 255f,26/255f,26/255f,155 / 255f);
        Color newColorD = new Color(29 / 255f,26/255f,26/255f,100 / 255f);
        Color newColorE = new Color(29 / 255f, 26/255f, 26 / 255f, 60 / 255f);
        Color newColorF = new Color(29 / 255f, 26/255f, 26 / 255f, 25 / 255f);
        Color newColorG = new Color(29 / 255f,26/255f,26/255f,0 / 255f);


        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorA;

        yield return new WaitForSeconds(1f);

        Transition.color = newColorB;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorC;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorD;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorE;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorF;

        yield return new WaitForSeconds(0.1f);

        Transition.color = newColorG;

        yield return new WaitForSeconds(0.1f);

        // Disabling the Image after alpha reaches 0 stops the overlay from being drawn at all.
        Transition.enabled = false;

        yield return new WaitForSeconds(0.2f);

        IntroStatic = 2;
    }

    
}
