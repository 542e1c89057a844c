/*
 * Sets up stage 7 and keeps the boss, its entry collider and a key drop in line with flags in
 * GameStatusScript. Start shows the boss and its collider only when bossBV2 is 0. Each physics
 * tick re-asserts stage 7, and once bossBV2 is 1 it hides the boss and shows the key drop until
 * KeyLockerCostumeDress becomes 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageBonusPassageAScript : MonoBehaviour
{
    public static float OnStage;
    public float OnStagefloat;
    public static float EventStage;
    public float EventStagefloat;

    public static float StartBattle;
    public float StartBattlefloat;

    public GameObject StageName;
    
    //Colliders
    public GameObject BossBV2Prefab;
    public GameObject ToStageBossBCollider;
    public GameObject KeyCostumeLockerDropPrefab;

    void Start()
    {   
        // Hidden first, then shown again below only when bossBV2 is 0; for any other value it
        // stays hidden.
        ToStageBossBCollider.SetActive(false);
        TransitionScript.StartStages = 1f;
        StageName.SetActive(true);

        EventStage = 0f;
        EventStagefloat = EventStage;

        OnStage = 7f;
        OnStagefloat = OnStage;
        GameStatusScript.playerStage = OnStagefloat;
        Invoke("StageNameCooldown", 3f);

        Invoke("StartGameTransition", 0.1f);
        GameStatusScript.playerStage = 7f;

        if(GameStatusScript.bossBV2 == 1f)
        {
            BossBV2Prefab.SetActive(false);
            ToStageBossBCollider.SetActive(false);
            
        }
         if(GameStatusScript.bossBV2 == 0f)
        {
            BossBV2Prefab.SetActive(true);
            ToStageBossBCollider.SetActive(true);
        }

    }
    
    // Method for the Update 
    void FixedUpdate()
    {   
        // Stage 7 is rewritten to both GameStatusScript fields on every tick.
        GameStatusScript.playerStage = 7f;
        GameStatusScript.OnStage = 7f;
        EventStagefloat = EventStage;
        OnStagefloat = OnStage;

        // FixedUpdate never sets ToStageBossBCollider, so within this class its state from Start
        // holds.
        if(GameStatusScript.bossBV2 == 1f)
        {
            BossBV2Prefab.SetActive(false);
        }
         if(GameStatusScript.bossBV2 == 0f)
        {
            BossBV2Prefab.SetActive(true);
            KeyCostumeLockerDropPrefab.SetActive(false);
        }
        // The key drop appears only after bossBV2 is 1 and while KeyLockerCostumeDress is 0.
        if(GameStatusScript.bossBV2 == 1f)
        {
            if(GameStatusScript.KeyLockerCostumeDress == 0f)
            {
                KeyCostumeLockerDropPrefab.SetActive(true);
            }
        }
        if(GameStatusScript.bossBV2 == 1f)
        {
            if(GameStatusScript.KeyLockerCostumeDress == 1f)
            {
                KeyCostumeLockerDropPrefab.SetActive(false);
            }
        }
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
