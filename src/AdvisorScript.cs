/*
 * Loads CreditsScene three seconds after start, or half a second after the x key is held.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdvisorScript : MonoBehaviour
{

    void Start()
    {
        Invoke("LoadScene", 3f);
    }

    void Update()
    {
        if(Input.GetKey("x"))
        {
            Invoke("LoadScene", 0.5f);
        }
    }

    void LoadScene()
    {
        SceneManager.LoadScene("CreditsScene");
    }
}
