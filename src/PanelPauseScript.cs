/*
 * Holding space opens the pause panel, but only when the save panel, defeat, store and level-clear
 * states are all inactive. Pausing freezes time and sets PlayerScript.ToEvent, and the button
 * handlers undo this. CanPause acts as a lock: it is 1 at start and after each pause. StartPause
 * returns it to 0; Start schedules that call after 3 seconds, and the resume handlers call it
 * directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PanelPauseScript : MonoBehaviour
{

    public GameObject PanelPause;
    public AudioSource audioSource;
    public AudioClip soundPause;
    public static bool Paused;
    public static float OnMap;
    public static float CanPause;
    void Start()
    {
        // timeScale carries over between scene loads, so it is reset here.
        Time.timeScale = 1;
        PanelPause.SetActive(false);
        Paused = false;
        CanPause = 1;
        Invoke("StartPause", 3);
        
    }
    private void FixedUpdate()
    {
        if (Input.GetKey("space") && Paused == false && PanelSaveScript.OnSavePanel == 0f && PlayerScript.Defeated == false && PlayerScript.OnStore == false && PlayerScript.ClearedLevel == false && PlayerScript.ClearLevel == 0 && CanPause == 0)
        {
            Paused = true;
            PanelPause.SetActive(true);
            CanPause = 1;
            PausedGame();
        }

    }
    public void PausedGame()
    {
        PlayerScript.ToEvent = 1f;
        // With timeScale at 0, FixedUpdate stops running, so resuming happens only through the
        // button handlers.
        Time.timeScale = 0;
        audioSource.clip = soundPause;
            audioSource.Play();
        
    }
    public void ContinueButton()
    {
        Time.timeScale = 1;
        PanelPause.SetActive(false);
        PlayerScript.ToEvent = 0f;
        Paused = false;
        StartPause();
    }
    public void ToMainMenu()
    {
        Time.timeScale = 1;
        PanelPause.SetActive(false);
        PlayerScript.ToEvent = 0f;
        Paused = false;
        StartPause();
        // Invoke counts scaled time, so timeScale must be back at 1 before the 0.1 s delay can
        // elapse.
        Invoke("LoadMainMenu", 0.1f);
    }
    public void ExitGameButton()
    {
        Time.timeScale = 1;
        PlayerScript.ToEvent = 1f;
        Paused = false;
        StartPause();
        Application.Quit();
    }
    public void LoadMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }
    public void StartPause()
    {
        CanPause = 0f;
    }
}
