/*
 * Sets up stage 8: it holds TransitionScript.StartStages at 1 until StartGameTransition clears it
 * 0.1s later, publishes 8 as GameStatusScript.playerStage and hides the stage title after 3s.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageBonusPassageBScript : MonoBehaviour
{
    public static float OnStage;
    public float OnStagefloat;
    public static float EventStage;
    public float EventStagefloat;

    public static float StartBattle;
    public float StartBattlefloat;

    public GameObject StageName;

    void Start()
    {   
        TransitionScript.StartStages = 1f;
        StageName.SetActive(true);

        EventStage = 0f;
        EventStagefloat = EventStage;

        OnStage = 8f;
        OnStagefloat = OnStage;
        GameStatusScript.playerStage = OnStagefloat;
        Invoke("StageNameCooldown", 3f);

        Invoke("StartGameTransition", 0.1f);
        GameStatusScript.playerStage = 8f;

    }
    
    // Method for the Update 
    void FixedUpdate()
    {   
        // Copies the statics into the public instance fields each tick.
        EventStagefloat = EventStage;
        OnStagefloat = OnStage;
    }
    void StageNameCooldown()
    {
        StageName.SetActive(false);
    }
    void StartGameTransition()
    {
        TransitionScript.StartStages = 0f;
    }
}
