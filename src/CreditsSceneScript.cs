/*
 * Runs the credits sequence. It sets TransitionScript.StartStages to 1 for 0.1 seconds, waits 3.5
 * seconds, sets TransitionScript.ExitPanel to 1 for 0.1 seconds the same way, then loads MainMenu
 * about 3.8 seconds after start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditsSceneScript : MonoBehaviour
{
    public GameObject TextA;
    public GameObject TextB;
    public GameObject TextC;
    public GameObject TextD;
    public GameObject BGCGEnding;
    public GameObject TextEnding;
    public AudioSource audioSource;
    public AudioClip CreditsSound;
    
    void Start()
    {
        StartCoroutine(GiveCredits());
    }

    void FixedUpdate()
    {

    }
    void PlayMelodyVoid()
    {
        audioSource.clip=CreditsSound;
        audioSource.Play();
    }
    IEnumerator GiveCredits()
    {
        // Each flag goes back to 0 after 0.1 seconds, so it reads 1 only for that span.
        TransitionScript.StartStages=1;
        yield return new WaitForSeconds(0.1f);
        TransitionScript.StartStages=0;
        yield return new WaitForSeconds(3.5f);
        TransitionScript.ExitPanel=1;
        yield return new WaitForSeconds(0.1f);
        TransitionScript.ExitPanel=0;
        yield return new WaitForSeconds(0.1f);
        SceneManager.LoadScene("MainMenu");
    }
    void ChangeScene()
    {
    }
}
