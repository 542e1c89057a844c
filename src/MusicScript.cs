/*
 * Tracks a music on/off toggle. PlayMusic and StopMusic flip static flags, swap which of two text
 * objects is shown and write GameStatusScript.MusicOn, each guarded by a half-second cooldown run
 * by the ButtonCooldownVoid coroutine. The state is static, so every instance shares it. Start
 * resets it and turns music on, which also starts the cooldown, so a StopMusic call in the first
 * 0.5 seconds is ignored.
 */
using System.Collections;
using UnityEngine;

public class MusicScript : MonoBehaviour
{
    /// <summary>
    /// 1 while the coroutine's half-second wait runs, 0 otherwise; PlayMusic and StopMusic do
    /// nothing unless it is 0.
    /// </summary>
    public static float ButtonCooldown;
    public float ButtonCooldownfloat;
    public static bool ButtonOn;
    public static bool ButtonOff;
    public static float MusicButtonPosition;
    public float MusicButtonPositionfloat;

    public GameObject TextButtonOn;
    public GameObject TextButtonOff;

    // Awake is called when the script instance is being loaded
    void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        ButtonCooldown = 0;
        MusicButtonPosition = 1;
        ButtonOn = false;
        ButtonOff = false;

        if (MusicButtonPosition == 1)
        {
            PlayMusic();
            GameStatusScript.MusicOn = 1;
        }

        if (MusicButtonPosition == 0)
        {
            GameStatusScript.MusicOn = 0;
            StopMusic();
        }

    }

    // Update is called once per frame
    void Update()
    {
        bool uscita = Input.GetKey(KeyCode.X);

        // Copies the static values into instance fields every frame.
        ButtonCooldownfloat = ButtonCooldown;
        MusicButtonPositionfloat = MusicButtonPosition;
    }

    public void PlayMusic()
    {
        if (ButtonCooldown == 0)
        {
            if (ButtonOn == false)
            {
                ButtonOn = true;
                ButtonOff = false;

                MusicButtonPosition = 1;

                TextButtonOn.SetActive(true);
                TextButtonOff.SetActive(false);

                StartCoroutine(ButtonCooldownVoid());

                GameStatusScript.MusicOn = 1;
            }
        }
    }

    public void StopMusic()
    {
        if (ButtonCooldown == 0)
        {
            // A second StopMusic without a PlayMusic in between changes nothing.
            if (ButtonOff == false)
            {
                ButtonOn = false;
                ButtonOff = true;

                MusicButtonPosition = 0;

                TextButtonOn.SetActive(false);
                TextButtonOff.SetActive(true);

                StartCoroutine(ButtonCooldownVoid());

                GameStatusScript.MusicOn = 0;
            }
        }
    }

    public IEnumerator ButtonCooldownVoid()
    {
        ButtonCooldown = 1;

        yield return new WaitForSeconds(0.5f);

        ButtonCooldown = 0;
    }
}
