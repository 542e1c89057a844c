/*
 * Sets up stage 1 in this variant. On every physics tick it repaints its gate and blocker sprites
 * in one shared colour and shows or hides three blocker objects from flags in GameStatusScript.
 * Start publishes the stage number, holds TransitionScript.StartStages at 1 for 0.1s, resets
 * GameStatusScript.NewGame at the same delay, and hides the stage title after 3s.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageAV2Script : MonoBehaviour
{
    /// <summary>
    /// Set to 1 in Start and mirrored into OnStagefloat each tick.
    /// </summary>
    public static float OnStage;
    public float OnStagefloat;
    public static float EventStage;
    public float EventStagefloat;

    /// <summary>
    /// Renderers recoloured every tick by ChangeColorGate and ChangeColorBloqueos.
    /// </summary>
    public SpriteRenderer GateAPrefab;
    public SpriteRenderer GateBPrefab;
    public SpriteRenderer GateCPrefab;
    public SpriteRenderer GateDPrefab;
    public SpriteRenderer GateEPrefab;
    public SpriteRenderer ObjectAPrefab;
    public SpriteRenderer ObjectBPrefab;
    public SpriteRenderer ObjectCPrefab;
    public SpriteRenderer ObjectDPrefab;
    public SpriteRenderer ObjectEPrefab;
    public SpriteRenderer GateFullOrbePrefab;
    public SpriteRenderer GateStageExtraPrefab;
    public SpriteRenderer GateStage2Prefab;

    public GameObject StageName;
    
    //Colliders

    public GameObject ObjectA;
    public GameObject ObjectB;
    public GameObject ObjectC;


    void Start()
    {   
        StageName.SetActive(true);

        EventStage = 0f;
        EventStagefloat = EventStage;

        OnStage = 1f;
        OnStagefloat = OnStage;
        GameStatusScript.playerStage = OnStagefloat;
        Invoke("StageNameCooldown", 3f);

        // StartStages stays 1 for about 0.1s, until StartGameTransition puts it back to 0.
        TransitionScript.StartStages = 1f;
        Invoke("StartGameTransition", 0.1f);

        Invoke("StartNewGame", 0.1f);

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

        // The colours are reapplied every tick, so any other change to these sprites' colours
        // lasts only until the next physics step.
        ChangeColorGate();
        ChangeColorBloqueos();
        StageABloqueos();
    }

    void StartNewGame()
	{
		GameStatusScript.NewGame = 0f;
  	}


//Bloqueo zona
    void StageABloqueos()
    {
        // For each flag, 1 shows its blocker and 0 hides it; any other value leaves the object as
        // it was.
        if(GameStatusScript.BlockedAStageA == 1f)
        {
            ObjectA.SetActive(true);
        }
        if(GameStatusScript.BlockedAStageA == 0f)
        {
            ObjectA.SetActive(false);
        }
        if(GameStatusScript.BlockedBStageA == 1f)
        {
            ObjectB.SetActive(true);
        }
        if(GameStatusScript.BlockedBStageA == 0f)
        {
            ObjectB.SetActive(false);
        }
        if(GameStatusScript.BlockedCStageA == 1f)
        {
            ObjectC.SetActive(true);
        }
        if(GameStatusScript.BlockedCStageA == 0f)
        {
            ObjectC.SetActive(false);
        }
    }
    void ZoneController()
    {
    }
//Harder Levels
    void HardEnemySpawn()
    {
    }

//Enemy's
    void EnemySpawn()
    {
    }
    void ChangeColorGate()
    {
        // One fixed opaque RGBA colour, shared by all eight gate renderers.
        Color NewColor = new Color(0.36078432f, 0.12156863f, 0.2627451f, 1f);
        GateAPrefab.color = NewColor;
        GateBPrefab.color = NewColor;
        GateCPrefab.color = NewColor;
        GateDPrefab.color = NewColor;
        GateEPrefab.color = NewColor;
        GateFullOrbePrefab.color = NewColor;
        GateStageExtraPrefab.color = NewColor;
        GateStage2Prefab.color = NewColor;
    }
    void ChangeColorBloqueos()
    {
        // Applies the same colour as ChangeColorGate to the five blocker renderers.
        Color NewColor = new Color(0.36078432f, 0.12156863f, 0.2627451f, 1f);
        ObjectAPrefab.color = NewColor; 
        ObjectBPrefab.color = NewColor; 
        ObjectCPrefab.color = NewColor; 
        ObjectDPrefab.color = NewColor; 
        ObjectEPrefab.color = NewColor; 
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
