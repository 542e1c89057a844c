/*
 * Loads saved game data, shows the menu, and 0.1 s later moves straight on to the StageA3 scene.
 * Its other public methods load StartGameScene, play the select or cannot-select clip, or hide the
 * menu panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class MainMenuScript : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip soundSelect;
    public AudioClip soundCannotSelect;
    public GameObject GalleryUnlockedText;
    public GameObject MenuInterfaz;

    public GameObject NumberPrefab;
    public Transform SpawnNumber;

    public GameObject TittleV2Text;

    void Awake()
    {
       
       
    }


    void Start()
    {
        DungeonSaveLoadData.LoadGameData();
        MenuInterfaz.SetActive(true);


        // Invoke finds the method by its name string, so renaming StartGame silently stops this
        // call.
        Invoke("StartGame", 0.1f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void StartGame()
    {

        SceneManager.LoadScene("StageA3");
    }

    public void LoadingScene()
    {

        SceneManager.LoadScene("StartGameScene");

    }


    public void Selected()
    {
        // Both sounds share one AudioSource, so a new clip cuts off any sound still playing.
        audioSource.clip = soundSelect;
        audioSource.Play();

    }

    public void CantSelect()
    {
        audioSource.clip = soundCannotSelect;
        audioSource.Play();

    }
    public void Transition()
    {
        MenuInterfaz.SetActive(false);
    }

}
