/*
 * Sets up stage 2: it publishes the stage number, shows the title for 3s and holds
 * TransitionScript.StartStages at 1 for 0.1s. After that, each physics tick mirrors its statics
 * and flags the bonus-game event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageBV2Script : MonoBehaviour
{
    public static float OnStage;
    public float OnStagefloat;
    public static float EventStage;
    public float EventStagefloat;

    public GameObject StageName;

    void Start()
    {   
        StageName.SetActive(true);
        
        EventStage = 0f;
        EventStagefloat = EventStage;

        OnStage = 2f;
        OnStagefloat = OnStage;
        GameStatusScript.playerStage = OnStagefloat;

        Invoke("StageNameCooldown", 3f);

        TransitionScript.StartStages = 1f;
        Invoke("StartGameTransition", 0.1f);

    }
    
    // Method for the Update 
    void FixedUpdate()
    {   
        EventStagefloat = EventStage;
        OnStagefloat = OnStage;
//Bonus Game
        if(PlayerScript.OnHG == 1f)
        {
            // While PlayerScript.OnHG is 1, EventStage and ToEvent are set to 1 every tick.
            EventStage = 1f;
            PlayerScript.ToEvent = 1f;
        }
    }

    void StartGameTransition()
    {
        TransitionScript.StartStages = 0f;
    }

    void StageNameCooldown()
    {
        StageName.SetActive(false);
    }
}
