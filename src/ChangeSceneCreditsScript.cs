/*
 * When the player enters this trigger, sets PlayerScript.ToEvent to 1 and loads CreditsScene half
 * a second later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeSceneCreditsScript : MonoBehaviour
{
    public BoxCollider2D Colaider;
    public static float ClearLevel;
    public float ClearLevelfloat;
    void Start()
    {
        ClearLevel=0f;
    }

    void Update()
    {
        ClearLevelfloat=ClearLevel;
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.CompareTag("Player") && ClearLevel==0)
        {
            PlayerScript.ToEvent=1;
            Invoke("GoToCreditsScene" , 0.5f);
            // Stays 1 until Start resets it, so entering again does not queue another load.
            ClearLevel=1;
        }
    }
    void GoToCreditsScene()
    {
        SceneManager.LoadScene("CreditsScene");
    }
}
