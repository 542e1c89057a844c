/*
 * Keeps the game's shared state in public static float fields, most used as 0/1 flags, so any
 * script can read or change it through the class name without holding a reference. Awake loads the
 * saved purchase flags and the canLoad flag into those statics before any Start runs. Each
 * FixedUpdate then copies a subset of the statics into public instance fields, which Unity shows
 * in the Inspector. Setting SaveGame to 1 anywhere requests one save on the next FixedUpdate, and
 * Saving clears the flag afterwards.
 */
using UnityEngine;

public class GameStatusScript : MonoBehaviour
{
    /// <summary>
    /// Reference that Awake and Start compare against this object before calling DontDestroyOnLoad,
    /// so the object and its loaded state survive scene changes.
    /// </summary>
    GameStatusScript gameStatusScript;  

    
    // Parameters that initialice the player

    public static float playerHP;
    /// <summary>
    /// Static fields hold one value for the whole program, shared by every instance and read
    /// directly by other scripts, as the gallery screen does with the Gallery purchase flags.
    /// </summary>
    public static float playerArmor;
    public static float playerScore;
    public static float playerExperience;
    public static float playerLevel;
    public static float playerStage;
    public static float playerAttack;
    public static float playerDefense;
    public static float playerMunition;
    public static float playerMunitionType;
    public static float playerPositionX;
    public static float playerPositionY;
    public static float OnStage;
    public static float MoveStages;
    public static float UnlockGalleryV2;
    public static float canLoad;
    public static float NewGame;
    public static float PlayerNextLevel;
    public static float MunitionActive;
    public static float MaxMunitionActive;
    public static float OrbesPoints;
    public static float HPMejora;
    public static float DefMejora;
    public static float ATKMejora;
    public static float BulletMejora;
    public static float bossA;
    public static float bossCV2;
    public static float bossBV2;
    public static float bossBonusV2;
    public static float bossSlimeV2;
    public static float Costume;
    public static float CostumeDress;
    public static float KeyCostumeDress;
    public static float KeyLockerCostumeDress;
    public static float BlockedAStageA;
    public static float BlockedBStageA;
    public static float BlockedCStageA;
    public static float MiniMapZoneA;
    public static float MiniMapZoneB;
    public static float MiniMapZoneC;
    public static float MiniMapWallA;
    public static float MiniMapWallB;
    public static float MiniMapWallC;
    public static float StageCWallA;
    public static float StageCWallB;
    public static float StageCBloqueoA;
    public static float WRA;
    public static float WRB;
    public static float WRC;
    public static float WRD;
    public static float ClearLevelScore;
    public static float ClearLevelExp;
    public static float PlayerSelected;
    public static float StageSelected;
    public static float PanelSelected;


    /// <summary>
    /// Per-instance mirrors of the statics. Only the fields copied in FixedUpdate are refreshed;
    /// the player-stat mirrors here are not assigned anywhere in this file.
    /// </summary>
    public float playerHPfloat;
    public float playerArmorfloat;
    public float playerScorefloat;
    public float playerExperiencefloat;
    public float playerLevelfloat;
    public float playerStagefloat;
    public float playerAttackfloat;
    public float playerDefensefloat;
    public float playerMunitionfloat;
    public float playerMunitionTypefloat;
    public float playerPositionXfloat;
    public float playerPositionYfloat;
    public float OnStagefloat;
    public float MoveStagesfloat;
    public float unlockGalleryV2float;
    public float canLoadfloat;

    /// <summary>
    /// Save trigger: a value of exactly 1 makes the next FixedUpdate call Saving, which resets it
    /// to 0, so one request produces one save.
    /// </summary>
    public static float SaveGame;
    public float SaveGamefloat;

    /// <summary>
    /// Set to 1 by Loading; nothing in this file resets it.
    /// </summary>
    public static float Loaded;
    public float Loadedfloat;
    public float NewGamefloat;

    public float BossSlimefloat;

    public float PlayerNextLevelfloat;
    public float MunitionActivefloat;
    public float MaxMunitionActivefloat;
    public float OrbesPointsfloat;


    public float HPMejorafloat;
    public float DefMejorafloat;
    public float ATKMejorafloat;
    public float BulletMejorafloat;

    public float bossAfloat;
    public float bossCV2float;
    public float bossBV2float;
    public float bossBonusV2float;
    public float bossSlimeV2float;
    public float Costumefloat;
    public float CostumeDressfloat;
    public float KeyCostumeDressfloat;
    public float KeyLockerCostumeDressfloat;
    public float BlockedAStageAfloat;
    public float BlockedBStageAfloat;
    public float BlockedCStageAfloat;
    
    public float MiniMapZoneAfloat;
    public float MiniMapZoneBfloat;
    public float MiniMapZoneCfloat;
    
    public float MiniMapWallAfloat;
    public float MiniMapWallBfloat;
    public float MiniMapWallCfloat;
    public float StageCWallAfloat;
    public float StageCWallBfloat;
    public float StageCBloqueoAfloat;
    public float WRAfloat;
    public float WRBfloat;
    public float WRCfloat;
    public float WRDfloat;
    
    public float ClearLevelScorefloat;
    public float ClearLevelExpfloat;
    public float PlayerSelectedfloat;

    public float StageSelectedfloat;
    public float PanelSelectedfloat;
    
    



    // Parameters that initialice the shop


    public static float Player3Purchased;
    /// <summary>
    /// Shop state restored by Loading. The Gallery flags are compared to exactly 1 and 0 by the
    /// gallery screen, so other values leave its icons unchanged.
    /// </summary>
    public static float StageDPurchased;
    public static float StageEPurchased;
    public static float StageFPurchased;
    public static float Panel2Purchased;
    public static float Panel3Purchased;
    public static float OrbeRecoveryPurchased;
    public static float MunitionTypePurchased;
    public static float MunitionAmountPurchased;
    public static float OrbeEXPPurchased;
    public static float EXPProduccionPurchased;
    public static float EnemySpeedPurchased;
    public static float PlayerSpeedPurchased;
    public static float RecoveryZonePurchased;
    public static float ShieldPurchased;
    public static float Enemy2SelectPurchased;
    public static float Enemy3SelectPurchased;
    public static float PlayerALevelPurchased;
    public static float PlayerBLevelPurchased;
    public static float PlayerCLevelPurchased;
    public static float GalleryAPurchased;
    public static float GalleryBPurchased;
    public static float GalleryCPurchased;
    public static float GalleryStagesPurchased;
    public static float ItemASelected;
    public static float ItemBSelected;
    public static float ItemCSelected;
    public static float ItemDSelected;
    public static float ItemESelected;
    public static float ItemFSelected;
    public static float ItemGSelected;
    public static float ItemHSelected;
    public static float ItemISelected;
    /// <summary>
    /// Set to 1 in Start on every launch; Loading does not restore it.
    /// </summary>
    public static float MusicOn;

    

    
    public float Player3Purchasedfloat;
    public float StageDPurchasedfloat;
    public float StageEPurchasedfloat;
    public float StageFPurchasedfloat;
    public float Panel2Purchasedfloat;
    public float Panel3Purchasedfloat;
    public float OrbeRecoveryPurchasedfloat;
    public float MunitionTypePurchasedfloat;
    public float MunitionAmountPurchasedfloat;
    public float OrbeEXPPurchasedfloat;
    public float EXPProduccionPurchasedfloat;
    public float EnemySpeedPurchasedfloat;
    public float PlayerSpeedPurchasedfloat;
    public float RecoveryZonePurchasedfloat;
    public float ShieldPurchasedfloat;
    public float Enemy2SelectPurchasedfloat;
    public float Enemy3SelectPurchasedfloat;
    public float PlayerALevelPurchasedfloat;
    public float PlayerBLevelPurchasedfloat;
    public float PlayerCLevelPurchasedfloat;
    public float GalleryAPurchasedfloat;
    public float GalleryBPurchasedfloat;
    public float GalleryCPurchasedfloat;
    public float GalleryStagesPurchasedfloat;
    public float ItemASelectedfloat;
    public float ItemBSelectedfloat;
    public float ItemCSelectedfloat;
    public float ItemDSelectedfloat;
    public float ItemESelectedfloat;
    public float ItemFSelectedfloat;
    public float ItemGSelectedfloat;
    public float ItemHSelectedfloat;
    public float ItemISelectedfloat;
    public float MusicOnfloat;



    

    /// <summary>
    /// Awake runs before any Start in the loaded scene, so other scripts' Start methods already see
    /// the loaded purchase flags.
    /// </summary>
    void Awake()
    {
        
        if(gameStatusScript == null)
        {
            gameStatusScript = this;
            DontDestroyOnLoad(gameObject);
        }
        else if(gameStatusScript != this)
        {
            Destroy(gameObject);
        }
        // Loading runs even when the branch above has just called Destroy, because Destroy takes
        // effect only at the end of the frame.
        Loading();
        
        

    }
    /// <summary>
    /// Repeats the same keep-alive check as Awake, then applies defaults that are not part of the
    /// loaded data.
    /// </summary>
    private void Start() {

        if(gameStatusScript == null)
        {
            gameStatusScript = this;
            DontDestroyOnLoad(gameObject);
        }
        else if(gameStatusScript != this)
        {
            Destroy(gameObject);
        }
        // Runs after Loading, so whatever the save file held, music starts on.
        MusicOn = 1;
        
    }
    /// <summary>
    /// Runs on each physics step, not each rendered frame, so mirrors and the save check can lag
    /// input by up to one fixed timestep.
    /// </summary>
    private void FixedUpdate() {

        MusicOnfloat = MusicOn;

        ItemASelectedfloat = ItemASelected;
        ItemBSelectedfloat = ItemBSelected;
        ItemCSelectedfloat = ItemCSelected;
        ItemDSelectedfloat = ItemDSelected;
        ItemESelectedfloat = ItemESelected;
        ItemFSelectedfloat = ItemFSelected;
        ItemGSelectedfloat = ItemGSelected;
        ItemHSelectedfloat = ItemHSelected;
        ItemISelectedfloat = ItemISelected;



        ClearLevelScorefloat = ClearLevelScore;
        ClearLevelExpfloat = ClearLevelExp;
        canLoadfloat = canLoad;

        // Copied before the check, so for the step that triggers a save the mirror still reads 1
        // even though Saving sets the static to 0.
        SaveGamefloat = SaveGame;

        // Exact float comparison: only a value of exactly 1 triggers the save.
        if(SaveGame == 1f)
        {
            // The fields copied above are already current when Saving receives this instance; the
            // purchase mirrors below are copied afterwards, so during a save they still hold the
            // previous step's values.
            Saving();
        }

        NewGamefloat = NewGame;
        PlayerSelectedfloat = PlayerSelected;
        StageSelectedfloat = StageSelected;
        PanelSelectedfloat = PanelSelected;

        Player3Purchasedfloat = Player3Purchased;
        StageDPurchasedfloat = StageDPurchased;
        StageEPurchasedfloat = StageEPurchased;
        StageFPurchasedfloat = StageFPurchased;
        Panel2Purchasedfloat = Panel2Purchased;
        Panel3Purchasedfloat = Panel3Purchased;
        OrbeRecoveryPurchasedfloat = OrbeRecoveryPurchased;
        MunitionTypePurchasedfloat = MunitionTypePurchased;
        MunitionAmountPurchasedfloat = MunitionAmountPurchased;
        OrbeEXPPurchasedfloat = OrbeEXPPurchased;
        EXPProduccionPurchasedfloat = EXPProduccionPurchased;
        EnemySpeedPurchasedfloat = EnemySpeedPurchased;
        PlayerSpeedPurchasedfloat = PlayerSpeedPurchased;
        RecoveryZonePurchasedfloat = RecoveryZonePurchased;
        ShieldPurchasedfloat = ShieldPurchased;
        Enemy2SelectPurchasedfloat = Enemy2SelectPurchased;
        Enemy3SelectPurchasedfloat = Enemy3SelectPurchased;
        PlayerALevelPurchasedfloat = PlayerALevelPurchased;
        PlayerBLevelPurchasedfloat = PlayerBLevelPurchased;
        PlayerCLevelPurchasedfloat = PlayerCLevelPurchased;
        GalleryAPurchasedfloat = GalleryAPurchased;
        GalleryBPurchasedfloat = GalleryBPurchased;
        GalleryCPurchasedfloat = GalleryCPurchased;
        GalleryStagesPurchasedfloat = GalleryStagesPurchased;

        


        
    }

    public void PassFloat()
    {

    }

    

    

    

    

    public void PassFloatsToPlayer()
    {


    }

    /// <summary>
    /// Can also be called directly; either way it clears the SaveGame request so FixedUpdate does
    /// not save again on the next step.
    /// </summary>
    public void Saving()
    {
        // Passes the component instance itself rather than the statics, so the save routine reads
        // whatever that instance exposes at this moment.
        DungeonSaveLoadData.SaveGameData(this);
        SaveGame = 0;
        Debug.Log("saving");
    }

    /// <summary>
    /// Only canLoad and the shop purchase flags are restored here; player stats, stage and boss
    /// fields keep their current values.
    /// </summary>
    public void Loading()
    {
        Loaded = 1;

        


        // Precondition: LoadGameData must return a non-null GameStatus, otherwise the field reads
        // below throw a NullReferenceException inside Awake.
        GameStatus data = DungeonSaveLoadData.LoadGameData();


        
        // Each static takes the stored value as is, so a value other than 0 or 1 in the data
        // carries straight through to the flag checks elsewhere.
        canLoad = data.CanLoad;

        Player3Purchased = data.Player3Purchased;
        StageDPurchased = data.StageDPurchased;
        StageEPurchased = data.StageEPurchased;
        StageFPurchased = data.StageFPurchased;
        Panel2Purchased = data.Panel2Purchased;
        Panel3Purchased = data.Panel3Purchased;
        OrbeRecoveryPurchased = data.OrbeRecoveryPurchased;
        MunitionTypePurchased = data.MunitionTypePurchased;
        MunitionAmountPurchased = data.MunitionAmountPurchased;
        OrbeEXPPurchased = data.OrbeEXPPurchased;
        EXPProduccionPurchased = data.EXPProduccionPurchased;
        EnemySpeedPurchased = data.EnemySpeedPurchased;
        PlayerSpeedPurchased = data.PlayerSpeedPurchased;
        RecoveryZonePurchased = data.RecoveryZonePurchased;
        ShieldPurchased = data.ShieldPurchased;
        Enemy2SelectPurchased = data.Enemy2SelectPurchased;
        Enemy3SelectPurchased = data.Enemy3SelectPurchased;
        PlayerALevelPurchased = data.PlayerALevelPurchased;
        PlayerBLevelPurchased = data.PlayerBLevelPurchased;
        PlayerCLevelPurchased = data.PlayerCLevelPurchased;
        GalleryAPurchased = data.GalleryAPurchased;
        GalleryBPurchased = data.GalleryBPurchased;
        GalleryCPurchased = data.GalleryCPurchased;
        GalleryStagesPurchased = data.GalleryStagesPurchased;


    }
}
