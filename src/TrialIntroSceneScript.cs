using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows the intro for 2.5 seconds, then loads MainMenu.
/// </summary>
public class TrialIntroSceneScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Invoke("LoadScene", 2.5f);
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void LoadScene()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
