/*
 * Sets up a stage as its scene starts. It shows the stage name for 3 seconds, records stage 1 in
 * GameStatusScript, and raises the transition flag for 0.1 seconds. On a new game it clears that
 * flag after the same delay. Each physics step it copies the static values into inspector fields.
 * When any player script reports OnHG as 1, it sets EventStage and that player's ToEvent to 1.
 */
using UnityEngine;

public class StageAV3Script : MonoBehaviour
{
    /// <summary>
    /// Static so other scripts can read it without a reference; OnStagefloat only mirrors it for
    /// the inspector.
    /// </summary>
    public static float OnStage;
    public float OnStagefloat;

    public static float EventStage;
    public float EventStagefloat;

    public GameObject StageName;
    public GameObject ItemTypeA,
    ItemTypeB,
    ItemTypeC,
    ItemTypeD,
    ItemTypeE,
    ItemTypeH;
    public GameObject EnemiesTypeA,
    EnemiesTypeB,
    EnemiesTypeC;

    void Start()
    {
        if (GameStatusScript.NewGame == 1)
        {
            Invoke("NewGameCooldown", 0.1f);
        }
        StageName.SetActive(true);
        EventStage = 0;
        EventStagefloat = EventStage;
        OnStage = 1;
        OnStagefloat = OnStage;
        GameStatusScript.playerStage = OnStagefloat;
        Invoke("StageNameCooldown", 3f);
        TransitionScript.StartStages = 1f;
        Invoke("StartGameTransition", 0.1f);
    }
    private void FixedUpdate()
    {
        EventStagefloat = EventStage;
        OnStagefloat = OnStage;

        if (PlayerAScript.OnHG == 1)
        {
            EventStage = 1;
            PlayerAScript.ToEvent = 1;//Asignados a cada script de jugador para poder consultar.
        }
        if (PlayerBScript.OnHG == 1)
        {
            EventStage = 1;
            PlayerBScript.ToEvent = 1;
        }
        if (PlayerCScript.OnHG == 1)
        {
            EventStage = 1;
            PlayerCScript.ToEvent = 1;
        }

    }
    public void NewGameCooldown()
    {
        GameStatusScript.NewGame = 0;
    }
    void StartNewGame()
    {
        GameStatusScript.NewGame = 0;
    }
    void ChangeColorGate()
    {

    }
    void StageNameCooldown()
    {
        StageName.SetActive(false);
    }
    void StartGameTransition()
    {
        TransitionScript.StartStages = 0;
    }
}
