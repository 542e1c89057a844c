/*
 * Runs the pre-game menu as a three-step sequence: choose a player, then a stage, then an enemy
 * panel, after which the start button appears and loads the item selection scene. Start clears the
 * stored player and stage choices and shows only the player panel. Each choice button writes its
 * number into GameStatusScript, moves to the next panel and plays the confirm sound. Locked
 * choices (player 3, stages D to F, panels 2 and 3) play the refusal sound instead and stay on the
 * current panel until their purchase flag is 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class StartGameSceneScript : MonoBehaviour
{
    public GameObject PanelPlayerSelect;
    public GameObject PanelStagesSelect;
    public GameObject PanelEnemiesSelect;
    public GameObject StartButtonSelect;
    public AudioSource audioSource;
    public AudioClip soundSelected;
    public AudioClip soundCannotSelected;
    void Start()
    {
        GameStatusScript.PlayerSelected = 0;
        GameStatusScript.StageSelected = 0;
        PanelPlayerSelect.SetActive(true);
        PanelStagesSelect.SetActive(false);
        PanelEnemiesSelect.SetActive(false);
        StartButtonSelect.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Each of these three methods shows exactly one of the four objects, so panels never overlap.
    /// Any change to the flow should keep all four SetActive calls in each method.
    /// </summary>
    public void PlayerSelected()
    {
        PanelPlayerSelect.SetActive(false);
        PanelStagesSelect.SetActive(true);
        PanelEnemiesSelect.SetActive(false);
        StartButtonSelect.SetActive(false);
    }
    public void StageSelected()
    {
        PanelPlayerSelect.SetActive(false);
        PanelStagesSelect.SetActive(false);
        PanelEnemiesSelect.SetActive(true);
        StartButtonSelect.SetActive(false);
    }
    public void EnemiesSelected()
    {
        PanelPlayerSelect.SetActive(false);
        PanelStagesSelect.SetActive(false);
        PanelEnemiesSelect.SetActive(false);
        StartButtonSelect.SetActive(true);
    }
    public void StartGame()
    {
        SoundSelectedVoid();
        // The scene is loaded by name, so ItemSelectScene must be in the build's scene list.
        SceneManager.LoadScene("ItemSelectScene");
    }
    public void PlayerA()
    {
        // Players are stored as 1 to 3 and stages as 1 to 6, following the order of the buttons.
        GameStatusScript.PlayerSelected = 1;
        PlayerSelected();
        SoundSelectedVoid();
    }
    public void PlayerB()
    {
        GameStatusScript.PlayerSelected = 2;
        PlayerSelected();
        SoundSelectedVoid();
    }
    public void PlayerC()
    {
        // Player 3 needs the store purchase. Without it the menu stays on the player panel, and
        // PlayerSelected keeps whatever value it already had.
        if (GameStatusScript.Player3Purchased == 1)
        {
            GameStatusScript.PlayerSelected = 3;
            PlayerSelected();
            SoundSelectedVoid();
        }
        else
        {
            SoundCannotSelectedVoid();
        }
    }
    public void StageA()
    {
        GameStatusScript.StageSelected = 1;
        StageSelected();
        SoundSelectedVoid();
    }
    public void StageB()
    {
        GameStatusScript.StageSelected = 2;
        StageSelected();
        SoundSelectedVoid();
    }
    public void StageC()
    {
        GameStatusScript.StageSelected = 3;
        StageSelected();
        SoundSelectedVoid();
    }
    public void StageD()
    {
        if (GameStatusScript.StageDPurchased == 1)
        {
            GameStatusScript.StageSelected = 4;
            StageSelected();
            SoundSelectedVoid();
        }
        else
        {
            SoundCannotSelectedVoid();
        }
    }
    public void StageE()
    {
        if (GameStatusScript.StageEPurchased == 1)
        {
            GameStatusScript.StageSelected = 5;
            StageSelected();
            SoundSelectedVoid();
        }
        else
        {
            SoundCannotSelectedVoid();
        }
    }
    public void StageF()
    {
        if (GameStatusScript.StageFPurchased == 1)
        {
            GameStatusScript.StageSelected = 6;
            StageSelected();
            SoundSelectedVoid();
        }
        else
        {
            SoundCannotSelectedVoid();
        }
    }
    /// <summary>
    /// Panel 1 is always available; panels 2 and 3 are locked the same way as the purchasable
    /// stages.
    /// </summary>
    public void Panel1()
    {
        GameStatusScript.PanelSelected = 1;
        EnemiesSelected();
        SoundSelectedVoid();
    }
    public void Panel2()
    {
        if (GameStatusScript.Panel2Purchased == 1)
        {
            GameStatusScript.PanelSelected = 2;
            EnemiesSelected();
            SoundSelectedVoid();
        }
        else
        {
            SoundCannotSelectedVoid();
        }
    }
    public void Panel3()
    {
        if (GameStatusScript.Panel3Purchased == 1)
        {
            GameStatusScript.PanelSelected = 3;
            EnemiesSelected();
            SoundSelectedVoid();
        }
        else
        {
            SoundCannotSelectedVoid();
        }
    }
    void SoundSelectedVoid()
    {
        // Both sound helpers share one AudioSource, so a new sound replaces any that is still
        // playing.
        audioSource.clip = soundSelected;
        audioSource.Play();
    }
    void SoundCannotSelectedVoid()
    {
        audioSource.clip = soundCannotSelected;
        audioSource.Play();
    }
    public void Player3ShowIcono()
    {

    }
}
