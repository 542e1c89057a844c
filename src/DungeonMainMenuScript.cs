/*
 * Main-menu button handlers that choose a stage scene. StartGame resets GameStatusScript.Loaded
 * and loads StageA after a 0.5 s delay through Invoke; LoadGame loads the scene that matches
 * GameStatusScript.OnStage.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DungeonMainMenuScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void FixedUpdate()
    {
        
    }

    public void StartGame()
    {
        GameStatusScript.Loaded = 0f;
        Invoke("NewGame", 0.5f);
    }

    public void LoadGame()
    {
        // An OnStage value other than 1, 2 or 3 loads no scene.
        if(GameStatusScript.OnStage == 1)
        {   
            SceneManager.LoadScene("StageA");
        }

        if(GameStatusScript.OnStage == 2)
        {
            SceneManager.LoadScene("StageB");
        }

        if(GameStatusScript.OnStage == 3)
        {   
            SceneManager.LoadScene("StageC");
        }
        
    }

    public void NewGame()
    {
        SceneManager.LoadScene("StageA");
    }
}
