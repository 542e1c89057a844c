/*
 * Plays full-screen fades by stepping the alpha of one UI image through fixed values inside
 * coroutines. Other code asks for a fade by setting a static flag to 1, and FixedUpdate polls
 * those flags and starts the matching coroutine. Each coroutine sets PlayerScript.ToEvent to 1.
 * Only the new-game and start-stages fades set it back to 0. The RGB part of the color never
 * changes, so only the opacity moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TransitionScript : MonoBehaviour
{
    public GameObject TransitionImage;

    public Image TransitionSprite;

    /// <summary>
    /// Static request flag: 1 starts the clear-level fade. One value is shared by every
    /// TransitionScript instance.
    /// </summary>
    public static float ClearLevel;

    /// <summary>
    /// Copy of ClearLevel refreshed each physics step; a public instance field shows in the
    /// Inspector, a static does not.
    /// </summary>
    public float ClearLevelfloat;

    public static float ExitPanel;

    public float ExitPanelfloat;

    public static float StartStages;

    public float StartStagesfloat;

    // Start is called before the first frame update
    void Start()
    {
        // StartStages is not reset here, so a value of 1 already set still triggers its fade.
        ClearLevel = 0f;

        ExitPanel = 0f;

        TransitionImage.SetActive(false);
    }

    private void FixedUpdate()
    {
        ClearLevelfloat = ClearLevel;

        ExitPanelfloat = ExitPanel;

        StartStagesfloat = StartStages;

        // The coroutines never reset these flags, so one is started on every physics step while a
        // flag stays 1; the requester must return it to 0 for a single run.
        if (ClearLevel == 1)
        {
            StartCoroutine(TransitionClearLevel());
        }

        if (ExitPanel == 1)
        {
            StartCoroutine(TransitionExitPanel());
        }

        if (StartStages == 1)
        {
            StartCoroutine(TransitionStartStages());
        }
    }

    void ClearTransition()
    {
        ClearLevel = 0f;

        ExitPanel = 0f;
    }

    /// <summary>
    /// Fades out from fully opaque: 0.5 s opaque, five alpha steps 0.1 s apart, 0.2 s at zero, then
    /// the image is hidden and ToEvent returns to 0, about 1.2 s in all.
    /// </summary>
    IEnumerator TransitionNewGame()
    {

        TransitionImage.SetActive(true); 

        PlayerScript.ToEvent = 1f;

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 1f);

        yield return new WaitForSeconds(0.5f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.92156863f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.74509805f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.5294118f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.3137255f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.09803922f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0f);

        yield return new WaitForSeconds(0.2f);

        TransitionImage.SetActive(false);

        PlayerScript.ToEvent = 0f;

    }

    /// <summary>
    /// Fades in and back out: alpha rises from 0 to 1 over about 0.6 s, holds 0.5 s, then falls
    /// over 0.4 s before the image is hidden. ToEvent is left at 1.
    /// </summary>
    IEnumerator TransitionClearLevel()
    {

        PlayerScript.ToEvent = 1f;

        // Alpha is zeroed before activation so the image does not first appear at an opacity left
        // by an earlier fade.
        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0f);

        yield return new WaitForSeconds(0.1f);

        TransitionImage.SetActive(true);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.19607843f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.3529412f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.5294118f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.7254902f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.88235295f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 1f);

        yield return new WaitForSeconds(0.5f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.88235295f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.7254902f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.50980395f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.27450982f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0f);

        TransitionImage.SetActive(false);

    }

    /// <summary>
    /// Fades in only: the image is activated, then alpha climbs from 0 to 1 in 0.1 s steps, holds
    /// 0.5 s and the image is hidden while still opaque. ToEvent is left at 1.
    /// </summary>
    IEnumerator TransitionExitPanel()
    {

        PlayerScript.ToEvent = 1f;

        TransitionImage.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.09803922f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.3137255f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.5294118f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.74509805f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.92156863f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 1f);

        yield return new WaitForSeconds(0.5f);

        // The stored color keeps alpha 1 after hiding, so a later coroutine that activates before
        // setting a color shows it opaque at first.
        TransitionImage.SetActive(false);
    }

    /// <summary>
    /// Same fade-out as TransitionNewGame, but the image is active for 0.2 s before its color is
    /// forced opaque, so it keeps its previous color for that span.
    /// </summary>
    IEnumerator TransitionStartStages()
    {

        TransitionImage.SetActive(true);

        PlayerScript.ToEvent = 1f;

        yield return new WaitForSeconds(0.2f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 1f);

        yield return new WaitForSeconds(0.5f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.92156863f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.74509805f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.5294118f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.3137255f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0.09803922f);

        yield return new WaitForSeconds(0.1f);

        TransitionSprite.color = new Color(0.16862746f, 0.16470589f, 0.16470589f, 0f);

        yield return new WaitForSeconds(0.2f);

        TransitionImage.SetActive(false);

        PlayerScript.ToEvent = 0f;

    }

}
