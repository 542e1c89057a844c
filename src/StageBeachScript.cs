/*
 * Runs the beach stage. At start it shows the stage name for 3 seconds, records stage 1 in
 * GameStatusScript, raises the transition flag for 0.1 seconds and clears the new-game flag after
 * the same delay. Each physics step it switches between the upper and lower grid objects using the
 * beach trigger flags. SetItemType turns on each item whose store purchase flag is 1, and
 * DeactiveItems turns all six off.
 */
using UnityEngine;

public class StageBeachScript : MonoBehaviour
{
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
    ItemTypeF;
    public GameObject GridUpper,//Altura 1
    GridLower;//Altura 2

    void Start()
    {
        StageName.SetActive(true);
        EventStage = 0;
        EventStagefloat = EventStage;
        OnStage = 1;
        OnStagefloat = OnStage;
        GameStatusScript.playerStage = OnStagefloat;
        Invoke("StageNameCooldown", 3f);
        
        TransitionScript.StartStages = 1f;
        Invoke("StartGameTransition", 0.1f);

        Invoke("StartNewGame", 0.1f);
    }
    private void FixedUpdate()
    {
        EventStagefloat = EventStage;
        OnStagefloat = OnStage;

        // If Upper and Lower are both 1 in the same step, the lower check runs last, so the lower
        // grid ends up active.
        if (BeachUpperScript.Upper == 1)
        {
            GridUpper.SetActive(true);
            GridLower.SetActive(false);
        }
        if (BeachLowerScript.Lower == 1)
        {
            GridLower.SetActive(true);
            GridUpper.SetActive(false);
        }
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
    void DeactiveItems()
    {
        ItemTypeA.SetActive(false);
        ItemTypeB.SetActive(false);
        ItemTypeC.SetActive(false);
        ItemTypeD.SetActive(false);
        ItemTypeE.SetActive(false);
        ItemTypeF.SetActive(false);
    }
    /// <summary>
    /// This only activates items: an item whose flag is 0 keeps its current state. Calling
    /// DeactiveItems first gives a set that matches the purchases exactly.
    /// </summary>
    void SetItemType()
    {
        if (GameStatusScript.OrbeRecoveryPurchased == 1)//Para que los items aparezcan dependiendo de la comprar que hayas hecho en la tienda.
        {
            ItemTypeA.SetActive(true);
        }
        if (GameStatusScript.RecoveryZonePurchased == 1)
        {
            ItemTypeB.SetActive(true);
        }
        if (GameStatusScript.MunitionTypePurchased == 1)
        {
            ItemTypeC.SetActive(true);
        }
        if (GameStatusScript.MunitionAmountPurchased == 1)
        {
            ItemTypeD.SetActive(true);
        }
        if (GameStatusScript.OrbeEXPPurchased == 1)
        {
            ItemTypeE.SetActive(true);
        }
        if (GameStatusScript.EXPProduccionPurchased == 1)
        {
            ItemTypeF.SetActive(true);
        }
    }
    void ChoicedPlayer()
    {

    }
}
