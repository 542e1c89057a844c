/*
 * Drives a top-down player character: each physics step it reads the arrow keys and the z, c and x
 * keys, sets Rigidbody2D velocity and Animator flags, fires bullets and pushes health, armor,
 * ammo, score and experience into UI images and texts. Start seeds stats for a new game or from
 * purchased upgrades (Player3), places the player by GameStatusScript.MoveStages and snaps the
 * three bars to their values. Trigger contacts apply damage, pickups and zone effects, and short
 * coroutines reopen the gates those contacts close. Most state is static and shared with other
 * scripts, several statics forward to PlayerScript, and FixedUpdate copies many statics into
 * public "...float" fields, which Unity shows in the Inspector while statics are not shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Start dereferences TextRetry, cgPlayerKnockBackPanel, the three bar images and the costume
/// panels, so an unassigned reference among them throws a NullReferenceException before the first
/// physics step.
/// </summary>
public class PlayerCScript : MonoBehaviour
{
    /// <summary>
    /// Radius of the yellow wire sphere that DrawOnGizmos draws.
    /// </summary>
    public float rangeAttack = 7;
    /// <summary>
    /// Fallback speed for levels that the speed tables do not match; OnTriggerExit2D and
    /// RestartSpeeds both reset it to 3.
    /// </summary>
    public float playerSpeed = 3f;
    /// <summary>
    /// Divisor for the armor bar fraction, so 50 armor of 100 gives a half bar; LevelController and
    /// CheckPlayerExperince set it back to 100 while the level is below 5.
    /// </summary>
    public float playermaxArmor = 100.0f;

    public Rigidbody2D rb2D;
    public BoxCollider2D colaider;

	public SpriteRenderer spriteRenderer;
    public Animator animator;

    /// <summary>
    /// Unity serializes only instance fields, so this static shows in the Inspector only through
    /// BCfloat, which FixedUpdate copies it into on every step.
    /// </summary>
    [SerializeField]
    static float BC;
    [SerializeField]
    float BCfloat;

    /// <summary>
    /// AttackCooldown holds this true for 1.1 seconds after a press of z, and Attack does nothing
    /// while it is true.
    /// </summary>
    public static bool OnAttack;

	/// <summary>
	/// Rate in fill units per second at which the bars move toward their targets; at 2, an empty
	/// bar takes 0.5 seconds to fill completely.
	/// </summary>
	private float speed = 2;
    /// <summary>
    /// Used for one step in Start and Player3: with a frame time of 0.01 s or more, 100 × deltaTime
    /// is at least 1, which covers the whole 0–1 fill range in a single MoveTowards call.
    /// </summary>
    private float inicialSpeed = 100;

    public int i;
    /// <summary>
    /// CheckPlayerExperince compares PlayerExp with this value plus one, which is 21 with the
    /// default of 20.
    /// </summary>
    public float SumaExperience = 20;
    /// <summary>
    /// Replaces speedStandard while OnZone is 1, after the player enters one of the slowing zone
    /// triggers.
    /// </summary>
    public float ZoneSpeed = 1f;
    public GameObject bulletPrefab;
    public Transform spawnBullet;
    public GameObject bulletBPrefab;
    public GameObject bulletCPrefab;
    public GameObject bulletD1Prefab;
    public GameObject bulletD2Prefab;
    public GameObject bulletD3Prefab;
    public GameObject bulletEPrefab;

    /// <summary>
    /// Selects the munition type; Attack spawns a bullet only when this is 0, and a new game sets
    /// it to 0.
    /// </summary>
    public static float Bullet;
    public float Bulletfloat;
    /// <summary>
    /// Velocity given to an axis with no key held; the default of 0 stops the body on that axis.
    /// </summary>
    public float playerStanding;

    public static float Munition = 100;
    public float Munitionfloat;

    /// <summary>
    /// Current health, clamped to 0..playermaxHP by PlayerHPController on each step after damage or
    /// healing has changed it.
    /// </summary>
    public float playerHP;
    public float playermaxHP;
    public static float playerHPsaved;
    public float playerActualArmor;
    /// <summary>
    /// Target fill for the health bar, written by RefreshHP and chased by PlayerHPController at the
    /// rate set by speed.
    /// </summary>
    private float actualState;
    /// <summary>
    /// Target fill for the armor bar, written by RefreshArmorPoints and chased by
    /// PlayerArmorController.
    /// </summary>
    private float armorState;

    /// <summary>
    /// The speed tiers are static, so the values RestartSpeeds writes into speedLv5, speedLv15 and
    /// speedLv20 (3.5, 5 and 6.5) stay in effect for the rest of the run, across scene loads,
    /// instead of the initializers shown here.
    /// </summary>
    public static float speedLv5 = 3.0f;
    public float speedLv5float;

    public static float speedLv10 = 4.0f;
    public float speedLv10float;

    public static float speedLv15 = 5.0f;
    public float speedLv15float;

    public static float speedLv20 = 6.0f;
    public float speedLv20float;

    public static float speedLv25 = 7.0f;
    public float speedLv25float;

    /// <summary>
    /// The per-axis velocity magnitude used by Move and Move2; FixedUpdate recomputes it on every
    /// step from OnZone and the level, then halves it while c is held.
    /// </summary>
    public static float speedStandard;
    public float speedStandardfloat;

    public static float Loaded;
    public float Loadedfloat;

    /// <summary>
    /// OnKnockBack gates all enemy damage: each damaging trigger needs it false and sets it true,
    /// and KnockBack or KnockBackE clears it about 1 s or 0.7 s later. PlayerKnockBack clears
    /// earlier, after 0.5 s or 0.2 s.
    /// </summary>
    public static bool OnKnockBack;
    public static bool PlayerKnockBack;

	/// <summary>
	/// Move sets one of these four to true and the other three to false whenever a direction key is
	/// held; Start begins facing right.
	/// </summary>
	public static bool faceLeft;
	public static bool faceRight;
    public static bool faceUp;
    public static bool faceDown;

    public Image PlayerIdle;
    /// <summary>
    /// Filled image whose fillAmount follows playerHP / playermaxHP as a 0–1 fraction.
    /// </summary>
    public Image PlayerHealth;
    public Image PlayerCannon;
    public Image PlayerArmor;
    public Image PlayerHCG;

    public Text ScoreText;
    public Text ExperienceText;
    public Text actualHPText;
    public Text maxHPText;
    public Text PowerText;
    public Text ArmorText;
    public Text actualLevelText;
    public Text MunitionText;
    public Text LevelScoreText;
    public Text LevelExperienceText;

    /// <summary>
    /// Instance copy of Score that ScoreText displays.
    /// </summary>
    public float PlayerScore;

    /// <summary>
    /// Reads and writes PlayerScript.Score, so both classes share one value; FixedUpdate caps it at
    /// 99999.
    /// </summary>
    public static float Score { get { return PlayerScript.Score; } set { PlayerScript.Score = value; } }
    public float PlayerAttack;
    public float PlayerDefense;
    private float PlayerActualLevel;
    /// <summary>
    /// Shared with PlayerScript; ResourcesArmorPoints turns the codes 1, 2 and 3 into +10, +20 and
    /// +50 armor and resets the value to 0.
    /// </summary>
    public static float boxArmor { get { return PlayerScript.boxArmor; } set { PlayerScript.boxArmor = value; } }
    public float boxArmorfloat;

    /// <summary>
    /// CheckArmorPoints sets 0 for armor in (75, 100], 1 for (50, 75] and 2 for (0, 50]; at exactly
    /// 0 the previous value is kept.
    /// </summary>
    public static float PlayerArmorStatus;
    public float PlayerArmorStatusfloat;
    public static float DamageType;
    public float DamageTypeFloat;
    /// <summary>
    /// OnRecoveryZone heals only when this is 1 at the moment the coroutine starts.
    /// </summary>
    public static float Recovering;
    public float Recoveringfloat;
    /// <summary>
    /// Compared with == against whole numbers throughout; this works because only whole values are
    /// assigned to it here.
    /// </summary>
    public static float PlayerLevel;
    public float PlayerLevelfloat;
    /// <summary>
    /// Shared with PlayerScript; FixedUpdate caps it at 25505.
    /// </summary>
    public static float PlayerExp { get { return PlayerScript.PlayerExp; } set { PlayerScript.PlayerExp = value; } }
    public float PlayerExpfloat;
    public float NextLevel;

    /// <summary>
    /// Move places playerMoving one unit from the current position in the direction of the first
    /// direction key held and compares it with playerPosition to choose walk animations; neither
    /// vector moves the body.
    /// </summary>
    public Vector2 playerPosition;
    public Vector2 playerMoving;

    /// <summary>
    /// Direction code written by PlayerDirectionalMove; when no key is held it keeps its last
    /// value.
    /// </summary>
    public static float playerDirectional;
    public float playerDirectionalfloat;
    
    /// <summary>
    /// cgController sets this to 1 while armor is 50 or less and to 0 otherwise, on every step.
    /// </summary>
    public static float canHG;
    public float canHGfloat;

    public static float cgType;
    public float cgTypefloat;

    /// <summary>
    /// Hidden in Start and shown by RetryCooldown 3 seconds after defeat.
    /// </summary>
    public GameObject TextRetry;

    /// <summary>
    /// Portrait panels toggled by SetBGPlayer, KnockBack, KnockBackE and PlayerStatusPanels; each
    /// of those turns off the panels it does not show.
    /// </summary>
    public GameObject cgPlayerArmorFullPanel;
    public GameObject cgPlayerCostumePanel;
    public GameObject cgPlayerCostumeDressPanel;
    public GameObject cgPlayerKnockBackPanel;
    public GameObject cgPlayerKnockBackCostumePanel;
    public GameObject cgPlayerKnockBackCostumeDressPanel;
    public GameObject cgPlayerArmorMediumPanel;
    public GameObject cgPlayerArmorLowPanel;

    public static float OnHG;
    public float OnHGfloat;

    /// <summary>
    /// FixedUpdate overwrites this every step with PlayerScript.ToEvent, so a write made only here
    /// (PassScore, CheckHP, deactivecgPanel) lasts until the next step. While it is nonzero,
    /// movement input, shooting and enemy damage are ignored.
    /// </summary>
    public static float ToEvent;
    public float ToEventFloat;

    /// <summary>
    /// PlayerStatusPanels sets 0, 1 or 2 to match the full, medium or low armor portrait.
    /// </summary>
    public static float panelParticles;
    public float panelParticlesFloat;

    /// <summary>
    /// Spawn selector copied from GameStatusScript.MoveStages; PlayerSpawnPosition resets this copy
    /// to 0 after using it.
    /// </summary>
    public static float PlayerMoveStages;
    public float PlayerMoveStagesfloat;

    public Transform SpawnStages;
    public Transform StartStages;
    public Transform SpawnStagesExtra;
    public Transform SpawnStagesBossFight;
    public Transform SpawnStagesBonus;

    public AudioSource audioSource;
    public AudioClip soundDamage;
    public AudioClip soundSelectMunition;
    
    /// <summary>
    /// Records which milestone sound has played; LevelUPSoundController resets it to 0 once the
    /// level is no longer a milestone.
    /// </summary>
    public static float levelUP;
    public AudioClip soundReachLevel;

    /// <summary>
    /// Private and static, so it stays at 1 across scene loads until RestartSpeeds clears it; while
    /// it is 1, FixedUpdate uses ZoneSpeed and the zone triggers skip their effect.
    /// </summary>
    static float OnZone;
    public AudioClip Zone06sound;
    public AudioClip ZoneTPlantsound;
    public AudioClip ZoneBossExtrasound;
    /// <summary>
    /// Set to 1 for 5 seconds after a RecoveryZone heal, which blocks another heal from the same
    /// kind of trigger.
    /// </summary>
    public static float OnRecovery;
    public float OnRecoveryfloat;
    /// <summary>
    /// Held at 1 for 0.1 s after an orb pickup, so one orb touching the player twice in quick
    /// succession scores once.
    /// </summary>
    public static float Collect;
    public float Collectfloat;
    /// <summary>
    /// Working values for playerLevelUpvoid: a level counter, the experience at the last level-up
    /// and the next threshold.
    /// </summary>
    public float playerLevelVoid;
    public float playerExpVoid;
    public float playerNextLevelVoid;
    public static float playerNextLevelVoidstatic;

    /// <summary>
    /// 1 when the current level is a milestone in LevelUPSoundController; playerLevelUpvoid then
    /// adds 2 attack and defense per level instead of 1.
    /// </summary>
    public float levelUpCero;

    /// <summary>
    /// True while c is held, set together with Cstatic in FixedUpdate.
    /// </summary>
    public static bool OnAim;
    /// <summary>
    /// True for 1.1 s from the start of LoadAmmo; Attack refuses to fire while it is set.
    /// </summary>
    public static bool ReLoad;

    /// <summary>
    /// Loaded rounds; Attack needs more than 0. FixedUpdate clamps it to 0..1 at the end of each
    /// step.
    /// </summary>
    public static float MunitionActive;
    public float MunitionActivefloat;
    /// <summary>
    /// Divisor of the ammo bar fraction; Start and Player3 set it to 1, so one loaded round fills
    /// the bar.
    /// </summary>
    public float MaxMunitionActive;

    public Image MunitionActiveBar;

    public Text MunitionActiveText;
    public Text MaxMunitionActiveText;

    public static float OrbesPoints;
    public float OrbesPointsfloat;

    /// <summary>
    /// Upgrade tiers read by MejorasController: HPMejora sets max HP, DefMejora adds defense,
    /// ATKMejora sets attack, and BulletMejora picks the cap in LimitMunition.
    /// </summary>
    public static float HPMejora;
    public static float DefMejora;
    public static float ATKMejora;
    public static float BulletMejora;

    public float HPMejorafloat;
    public float DefMejorafloat;
    public float ATKMejorafloat;
    public float BulletMejorafloat;

    /// <summary>
    /// Shared with PlayerScript; a value of 1 makes ClearedLevel true and, with scorePassed, lets
    /// PassScore run once.
    /// </summary>
    public static float ClearLevel { get { return PlayerScript.ClearLevel; } set { PlayerScript.ClearLevel = value; } }
    public float ClearLevelfloat;

    public static bool OnStore { get { return PlayerScript.OnStore; } set { PlayerScript.OnStore = value; } }

    public static bool ClearedLevel { get { return PlayerScript.ClearedLevel; } set { PlayerScript.ClearedLevel = value; } }
    public static bool Defeated { get { return PlayerScript.Defeated; } set { PlayerScript.Defeated = value; } }
    /// <summary>
    /// Target fill for the ammo bar, written by RefreshMunitionMount and chased by
    /// PlayerAmmoBarController.
    /// </summary>
    private float ammoState = 1.0f;
    /// <summary>
    /// PassScore sets this, and FixedUpdate clears it whenever ClearLevel is not 1, so each clear
    /// passes the score once.
    /// </summary>
    private bool scorePassed;

    /// <summary>
    /// Points and experience earned in the current scene only; Start zeroes them, and the
    /// ChangeSceneCollider trigger adds them to the GameStatusScript totals.
    /// </summary>
    public static float LevelPoints { get { return PlayerScript.LevelPoints; } set { PlayerScript.LevelPoints = value; } }
    public static float LevelExp { get { return PlayerScript.LevelExp; } set { PlayerScript.LevelExp = value; } }
    public float LevelPointsfloat;
    public float LevelExpfloat;

    /// <summary>
    /// Display totals: the carried-over clear totals plus this scene's LevelPoints and LevelExp.
    /// </summary>
    public static float SumaLevelPoints;
    public static float SumaLevelExp;
    public float SumaLevelPointsfloat;
    public float SumaLevelExpfloat;

    /// <summary>
    /// FixedUpdate sets 1 while c is held and 0 otherwise, and the next step calls Move2 for 1 or
    /// Move for 0.
    /// </summary>
    public static float Cstatic;
    public float Cfloat;

    /// <summary>
    /// 1 hides the sprite and 0 shows it; any other value leaves the renderer as it is.
    /// </summary>
    public static float OnMoveEvent;
    public float OnMoveEventfloat;

    public static float Costume;
    public float Costumefloat;

    public static float CostumeDress;
    public float CostumeDressfloat;

    /// <summary>
    /// Set after defeat; while it is true, holding x loads the MainMenu scene.
    /// </summary>
    public static bool CanRetry;
    public static float OnSceneChange;
    public float OnSceneChangefloat;

    /// <summary>
    /// Totals already banked in GameStatusScript, captured once in Start; PassScore writes them
    /// back after paying them out.
    /// </summary>
    public static float ClearLevelPoints;
    public float ClearLevelPointsfloat;
    public static float ClearLevelExp;
    public float ClearLevelExpfloat;
    /// <summary>
    /// Set to 1 on the first ChangeSceneCollider contact, so this scene's points are banked into
    /// GameStatusScript once per scene load.
    /// </summary>
    public float PassPointsCooldown;

    public static float ArmorPickUp;
    public float ArmorPickUpfloat;
    /// <summary>
    /// Stage ammo pool: 225 at start, −1 per shot, +50 per cartridge and +10 per DebugMunition
    /// call, with no bound applied here.
    /// </summary>
    public static float StageMunition;
    public float StageMunitionfloat;

    /// <summary>
    /// Each pickup flag stays at 1 for 0.1 s after its pickup and blocks another pickup of the same
    /// kind.
    /// </summary>
    public static float CollectExp;
    public float CollectExpfloat;
    public static float CollectScore;
    public float CollectScorefloat;

    public static float CollectCartdridge;
    public float CollectCartdridgefloat;

    public static float CollectRecovery;
    public float CollectRecoveryfloat;

    public static float OnZoneExp;
    public float OnZoneExpfloat;
    
    public static float NewGame;
    public float NewGamefloat;

    public GameObject ShieldPrefab;
    public Transform spawnShield;
    /// <summary>
    /// Start sets this to 1 when the shield was purchased and selected, and no code here sets it
    /// back. Each damage method reads it: 1 selects the shielded table and 0 the full one, while
    /// any other value skips the damage.
    /// </summary>
    public static float ShieldActive;
    public float ShieldActivefloat;

    void Awake()
    {
    }
    
    /// <summary>
    /// Order matters here: stats are seeded by the new-game block or Player3 before the bars are
    /// snapped to them, and the speed table at the end reads the level those paths set.
    /// </summary>
    void Start()
    {
        NewGame = GameStatusScript.NewGame;

        ArmorPickUp = 0;
        PassPointsCooldown = 0;
        // Captured once, before any trigger can change the GameStatusScript values during this
        // scene.
        ClearLevelPoints = GameStatusScript.ClearLevelScore;
        ClearLevelExp = GameStatusScript.ClearLevelExp;
        TextRetry.SetActive(false);
        CanRetry = false;

        // Picks the starting portrait from the Costume and CostumeDress statics.
        SetBGPlayer();

        OnMoveEvent = 0;
        cgPlayerKnockBackPanel.SetActive(false);
        Defeated = false;
        OnStore = false;

        ClearedLevel = false;

        OnAim = false;
        ReLoad = false;

        Collect = 0;
        OnRecovery = 0;

        // The shield is spawned at spawnShield before PlayerSpawnPosition moves the player.
        if(GameStatusScript.ShieldPurchased == 1 && GameStatusScript.ItemISelected == 1){
            Instantiate(ShieldPrefab, spawnShield.position, spawnShield.rotation);
            ShieldActive = 1;
        }

        // A new game uses fixed stats: 360 HP, full armor, one loaded round, 225 stage ammo and
        // level 5. PlayerAttack and PlayerDefense are not set on this path, so they keep their
        // Inspector values.
        if(GameStatusScript.NewGame == 1 ){
            MaxMunitionActive = 1;
            MunitionActive = 1;
            StageMunition = 225;
            playermaxHP = 360f;
            playerHP = playermaxHP;
            playerActualArmor = 100f;
            Score = 0;
            PlayerExp = 0;
            Bullet = 0;
            PlayerLevel = 5f;
        }
        else{
            // A continued game rebuilds level, attack, defense and speed from the purchase tiers.
            Player3(); 
        }

        RefreshMunitionMount(MunitionActive/MaxMunitionActive);
        PlayerAmmoBarController();

        Loaded = GameStatusScript.Loaded;
        OnZone = 0;

        // Moves the player to the spawn point chosen by GameStatusScript.MoveStages.
        PlayerSpawnPosition();

        // Zeroed per scene, so LevelPoints and LevelExp count only what is earned after this scene
        // loaded.
        LevelExp = 0;
        LevelPoints = 0;

        PlayerExpfloat = PlayerExp;
        OrbesPointsfloat = OrbesPoints;

        // These settings are global to Physics2D rather than to this object, so every object on
        // these layer pairs stops colliding until something changes them back.
        Physics2D.IgnoreLayerCollision(8,14,true);
        Physics2D.IgnoreLayerCollision(8,17,true);
        Physics2D.IgnoreLayerCollision(10,13,true);
        Physics2D.IgnoreLayerCollision(10,17,true);

        canHG = 0;
        cgType = 0;
        ToEvent = 0;
        BC = 1;
        boxArmor = 0;

        canHGfloat = canHG;
        cgTypefloat = cgType;
        Bulletfloat = Bullet;

        actualState = PlayerHealth.fillAmount;
        PlayerHealth.fillAmount = Mathf.MoveTowards(PlayerHealth.fillAmount, actualState, Time.deltaTime * speed);

        armorState = PlayerArmor.fillAmount;
        PlayerArmor.fillAmount = Mathf.MoveTowards(PlayerArmor.fillAmount, armorState, Time.deltaTime * speed);

        ammoState = MunitionActiveBar.fillAmount;
        MunitionActiveBar.fillAmount = Mathf.MoveTowards(MunitionActiveBar.fillAmount, ammoState, Time.deltaTime * speed);

		PlayerHealth.fillAmount = 1.0f;
        // Sets the fill directly to the HP fraction and makes it the target, so PlayerHPController
        // has nothing to animate at first; 360 / 360 gives a full bar.
        PlayerHealth.fillAmount = playerHP/playermaxHP;
        RefreshHP(playerHP/playermaxHP);
        PlayerHealth.fillAmount = Mathf.MoveTowards(PlayerHealth.fillAmount, actualState, Time.deltaTime * inicialSpeed);

        PlayerArmor.fillAmount = 1.0f;
        // Same direct set for armor; 100 / 100 gives a full bar.
        PlayerArmor.fillAmount = playerActualArmor/playermaxArmor;
        RefreshArmorPoints(playerActualArmor/playermaxArmor);
        PlayerArmor.fillAmount = Mathf.MoveTowards(PlayerArmor.fillAmount, armorState, Time.deltaTime * inicialSpeed);

        MunitionActiveBar.fillAmount = 1.0f;
        // Same for ammo; one loaded round of a maximum of one gives a full bar.
        MunitionActiveBar.fillAmount = MunitionActive/MaxMunitionActive;
        RefreshMunitionMount(MunitionActive/MaxMunitionActive);
        MunitionActiveBar.fillAmount = Mathf.MoveTowards(MunitionActiveBar.fillAmount, ammoState, Time.deltaTime * inicialSpeed);

        OnAttack = false;

        PlayerKnockBack = false;
        OnKnockBack = false;

        faceLeft = false;
        // The player starts facing right; Move changes this only when a direction key is pressed.
        faceRight = true;
        faceUp = false;
        faceDown = false;

        // Matches exact levels only, so a level such as 12 falls back to playerSpeed; FixedUpdate
        // recomputes the speed with level ranges on every step anyway.
        if(PlayerLevel == 5){
            speedStandard = speedLv5;
        }
        else if(PlayerLevel == 10){
            speedStandard = speedLv10;
        }
        else if(PlayerLevel == 15){
            speedStandard = speedLv15;
        }
        else if(PlayerLevel == 20){
            speedStandard = speedLv20;
        }
        else if(PlayerLevel == 25){
            speedStandard = speedLv25;
        }
        else{
            speedStandard = playerSpeed;
        }

        // Because ClearLevel forwards to PlayerScript, this also resets PlayerScript's copy.
        ClearLevel = 0;
        Cstatic = 0;
    }

    /// <summary>
    /// Runs on every physics step: it mirrors statics, moves, shoots, animates the bars and
    /// refreshes the texts, then recomputes speed and reads the c and x keys. Values set late in
    /// one step, such as Cstatic and speedStandard, take effect in the next step's movement.
    /// </summary>
    void FixedUpdate()
    {
        ShieldActivefloat = ShieldActive;
        // Refills the loaded round at the start of each step, to 1 after Start or Player3, so the
        // round Attack spends is back before the next step's Attack runs.
        MunitionActive = MaxMunitionActive;
        StageMunitionfloat = StageMunition;

        // Takes PlayerScript's ToEvent, which replaces any value written to this class's ToEvent
        // since the last step.
        ToEvent = PlayerScript.ToEvent;
        ArmorPickUpfloat = ArmorPickUp;
        Costumefloat = Costume;
        
        CostumeDressfloat = CostumeDress;
        
        OnMoveEventfloat = OnMoveEvent;
        // Only the values 0 and 1 change the sprite's visibility.
        if(OnMoveEvent == 1){
            spriteRenderer.enabled = false;
        }
        if(OnMoveEvent == 0){
            spriteRenderer.enabled = true;
        }

        Cfloat = Cstatic;
        
        // When the clear flag drops, scorePassed is cleared so that a later clear can pay out
        // again.
        if(ClearLevel == 1){
            ClearedLevel = true;
        }
        else{
            ClearedLevel = false;
            scorePassed = false;
        }
        
        // Inspector mirrors; of these, only PlayerScore and PlayerLevelfloat feed the texts below.
        PlayerExpfloat = PlayerExp;
        PlayerScore = Score;
        LevelPointsfloat = LevelPoints;
        LevelExpfloat = LevelExp;

        ClearLevelfloat = ClearLevel;
        
        HPMejorafloat = HPMejora;
        DefMejorafloat = DefMejora;
        ATKMejorafloat = ATKMejora;
        BulletMejorafloat = BulletMejora;
        
        OrbesPointsfloat = OrbesPoints;
        MunitionActivefloat = MunitionActive;

        // Shared copy of current health for other scripts to read.
        playerHPsaved = playerHP;

        Collectfloat = Collect;
        OnRecoveryfloat = OnRecovery;
        
        boxArmorfloat = boxArmor;
        BCfloat = BC;
        
        canHGfloat = canHG;
        cgTypefloat = cgType;
        
        OnHGfloat = OnHG;
        ToEventFloat = ToEvent;

        Bulletfloat = Bullet;

        speedLv5float = speedLv5;
        speedLv10float = speedLv10;
        speedLv15float = speedLv15;
        speedLv20float = speedLv20;
        speedLv25float = speedLv25;

        PlayerDirectionalMove();
        // Cstatic was set by the c key check near the end of the previous step, so aim mode starts
        // one step after the key goes down.
        if(Cstatic == 0){
            Move();
        }
        if(Cstatic == 1){
            Move2();
        }
        Attack();
        BulletCooldown();
        // The three bar controllers run after Attack and after any trigger damage since the last
        // step, so they clamp HP, armor and ammo after those changes.
        PlayerHPController();
        PlayerArmorController();
        PlayerAmmoBarController();
        // Runs every step, so a boxArmor code set by another script is applied and consumed here
        // within one step.
        ResourcesArmorPoints();
        cgController();
        
        ScoreText.text = PlayerScore.ToString();
        ExperienceText.text = PlayerExp.ToString();
        actualHPText.text = playerHP.ToString();
        maxHPText.text = playermaxHP.ToString();
        PowerText.text = PlayerAttack.ToString();
        ArmorText.text = playerActualArmor.ToString();
        // PlayerLevelfloat is updated further down, so this text shows the level from the previous
        // step.
        actualLevelText.text = PlayerLevelfloat.ToString();
        MunitionText.text = Munitionfloat.ToString();
        
        MaxMunitionActiveText.text = MaxMunitionActive.ToString();
        MunitionActiveText.text = MunitionActivefloat.ToString();

        // For example, 100 points carried from earlier clears plus 40 earned in this scene shows
        // 140.
        SumaLevelPoints = ClearLevelPoints + LevelPoints;
        SumaLevelExp = ClearLevelExp + LevelExp;

        LevelScoreText.text = SumaLevelPoints.ToString();
        LevelExperienceText.text = SumaLevelExp.ToString();
        
        PlayerScore = Score;
        PlayerArmorStatusfloat = PlayerArmorStatus;
        DamageTypeFloat = DamageType;
        Recoveringfloat = Recovering;
        PlayerLevelfloat = PlayerLevel;

        // Runs before the caps below, so GameStatusScript can receive an uncapped value for one
        // step; a Score of 100019 is passed once, then capped to 99999 and passed again on the
        // next step.
        GameStatusScriptPassFloats();

        if(PlayerExp >= 25505){
            PlayerExp = 25505;
        }

        if(Score >= 99999){
            Score = 99999;
        }

        // In a zone, ZoneSpeed replaces the level speed. Otherwise levels 5–14 use speedLv5, 15–19
        // use speedLv15, 20 and above use speedLv20, and below 5 use playerSpeed; for example,
        // level 25 gets speedLv20, which is 6, or 6.5 after RestartSpeeds.
        if(OnZone == 1){
            speedStandard = ZoneSpeed;
        }
        else if(OnZone == 0){
            if(PlayerLevel >= 5 && PlayerLevel < 15){
            speedStandard = speedLv5;
            }
            else if(PlayerLevel >= 15 && PlayerLevel < 20){
                speedStandard = speedLv15;
            }
            else if(PlayerLevel >= 20){
                speedStandard = speedLv20;
            }
            else{
                speedStandard = playerSpeed;
            }
        }

        // speedStandard was just recomputed, so halving does not build up across steps: at level
        // 10 outside a zone it goes from 3 to 1.5 on every step that c is held.
        if(Input.GetKey("c")){
            OnAim = true;
            Cstatic = 1;
            speedStandard = speedStandard/2;
        }
        else if(Input.GetKeyDown("c")){
            OnAim = true;
            Cstatic = 1;
            speedStandard = speedStandard/2;
        }
        else{
            OnAim = false;
            Cstatic = 0;
            if(OnZone == 0){
                RestoreSpeeds();
            }
        }
        
        // Releasing c also starts RestartSpeeds, which after 2 s rewrites the speed tiers and
        // clears OnZone.
        if(Input.GetKeyUp("c")){
            OnAim = false;
            Cstatic = 0;
            StartCoroutine(RestartSpeeds());
        }

        // Set 3 s after defeat by RetryCooldown; the scene is loaded by name, so MainMenu must be
        // in the build settings.
        if(CanRetry == true){
            if(Input.GetKey("x")){
                SceneManager.LoadScene("MainMenu");
                CanRetry = false;
            }
        }

        // Covers a clear that was set through PlayerScript.ClearLevel instead of the LevelClear
        // trigger; scorePassed keeps PassScore to one payout.
        if(ClearLevel == 1 && scorePassed == false){
            PassScore();
        }

        // Keeps the loaded count within 0..1, so LoadAmmo's increment never leaves more than one
        // round loaded.
        if(MunitionActive >= 1){
            MunitionActive = 1;
        }

        if(MunitionActive <= 0){
            MunitionActive = 0;
        }
    }

    /// <summary>
    /// Adds 10 stage ammo each call, with no upper limit.
    /// </summary>
    public void DebugMunition(){
        StageMunition = StageMunition + 10;
    }

    /// <summary>
    /// Rebuilds stats for a continued game from the purchased upgrades. PlayerCLevelPurchased (0 to
    /// 4) sets the level, defense, attack and speed. PlayerSpeedPurchased is applied after it and
    /// overrides defense, attack and speed but keeps the level.
    /// </summary>
    public void Player3(){
            // These values are set no matter which tiers were bought: 360 HP, full armor, one
            // loaded round and 225 stage ammo.
            playermaxHP = 360f;
            playerHP = playermaxHP;
            MaxMunitionActive = 1;
            MunitionActive = 1;
            StageMunition = 225;
            playerActualArmor = 100f;

        // The speedStandard values chosen in these blocks hold only until the first FixedUpdate
        // recomputes the speed, so only PlayerLevel, PlayerDefense and PlayerAttack carry on from
        // here.
        if(GameStatusScript.PlayerCLevelPurchased == 0){
                PlayerLevel = 5f;
                PlayerLevelfloat = PlayerLevel;
                PlayerDefense = 5;
                PlayerAttack = 3;
                speedStandard = 5f;
        }

        if(GameStatusScript.PlayerCLevelPurchased == 1){
                PlayerLevel = 10f;
                PlayerLevelfloat = PlayerLevel;
                PlayerDefense = 6;
                PlayerAttack = 5;
                speedStandard = speedLv10;
        }

        if(GameStatusScript.PlayerCLevelPurchased == 2){
                PlayerLevel = 15f;
                PlayerLevelfloat = PlayerLevel;
                PlayerDefense = 7;
                PlayerAttack = 6;
                speedStandard = speedLv15;
        }

        if(GameStatusScript.PlayerCLevelPurchased == 3){
                PlayerLevel = 20f;
                PlayerLevelfloat = PlayerLevel;
                PlayerDefense = 8;
                PlayerAttack = 7;
                speedStandard = speedLv20;
        }
        
        if(GameStatusScript.PlayerCLevelPurchased == 4){
                PlayerLevel = 25f;
                PlayerLevelfloat = PlayerLevel;
                PlayerDefense = 9;
                PlayerAttack = 9;
                speedStandard = speedLv25;
        }

        RefreshMunitionMount(MunitionActive/MaxMunitionActive);

        // Speed tier 4 takes its base from speedLv25, while tiers 1 to 3 use speedLv5, speedLv10
        // and speedLv15.
        if(GameStatusScript.PlayerSpeedPurchased == 1){
                PlayerLevelfloat = PlayerLevel;
                PlayerDefense = 7;
                PlayerAttack = 5;
                speedStandard = speedLv5 + 2;;
        }

        if(GameStatusScript.PlayerSpeedPurchased == 2){
                PlayerLevelfloat = PlayerLevel;
                PlayerDefense = 9;
                PlayerAttack = 6;
                speedStandard = speedLv10 + 2;;
        }

        if(GameStatusScript.PlayerSpeedPurchased == 3){
                PlayerLevelfloat = PlayerLevel;
                PlayerDefense = 12;
                PlayerAttack = 7;
                speedStandard = speedLv15 + 2;;
        }

        if(GameStatusScript.PlayerSpeedPurchased == 4){
                PlayerLevelfloat = PlayerLevel;
                PlayerDefense = 14;
                PlayerAttack = 9;
                speedStandard = speedLv25 + 2;;
        }

        if(GameStatusScript.PlayerSpeedPurchased == 1){
                speedStandard = speedStandard + 2;
                PlayerLevelfloat = PlayerLevel;
                PlayerDefense = 7;
                PlayerAttack = 5;
        }

        actualState = PlayerHealth.fillAmount;
        PlayerHealth.fillAmount = Mathf.MoveTowards(PlayerHealth.fillAmount, actualState, Time.deltaTime * speed);

        armorState = PlayerArmor.fillAmount;
        PlayerArmor.fillAmount = Mathf.MoveTowards(PlayerArmor.fillAmount, armorState, Time.deltaTime * speed);

        ammoState = MunitionActiveBar.fillAmount;
        MunitionActiveBar.fillAmount = Mathf.MoveTowards(MunitionActiveBar.fillAmount, ammoState, Time.deltaTime * speed);

		PlayerHealth.fillAmount = 1.0f;
        // The same direct set as in Start, and Start repeats it after Player3 returns, using the
        // HP and armor set above.
        PlayerHealth.fillAmount = playerHP/playermaxHP;
        RefreshHP(playerHP/playermaxHP);
        PlayerHealth.fillAmount = Mathf.MoveTowards(PlayerHealth.fillAmount, actualState, Time.deltaTime * inicialSpeed);

        PlayerArmor.fillAmount = 1.0f;
        PlayerArmor.fillAmount = playerActualArmor/playermaxArmor;
        RefreshArmorPoints(playerActualArmor/playermaxArmor);
        PlayerArmor.fillAmount = Mathf.MoveTowards(PlayerArmor.fillAmount, armorState, Time.deltaTime * inicialSpeed);
    }
    void TestButton(){
        MunitionActive = MunitionActive + 1;
        Score = Score + 100;
        PlayerExp = PlayerExp +100;
    }
    void LevelDebug(){
    }

    IEnumerator AimCooldown(){
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Together with AttackCooldown, this limits shots to one every 1.1 s: ReLoad stays true for
    /// 1.1 s, and the round comes back after the first second.
    /// </summary>
    IEnumerator LoadAmmo(){
        ReLoad = true;
            yield return new WaitForSeconds(1f);
            MunitionActive = MunitionActive + 1;
        RefreshMunitionMount(MunitionActive/MaxMunitionActive);
        yield return new WaitForSeconds(0.1f);
        ReLoad = false;
    }

    /// <summary>
    /// Aim-mode movement: velocity follows the keys as in Move, but the facing flags and the
    /// sprite's scale are left alone, so the player keeps facing one way while strafing.
    /// </summary>
    void Move2(){
        if (Input.GetKey("up") && ToEvent == 0){
			rb2D.velocity = new Vector2(rb2D.velocity.x, speedStandard);
			animator.SetBool("WalkDown", true);
			animator.SetBool("WalkLeft", false);
			animator.SetBool("WalkRight", false);
		}

		else if (Input.GetKey("down") && ToEvent == 0){
			rb2D.velocity = new Vector2(rb2D.velocity.x, -speedStandard);
			animator.SetBool("WalkDown", true);
			animator.SetBool("WalkLeft", false);
			animator.SetBool("WalkRight", false);
		}
			

		else{
			// With neither vertical key held, the y velocity becomes playerStanding while the x
			// velocity is kept.
			rb2D.velocity = new Vector2(rb2D.velocity.x, playerStanding);
			animator.SetBool("WalkUp", false);
			animator.SetBool("WalkDown", false); 
		}

		if (Input.GetKey("left") && ToEvent == 0){
			rb2D.velocity = new Vector2(-speedStandard, rb2D.velocity.y);
			animator.SetBool("WalkLeft", true);
			animator.SetBool("WalkUp", false);	
			animator.SetBool("WalkDown", false);
		}

		else if (Input.GetKey("right") && ToEvent == 0){
			rb2D.velocity = new Vector2(speedStandard, rb2D.velocity.y);
			animator.SetBool("WalkRight", true);
			animator.SetBool("WalkUp", false);	
			animator.SetBool("WalkDown", false);
		}

		else{
			rb2D.velocity = new Vector2(playerStanding, rb2D.velocity.y);
			animator.SetBool("WalkLeft", false);
			animator.SetBool("WalkRight", false);
		}

		// Moving right while facing left keeps WalkLeft on, so the facing walk animation keeps
		// playing while the player moves backward.
		if(faceLeft == true && Input.GetKey("right")){
			animator.SetBool("WalkLeft", true);
		}

		if(faceRight == true && Input.GetKey("left")){
			animator.SetBool("WalkRight", true);
		}
	}

    /// <summary>
    /// Clears both the local copy and GameStatusScript's, so the next Start takes the Player3 path.
    /// </summary>
    public void NewGameCooldown(){
        NewGame = 0;
        GameStatusScript.NewGame = 0;
    }

    /// <summary>
    /// Costume is tested first: with Costume at 0 or 1 the CostumeDress tests are never reached, so
    /// the dress panel appears only when Costume holds another value and CostumeDress is 1.
    /// </summary>
    void SetBGPlayer(){

        if(Costume == 0){
            cgPlayerCostumePanel.SetActive(false);
        }
        else if(Costume == 1){
            cgPlayerCostumePanel.SetActive(true);
        }
        else if(CostumeDress == 0){
            cgPlayerCostumeDressPanel.SetActive(false);
        }
        else if(CostumeDress == 1){
            cgPlayerArmorFullPanel.SetActive(false);

            cgPlayerCostumePanel.SetActive(false);
            cgPlayerCostumeDressPanel.SetActive(true);
        }
        else{
            cgPlayerArmorFullPanel.SetActive(true);
        }
    }
   
    void ArmorAndDefense(){
    }

    /// <summary>
    /// Max HP is 120 + 5 × HPMejora for tiers 0 to 20, so tier 4 gives 140; values outside that
    /// range keep the current maximum.
    /// </summary>
    public void MejorasController(){
        if(HPMejora == 0){
            playermaxHP = 120f;
        }
        else if(HPMejora == 1){
            playermaxHP = 125f;
        }
        else if(HPMejora == 2){
            playermaxHP = 130f;
        }
        else if(HPMejora == 3){
            playermaxHP = 135f;
        }
        else if(HPMejora == 4){
            playermaxHP = 140f;
        }
        else if(HPMejora == 5){
            playermaxHP = 145f;
        }
        else if(HPMejora == 6){
            playermaxHP = 150f;
        }
        else if(HPMejora == 7){
            playermaxHP = 155f;
        }
        else if(HPMejora == 8){
            playermaxHP = 160f;
        }
        else if(HPMejora == 9){
            playermaxHP = 165f;
        }
        else if(HPMejora == 10){
            playermaxHP = 170f;
        }
        else if(HPMejora == 11){
            playermaxHP = 175f;
        }
        else if(HPMejora == 12){
            playermaxHP = 180f;
        }
        else if(HPMejora == 13){
            playermaxHP = 185f;
        }
        else if(HPMejora == 14){
            playermaxHP = 190f;
        }
        else if(HPMejora == 15){
            playermaxHP = 195f;
        }
        else if(HPMejora == 16){
            playermaxHP = 200f;
        }
        else if(HPMejora == 17){
            playermaxHP = 205f;
        }
        else if(HPMejora == 18){
            playermaxHP = 210f;
        }
        else if(HPMejora == 19){
            playermaxHP = 215f;
        }
        else if(HPMejora == 20){
            playermaxHP = 220f;
        }
        // The upgrade refills health to the new maximum.
        playerHP = playermaxHP;
        RefreshHP(playerHP/playermaxHP);

        // Tier 1 adds 30 on every call, so repeated calls stack: defense 7 becomes 37, then 67.
        if(DefMejora == 0){
            PlayerDefense = PlayerDefense + 0;
        }
        else if(DefMejora == 1){
            PlayerDefense = PlayerDefense + 30;
        }

        // Attack is set outright to 3, 6 or 9, which replaces the value that Player3 gave by
        // level.
        if(ATKMejora == 0){
            PlayerAttack = 3;
        }
        else if(ATKMejora == 1){
            PlayerAttack = 6;
        }
        else if(ATKMejora == 2){
            PlayerAttack = 9;
        }

        RefreshHP(playerHP/playermaxHP);
        RefreshArmorPoints(playerActualArmor/playermaxArmor);
        RefreshMunitionMount(MunitionActive/MaxMunitionActive);
    }
    /// <summary>
    /// Raises at most one level per call. The next threshold is counter × 3.5 + 42 + the experience
    /// at level-up; with the counter at 1 and 90 experience it is 3.5 + 42 + 90 = 135.5.
    /// </summary>
    void playerLevelUpvoid(){
        if(PlayerLevel == 1){
            playerNextLevelVoid = 87.5f;
        }

        if(PlayerExp >= playerNextLevelVoid){
            PlayerLevel = PlayerLevel + 1;
            playerLevelVoid = playerLevelVoid + 1;
            playerExpVoid = PlayerExp;
            if(levelUpCero == 1){
                PlayerAttack = PlayerAttack + 2;
                PlayerDefense = PlayerDefense + 2;
            }
            else{
                PlayerAttack = PlayerAttack + 1;
                PlayerDefense = PlayerDefense + 1;
            }
            // Adding the experience at level-up makes the gap to the next level grow by 3.5 with
            // each level.
            playerNextLevelVoid = playerLevelVoid * 3.5f + 42 + playerExpVoid;
        }

        if(PlayerLevel >= 99){
            PlayerLevel = 99;
        }
    }

    /// <summary>
    /// Only tiers 2 and 3 apply a cap, 150 and 200; other tiers leave the count as it is.
    /// </summary>
    void LimitMunition(){
        if(BulletMejora == 2){
            if(MunitionActive >= 150){
                MunitionActive = 150;
            }
        }
        if(BulletMejora == 3){
            if(MunitionActive >= 200){
                MunitionActive = 200;
            }
        }
    }
    void MunitionType(){
    }

    /// <summary>
    /// Holding z restarts the 1.1 s cooldown even when no round is loaded or Bullet is not 0, so
    /// nothing fires in those cases.
    /// </summary>
    void Attack(){
        if(Input.GetKey("z") && OnAttack == false && ToEvent == 0 && ReLoad == false){
            if(Bullet == 0){
                if(MunitionActive > 0){
                    Instantiate(bulletPrefab, spawnBullet.position, spawnBullet.rotation);
                    // A shot spends both the loaded round and one unit of the stage pool.
                    MunitionActive = MunitionActive - 1;
                    StageMunition = StageMunition - 1;
                    RefreshMunitionMount(MunitionActive/MaxMunitionActive);
                    PlayerAmmoBarController();
                    StartCoroutine(LoadAmmo());
                }
            }
            StartCoroutine(AttackCooldown());
        }
    }

    void MoveE(){
        if (Input.GetKey("up") && ToEvent == 0 && Cstatic == 0){
            rb2D.velocity = new Vector2(rb2D.velocity.x, speedStandard);
            faceUp = true;
            faceDown = false;
            faceLeft = false;
            faceRight = false;
            animator.SetBool("Up", true);
            animator.SetBool("Right", false);
            animator.SetBool("Left", false);
            animator.SetBool("Down", false);
        }

        else if (Input.GetKey("down") && ToEvent == 0 && Cstatic == 0){
            rb2D.velocity = new Vector2(rb2D.velocity.x, -speedStandard);
            faceDown = true;
            faceUp = false;
            faceLeft = false;
            faceRight = false;
            animator.SetBool("Up", false);
            animator.SetBool("Right", false);
            animator.SetBool("Left", false);
            animator.SetBool("Down", true);
        }

        else{
            rb2D.velocity = new Vector2(rb2D.velocity.x, playerStanding);
        }

        if (Input.GetKey("left") && ToEvent == 0 && Cstatic == 0){
            rb2D.velocity = new Vector2(-speedStandard, rb2D.velocity.y);
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = true;
            faceRight = false;
            faceUp = false;
            faceDown = false;
            animator.SetBool("Up", false);
            animator.SetBool("Right", false);
            animator.SetBool("Left", true);
            animator.SetBool("Down", false);
        }

        else if (Input.GetKey("right") && ToEvent == 0 && Cstatic == 0){
            rb2D.velocity = new Vector2(speedStandard, rb2D.velocity.y);
            transform.localScale = new Vector3(1, 1, 1);
            faceRight = true;
            faceLeft = false;
            faceUp = false;
            faceDown = false;
            animator.SetBool("Up", false);
            animator.SetBool("Right", true);
            animator.SetBool("Left", false);
            animator.SetBool("Down", false);
        }

        else{
            rb2D.velocity = new Vector2(playerStanding, rb2D.velocity.y);
        }

        if (Input.GetKey("up") && ToEvent == 0 && Cstatic == 1){
            rb2D.velocity = new Vector2(rb2D.velocity.x, speedStandard);
            faceUp = true;
            faceDown = false;
            faceLeft = false;
            faceRight = false;
            animator.SetBool("Up", true);
            animator.SetBool("Right", false);
            animator.SetBool("Left", false);
            animator.SetBool("Down", false);

            if(Input.GetKey("left")){
                faceLeft = true;
                faceRight = false;
                faceUp = false;
                faceDown = false;
                animator.SetBool("Up", false);
                animator.SetBool("Right", false);
                animator.SetBool("Left", true);
                animator.SetBool("Down", false);
            }

            if(Input.GetKey("right")){
                faceLeft = false;
                faceRight = true;
                faceUp = false;
                faceDown = false;
                animator.SetBool("Up", false);
                animator.SetBool("Right", true);
                animator.SetBool("Left", false);
                animator.SetBool("Down", false);
            }
        }

        else if (Input.GetKey("down") && ToEvent == 0 && Cstatic == 1){
            rb2D.velocity = new Vector2(rb2D.velocity.x, -speedStandard);
            faceDown = true;
            faceUp = false;
            faceLeft = false;
            faceRight = false;
            animator.SetBool("Up", false);
            animator.SetBool("Right", false);
            animator.SetBool("Left", false);
            animator.SetBool("Down", true);

            if(Input.GetKey("left")){
                faceLeft = true;
                faceRight = false;
                faceUp = false;
                faceDown = false;
                animator.SetBool("Up", false);
                animator.SetBool("Right", false);
                animator.SetBool("Left", true);
                animator.SetBool("Down", false);
            }

            if(Input.GetKey("right")){
                faceLeft = false;
                faceRight = true;
                faceUp = false;
                faceDown = false;
                animator.SetBool("Up", false);
                animator.SetBool("Right", true);
                animator.SetBool("Left", false);
                animator.SetBool("Down", false);
            }
        }

        else{
            rb2D.velocity = new Vector2(rb2D.velocity.x, playerStanding);
        }


        if (Input.GetKey("left") && ToEvent == 0 && Cstatic == 1){
            rb2D.velocity = new Vector2(-speedStandard, rb2D.velocity.y);
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = true;
            faceRight = false;
            faceUp = false;
            faceDown = false;
            animator.SetBool("Up", false);
            animator.SetBool("Right", false);
            animator.SetBool("Left", true);
            animator.SetBool("Down", false);
            if (Input.GetKey("up")){
                rb2D.velocity = new Vector2(-speedStandard, rb2D.velocity.y);
                faceLeft = true;
                faceRight = false;
                faceUp = false;
                faceDown = false;
                animator.SetBool("Up", false);
                animator.SetBool("Right", false);
                animator.SetBool("Left", true);
                animator.SetBool("Down", false);
            }

            if (Input.GetKey("down")){
                rb2D.velocity = new Vector2(-speedStandard, rb2D.velocity.y);
                faceLeft = true;
                faceRight = false;
                faceUp = false;
                faceDown = false;
                animator.SetBool("Up", false);
                animator.SetBool("Right", false);
                animator.SetBool("Left", true);
                animator.SetBool("Down", false);
            }
        }

        else if (Input.GetKey("right") && ToEvent == 0 && Cstatic == 1){
            rb2D.velocity = new Vector2(speedStandard, rb2D.velocity.y);
            transform.localScale = new Vector3(1, 1, 1);
            faceRight = true;
            faceLeft = false;
            faceUp = false;
            faceDown = false;
            animator.SetBool("Up", false);
            animator.SetBool("Right", true);
            animator.SetBool("Left", false);
            animator.SetBool("Down", false);

            if (Input.GetKey("up")){
                rb2D.velocity = new Vector2(speedStandard, rb2D.velocity.y);
                faceRight = true;
                faceLeft = false;
                faceUp = false;
                faceDown = false;
                animator.SetBool("Up", false);
                animator.SetBool("Right", true);
                animator.SetBool("Left", false);
                animator.SetBool("Down", false);
            }

            if (Input.GetKey("down")){
                rb2D.velocity = new Vector2(speedStandard, rb2D.velocity.y);
                faceRight = true;
                faceLeft = false;
                faceUp = false;
                faceDown = false;
                animator.SetBool("Up", false);
                animator.SetBool("Right", true);
                animator.SetBool("Left", false);
                animator.SetBool("Down", false);
            }
        }

        else{
            rb2D.velocity = new Vector2(playerStanding, rb2D.velocity.y);
        }

        // Only the first key in the order up, down, left, right decides playerMoving, so up and
        // left together give a target straight above the player.
        if (Input.GetKey("up") && ToEvent == 0){
            playerMoving = new Vector2(transform.position.x, transform.position.y + 1);
        }

        else if (Input.GetKey("down") && ToEvent == 0){
            playerMoving = new Vector2(transform.position.x, transform.position.y - 1);
        }

        else if (Input.GetKey("left") && ToEvent == 0){
            playerMoving = new Vector2(transform.position.x - 1, transform.position.y);
        }

        else if (Input.GetKey("right") && ToEvent == 0){
            playerMoving = new Vector2(transform.position.x + 1, transform.position.y);
        }

        else{
            playerMoving = new Vector2(transform.position.x, transform.position.y);
        }

        // With Cstatic at 2, pressing up or down keeps the side-facing pose and its walk flag.
        if(faceLeft == true && Cstatic == 2){
            if (Input.GetKey("up")){
                faceUp = false;
                faceDown = false;
                faceLeft = true;
                faceRight = false;
                animator.SetBool("Up", false);
                animator.SetBool("Right", false);
                animator.SetBool("Left", true);
                animator.SetBool("Down", false);
                animator.SetBool("WalkLeft", true);
            }

            if (Input.GetKey("down")){
                faceUp = false;
                faceDown = false;
                faceLeft = true;
                faceRight = false;
                animator.SetBool("Up", false);
                animator.SetBool("Right", false);
                animator.SetBool("Left", true);
                animator.SetBool("Down", false);
                animator.SetBool("WalkLeft", true);
            }
        }

        if(faceRight == true && Cstatic == 2){
            if (Input.GetKey("up")){
                faceUp = false;
                faceDown = false;
                faceLeft = false;
                faceRight = true;
                animator.SetBool("Up", false);
                animator.SetBool("Right", true);
                animator.SetBool("Left", false);
                animator.SetBool("Down", false);
                animator.SetBool("WalkRight", true);
            }

            if (Input.GetKey("down")){
                faceUp = false;
                faceDown = false;
                faceLeft = false;
                faceRight = true;
                animator.SetBool("Up", false);
                animator.SetBool("Right", true);
                animator.SetBool("Left", false);
                animator.SetBool("Down", false);
                animator.SetBool("WalkRight", true);
            }
        }
    }

    /// <summary>
    /// Sets the diagonal animation flags from key pairs; each else branch calls RestoreSpeeds,
    /// which sets speedStandard again from the level table.
    /// </summary>
    void MoveDiagonal(){
        if(Input.GetKey("left") && Input.GetKey("up") && ToEvent == 0){
            speedStandard = speedStandard/2;
            animator.SetBool("LeftDiagonalMove", true);
        }
        else if(Input.GetKey("left") && Input.GetKey("down") && ToEvent == 0){
            speedStandard = speedStandard/2;
            animator.SetBool("LeftDiagonalMove", true);
        }
        else{
            animator.SetBool("LeftDiagonalMove", false);
            RestoreSpeeds();
        }
        if(Input.GetKey("right") && Input.GetKey("up") && ToEvent == 0){
            speedStandard = speedStandard/2;
            animator.SetBool("RightDiagonalMove", true);
        }
        else if(Input.GetKey("right") && Input.GetKey("down") && ToEvent == 0){
            speedStandard = speedStandard/2;
            animator.SetBool("RightDiagonalMove", true);
        }
        else{
            animator.SetBool("RightDiagonalMove", false);
            RestoreSpeeds();
        }
    }

    /// <summary>
    /// Vertical and horizontal keys set their velocity components separately, so diagonal speed is
    /// speedStandard × √2; a speed of 3 gives about 4.24.
    /// </summary>
    void Move(){
        if(Input.GetKey("up") && ToEvent == 0){
            rb2D.velocity = new Vector2(rb2D.velocity.x, speedStandard);
            faceUp = true;
            faceDown = false;
            faceLeft = false;
            faceRight = false;
            animator.SetBool("Up", true);
            animator.SetBool("Right", false);
            animator.SetBool("Left", false);
            animator.SetBool("Down", false);
        }else if(Input.GetKey("down") && ToEvent == 0){
            rb2D.velocity = new Vector2(rb2D.velocity.x, -speedStandard);
            faceDown = true;
            faceUp = false;
            faceLeft = false;
            faceRight = false;
            animator.SetBool("Up", false);
            animator.SetBool("Right", false);
            animator.SetBool("Left", false);
            animator.SetBool("Down", true);
        }else{
            rb2D.velocity = new Vector2(rb2D.velocity.x, playerStanding);
        }

        // The horizontal keys are checked after the vertical ones, so with up and left held the
        // final facing is left, and the sprite is mirrored through a negative x scale.
        if(Input.GetKey("left") && ToEvent == 0){
            rb2D.velocity = new Vector2(-speedStandard, rb2D.velocity.y);
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = true;
            faceRight = false;
            faceUp = false;
            faceDown = false;
            animator.SetBool("Up", false);
            animator.SetBool("Right", false);
            animator.SetBool("Left", true);
            animator.SetBool("Down", false);
        }else if(Input.GetKey("right") && ToEvent == 0){
            rb2D.velocity = new Vector2(speedStandard, rb2D.velocity.y);
            transform.localScale = new Vector3(1, 1, 1);
            faceRight = true;
            faceLeft = false;
            faceUp = false;
            faceDown = false;
            animator.SetBool("Up", false);
            animator.SetBool("Right", true);
            animator.SetBool("Left", false);
            animator.SetBool("Down", false);
        }else{
            rb2D.velocity = new Vector2(playerStanding, rb2D.velocity.y);
        }

        if(Input.GetKey("up") && ToEvent == 0){
            playerMoving = new Vector2(transform.position.x, transform.position.y + 1);
        }else if(Input.GetKey("down") && ToEvent == 0){
            playerMoving = new Vector2(transform.position.x, transform.position.y - 1);
        }else if(Input.GetKey("left") && ToEvent == 0){
            playerMoving = new Vector2(transform.position.x - 1, transform.position.y);
        }else if(Input.GetKey("right") && ToEvent == 0){
            playerMoving = new Vector2(transform.position.x + 1, transform.position.y);
        }else{
            playerMoving = new Vector2(transform.position.x, transform.position.y);
        }

        // playerMoving differs from this position on one axis at most, which decides which walk
        // flag the chain below turns on.
        playerPosition = new Vector2(transform.position.x, transform.position.y);
        
        if(playerMoving.y > playerPosition.y && ToEvent == 0){
            animator.SetBool("WalkUp", true);
            if(Input.GetKey("right")){
                animator.SetBool("WalkRight", true);
                animator.SetBool("WalkUp", false);
            }else if(Input.GetKey("left") && ToEvent == 0){
                animator.SetBool("WalkLeft", true);
                animator.SetBool("WalkUp", false);
            }
        }else if(playerMoving.y < playerPosition.y && ToEvent == 0){
            animator.SetBool("WalkDown", true);
            if(Input.GetKey("right")){
                animator.SetBool("WalkDown", false);
                animator.SetBool("WalkRight", true);
            }else if(Input.GetKey("left") && ToEvent == 0){
                animator.SetBool("WalkDown", false);
                animator.SetBool("WalkLeft", true);
            }
        }else if(playerMoving.x < playerPosition.x && ToEvent == 0){
            animator.SetBool("WalkLeft", true);
            if(Input.GetKey("up")){
                animator.SetBool("WalkLeft", false);
                animator.SetBool("WalkUp", true);
            }else if(Input.GetKey("down")){
                animator.SetBool("WalkLeft", false);
                animator.SetBool("WalkDown", true);
            }
        }else if(playerMoving.x > playerPosition.x && ToEvent == 0){
            animator.SetBool("WalkRight", true);
            if(Input.GetKey("up")){
                animator.SetBool("WalkRight", false);
                animator.SetBool("WalkUp", true);
            }else if(Input.GetKey("down") && ToEvent == 0){
                animator.SetBool("WalkRight", false);
                animator.SetBool("WalkDown", true);
            }
        }

        if(playerMoving.x > playerPosition.x && playerMoving.y > playerPosition.y && ToEvent == 0){
            animator.SetBool("RightDiagonalMove", true);
        }else if(playerMoving.x > playerPosition.x && playerMoving.y < playerPosition.y && ToEvent == 0){
            animator.SetBool("RightDiagonalMove", true);
        }else{
            animator.SetBool("RightDiagonalMove", false);
        }

        if(playerMoving.x < playerPosition.x && playerMoving.y > playerPosition.y && ToEvent == 0){
            animator.SetBool("LeftDiagonalMove", true);
        }else if(playerMoving.x < playerPosition.x && playerMoving.y < playerPosition.y && ToEvent == 0){
            animator.SetBool("LeftDiagonalMove", true);
        }else{
            animator.SetBool("LeftDiagonalMove", false);
        }

        // Turns off the walk flags on any axis where the target does not differ from the position.
        if(playerMoving.x == playerPosition.x){
            animator.SetBool("WalkLeft", false);
            animator.SetBool("WalkRight", false);
        }

        if(playerMoving.y == playerPosition.y){
            animator.SetBool("WalkUp", false);
            animator.SetBool("WalkDown", false);
        }

        // Runs after the velocities were set, so any speed change it makes affects only later
        // steps.
        MoveDiagonal();
    }

    /// <summary>
    /// Matches exact levels only; at level 12 the speed becomes playerSpeed, not speedLv5.
    /// </summary>
    private void RestoreSpeeds(){
        if(PlayerLevel == 5){
            speedStandard = speedLv5;
        }
        else if(PlayerLevel == 10){
            speedStandard = speedLv10;
        }
        else if(PlayerLevel == 15){
            speedStandard = speedLv15;
        }
        else if(PlayerLevel == 20){
            speedStandard = speedLv20;
        }
        else if(PlayerLevel == 25){
            speedStandard = speedLv25;
        }
        else{
            speedStandard = playerSpeed;
        }
    }

    void BulletCooldown(){
        if(Input.GetKeyDown("z")){
            BC = 2;
        }

        if(Input.GetKeyUp("z")){
            BC = 0;
        }
    }

    /// <summary>
    /// The threshold is inclusive: armor at exactly 50 gives 1.
    /// </summary>
    void cgController(){
        if(playerActualArmor <= 50){
            canHG = 1;
        }else{
            canHG = 0;
        }
    }

    /// <summary>
    /// The bands here are ≥75, 50–74.9 and &lt;50, while CheckArmorPoints puts 75 and 50 in the
    /// lower band, so armor of exactly 75 shows the full portrait here but has status 1 there.
    /// Nothing changes while PlayerKnockBack is true.
    /// </summary>
    void PlayerStatusPanels(){

        if(playerActualArmor >= 75 && PlayerKnockBack == false){
            cgPlayerArmorFullPanel.SetActive(true);
            cgPlayerArmorMediumPanel.SetActive(false);
            cgPlayerArmorLowPanel.SetActive(false);
            panelParticles = 0;
        }

        if(playerActualArmor < 75 && playerActualArmor >= 50 && PlayerKnockBack == false){
            cgPlayerArmorFullPanel.SetActive(false);
            cgPlayerArmorMediumPanel.SetActive(true);
            cgPlayerArmorLowPanel.SetActive(false);
            panelParticles = 1;
            StartCoroutine(panelParticlesCooldown());
        }
        if(playerActualArmor < 50 && PlayerKnockBack == false){
            cgPlayerArmorFullPanel.SetActive(false);
            cgPlayerArmorMediumPanel.SetActive(false);
            cgPlayerArmorLowPanel.SetActive(true);
            panelParticles = 2;
            StartCoroutine(panelParticlesCooldown());
        }
    }

    IEnumerator panelParticlesCooldown(){
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// After 3 s it clears cgType, OnHG and the local ToEvent.
    /// </summary>
    IEnumerator deactivecgPanel(){
        yield return new WaitForSeconds(3f);
        cgType = 0;
        OnHG = 0;
        ToEvent = 0;
    }

    void DeactivePanels(){

    }

    void DungeonKeysPanels(){
        
    }

    /// <summary>
    /// Later checks overwrite earlier ones: down gives 2, left 3 and right 4. Up alone ends at 1,
    /// while up with left ends at 3, because the left check near the end runs last.
    /// </summary>
    void PlayerDirectionalMove(){

        if(Input.GetKey("up")){
            playerDirectional = 1;

            if(Input.GetKey("left")){
                playerDirectional = 6;
            }
        }

        if(Input.GetKey("left")){
            playerDirectional = 1;

            if(Input.GetKey("up")){
                playerDirectional = 6;
            }
        }

        if(Input.GetKey("up")){
            playerDirectional = 1;

            if(Input.GetKey("right")){
                playerDirectional = 7;
            }
        }

        if(Input.GetKey("right")){
            playerDirectional = 1;

            if(Input.GetKey("up")){
                playerDirectional = 7;
            }
        }


        if(Input.GetKey("down")){
            playerDirectional = 2;
        }

        if(Input.GetKey("left")){
            playerDirectional = 3;
        }

        if(Input.GetKey("right")){
            playerDirectional = 4;
        }
    }

    /// <summary>
    /// Every check runs in order, and the last one that passes sets the level; PlayerExp 100 passes
    /// the checks for 2, 3, 4 and 5, fails the one for 6, and ends at level 5.
    /// </summary>
    void LevelController(){
        if(PlayerExp > 87.5f){
            PlayerLevel = 2;
        }
        if(PlayerExp > 52){
            PlayerLevel = 3;
        }
        if(PlayerExp > 68){
            PlayerLevel = 4;
        }
        if(PlayerExp > 82){
            PlayerLevel = 5;
        }
        if(PlayerExp > 129){
            PlayerLevel = 6;
        }
        if(PlayerExp > 177){
            PlayerLevel = 7;
        }
        if(PlayerExp > 226){
            PlayerLevel = 8;
        }
        if(PlayerExp > 275){
            PlayerLevel = 9;
        }
        if(PlayerExp > 325){
            PlayerLevel = 10;
        }
        if(PlayerExp > 402){
            PlayerLevel = 11;
        }
        if(PlayerExp > 482){
            PlayerLevel = 12;
        }
        if(PlayerExp > 566){
            PlayerLevel = 13;
        }
        if(PlayerExp > 653){
            PlayerLevel = 14;
        }
        if(PlayerExp > 744){
            PlayerLevel = 15;
        }
        if(PlayerExp > 838){
            PlayerLevel = 16;
        }
        if(PlayerExp > 936){
            PlayerLevel = 17;
        }
        if(PlayerExp > 1037){
            PlayerLevel = 18;
        }
        if(PlayerExp > 1142){
            PlayerLevel = 19;
        }
        if(PlayerExp > 1250){
            PlayerLevel = 20;
        }
        if(PlayerExp > 1362){
            PlayerLevel = 21;
        }
        if(PlayerExp > 1477){
            PlayerLevel = 22;
        }
        if(PlayerExp > 1596){
            PlayerLevel = 23;
        }
        if(PlayerExp > 1718){
            PlayerLevel = 24;
        }
        if(PlayerExp > 1844){
            PlayerLevel = 25;
        }
        if(PlayerExp > 1974){
            PlayerLevel = 26;
        }
        if(PlayerExp > 2107){
            PlayerLevel = 27;
        }
        if(PlayerExp > 2244){
            PlayerLevel = 28;
        }
        if(PlayerExp > 2384){
            PlayerLevel = 29;
        }
        if(PlayerExp > 2524){
            PlayerLevel = 30;
        }
        if(PlayerExp > 2671){
            PlayerLevel = 31;
        }
        if(PlayerExp > 2822){
            PlayerLevel = 32;
        }
        if(PlayerExp > 3235){
            PlayerLevel = 33;
        }
        if(PlayerExp > 3392){
            PlayerLevel = 34;
        }
        if(PlayerExp > 3553){
            PlayerLevel = 35;
        }
        if(PlayerExp > 3676){
            PlayerLevel = 36;
        }
        if(PlayerExp > 3676){
            PlayerLevel = 37;
        }
        if(PlayerExp > 3676){
            PlayerLevel = 38;
        }
        if(PlayerExp > 3676){
            PlayerLevel = 39;
        }
        if(PlayerExp > 3676){
            PlayerLevel = 40;
        }
        if(PlayerExp > 3676){
            PlayerLevel = 41;
        }
        if(PlayerExp > 3676){
            PlayerLevel = 42;
        }
        if(PlayerExp > 3676){
            PlayerLevel = 43;
        }
        if(PlayerExp > 3676){
            PlayerLevel = 44;
        }
        if(PlayerExp > 3676){
            PlayerLevel = 45;
        }
        if(PlayerExp > 3676){
            PlayerLevel = 46;
        }
        if(PlayerExp > 3676){
            PlayerLevel = 47;
        }
        if(PlayerExp > 3676){
            PlayerLevel = 48;
        }
        if(PlayerExp > 3676){
            PlayerLevel = 49;
        }
        if(PlayerExp > 3676){
            PlayerLevel = 50;
        }
        // Below level 5 the armor maximum returns to 100.
        if(PlayerLevel < 5){
            playermaxArmor = 100.0f;
        }
    }

    /// <summary>
    /// HP loss depends on the level band and the shield, never on armor or PlayerDefense. Levels
    /// 5–14 lose 20, 15–19 lose 10, 20 and above lose 4, and below 5 lose 30; the shield halves
    /// each of these. HP may go below 0 here, and CheckHP sees that before PlayerHPController
    /// clamps it.
    /// </summary>
    void DownHP(){
        if (ShieldActive == 1) {
            if(PlayerLevel >= 5 && PlayerLevel < 15){
            playerHP = playerHP - 10;
        }
        else if(PlayerLevel >= 15 && PlayerLevel < 20){
            playerHP = playerHP - 5;
        }
        else if(PlayerLevel >= 20){
            playerHP = playerHP - 2;
        }
        else{
            playerHP = playerHP - 15;
        }
        }

        if (ShieldActive == 0) {
            if(PlayerLevel >= 5 && PlayerLevel < 15){
            playerHP = playerHP - 20;
        }
        else if(PlayerLevel >= 15 && PlayerLevel < 20){
            playerHP = playerHP - 10;
        }
        else if(PlayerLevel >= 20){
            playerHP = playerHP - 4;
        }
        else{
            playerHP = playerHP - 30;
        }
        }
        
        RefreshHP(playerHP/playermaxHP);
    }

    /// <summary>
    /// The first branch catches levels 5–14, so the second one applies only to 15–19. Unshielded
    /// losses are 20, 12 and 6 by band and 28 below level 5; the shield halves each of them.
    /// </summary>
    void DownHPE(){
        if (ShieldActive == 1) {
            if(PlayerLevel >= 5 && PlayerLevel < 15){
            playerHP = playerHP - 10;
        }
        else if(PlayerLevel >= 5 && PlayerLevel < 20){
            playerHP = playerHP - 6;
        }
        else if(PlayerLevel >= 20){
            playerHP = playerHP - 3;
        }
        else{
            playerHP = playerHP - 14;
        }
        }

        if (ShieldActive == 0) {
            if(PlayerLevel >= 5 && PlayerLevel < 15){
            playerHP = playerHP - 20;
        }
        else if(PlayerLevel >= 5 && PlayerLevel < 20){
            playerHP = playerHP - 12;
        }
        else if(PlayerLevel >= 20){
            playerHP = playerHP - 6;
        }
        else{
            playerHP = playerHP - 28;
        }
        }
        
        RefreshHP(playerHP/playermaxHP);
    }

    /// <summary>
    /// Unshielded losses are 24, 18 and 10 by band and 48 below level 5. Shielded losses are 12, 9
    /// and 5 by band and 15 below level 5.
    /// </summary>
    void DownHPP(){
        if (ShieldActive == 1) {
            if(PlayerLevel >= 5 && PlayerLevel < 15){
            playerHP = playerHP - 12;
        }
        else if(PlayerLevel >= 5 && PlayerLevel < 20){
            playerHP = playerHP - 9;
        }
        else if(PlayerLevel >= 20){
            playerHP = playerHP - 5;
        }
        else{
            playerHP = playerHP - 15;
        }
        }
        
        if (ShieldActive == 0) {
            if(PlayerLevel >= 5 && PlayerLevel < 15){
            playerHP = playerHP - 24;
        }
        else if(PlayerLevel >= 5 && PlayerLevel < 20){
            playerHP = playerHP - 18;
        }
        else if(PlayerLevel >= 20){
            playerHP = playerHP - 10;
        }
        else{
            playerHP = playerHP - 48;
        }
        }

        RefreshHP(playerHP/playermaxHP);
    }

    /// <summary>
    /// Unshielded losses are 36, 28 and 20 by band and 44 below level 5; the shield halves each of
    /// them.
    /// </summary>
    void DownHPBs(){
        if (ShieldActive == 1) {
            if(PlayerLevel >= 5 && PlayerLevel < 15){
            playerHP = playerHP - 18;
        }
        else if(PlayerLevel >= 5 && PlayerLevel < 20){
            playerHP = playerHP - 14;
        }
        else if(PlayerLevel >= 20){
            playerHP = playerHP - 10;
        }
        else{
            playerHP = playerHP - 22;
        }
        }
        
        if (ShieldActive == 0) {
            if(PlayerLevel >= 5 && PlayerLevel < 15){
            playerHP = playerHP - 36;
        }
        else if(PlayerLevel >= 5 && PlayerLevel < 20){
            playerHP = playerHP - 28;
        }
        else if(PlayerLevel >= 20){
            playerHP = playerHP - 20;
        }
        else{
            playerHP = playerHP - 44;
        }
        }

        RefreshHP(playerHP/playermaxHP);
    }

    /// <summary>
    /// Unshielded losses are 30, 14 and 6 by band and 50 below level 5; the shield halves each of
    /// them.
    /// </summary>
    void DownHPEP(){
        if (ShieldActive == 1) {
            if(PlayerLevel >= 5 && PlayerLevel < 15){
            playerHP = playerHP - 15;
        }
        else if(PlayerLevel >= 5 && PlayerLevel < 20){
            playerHP = playerHP - 7;
        }
        else if(PlayerLevel >= 20){
            playerHP = playerHP - 3;
        }
        else{
            playerHP = playerHP - 25;
        }
        }
        
        if (ShieldActive == 0) {
            if(PlayerLevel >= 5 && PlayerLevel < 15){
            playerHP = playerHP - 30;
        }
        else if(PlayerLevel >= 5 && PlayerLevel < 20){
            playerHP = playerHP - 14;
        }
        else if(PlayerLevel >= 20){
            playerHP = playerHP - 6;
        }
        else{
            playerHP = playerHP - 50;
        }
        }

        RefreshHP(playerHP/playermaxHP);
    }

    /// <summary>
    /// Unshielded losses are 24, 18 and 12 by band and 28 below level 5; the shield halves each of
    /// them.
    /// </summary>
    void DownHPBP(){
        if (ShieldActive == 1) {
            if(PlayerLevel >= 5 && PlayerLevel < 15){
            playerHP = playerHP - 12;
        }
        else if(PlayerLevel >= 5 && PlayerLevel < 20){
            playerHP = playerHP - 9;
        }
        else if(PlayerLevel >= 20){
            playerHP = playerHP - 6;
        }
        else{
            playerHP = playerHP - 14;
        }
        }
        
        if (ShieldActive == 0) {
            if(PlayerLevel >= 5 && PlayerLevel < 15){
            playerHP = playerHP - 24;
        }
        else if(PlayerLevel >= 5 && PlayerLevel < 20){
            playerHP = playerHP - 18;
        }
        else if(PlayerLevel >= 20){
            playerHP = playerHP - 12;
        }
        else{
            playerHP = playerHP - 28;
        }
        }

        RefreshHP(playerHP/playermaxHP);
    }

    /// <summary>
    /// Heals only below the maximum, and can pass it: 355 of 360 becomes 365, which
    /// PlayerHPController cuts back to 360 on the next step.
    /// </summary>
    void RecoverHP(){
        if(playerHP >= playermaxHP){
            playerHP = playerHP + 0;
        }else {
            playerHP = playerHP + 10;
            RefreshHP(playerHP/playermaxHP);
        }
    }

    /// <summary>
    /// Called right after HP loss: at 0 or below it starts the defeat path, and otherwise it plays
    /// the damage sound.
    /// </summary>
    void CheckHP(){
        if(playerHP <= 0){
            ToEvent = 1;
            PlayerDefeatedVoid();
            // Invoke finds RetryCooldown by its name, so renaming that method stops the retry
            // prompt from appearing.
            Invoke("RetryCooldown", 3f);
            StageTimeScript.RetryStage = 1;
        }
        else{
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    /// <summary>
    /// Armor loss shrinks as defense grows; defense 7 loses 14 and 40 loses 3, while defense below
    /// 3 loses nothing.
    /// </summary>
    void DownArmorPoints(){
        if(PlayerDefense >= 3 && PlayerDefense < 5){
            playerActualArmor = playerActualArmor - 15f;
        }

        if(PlayerDefense >= 5 && PlayerDefense < 9){
            playerActualArmor = playerActualArmor - 14f;
        }

        if(PlayerDefense >= 9 && PlayerDefense < 12){
            playerActualArmor = playerActualArmor - 12f;
        }
        
        if(PlayerDefense >= 12 && PlayerDefense < 15){
            playerActualArmor = playerActualArmor - 11f;
        }
        
        if(PlayerDefense >= 15 && PlayerDefense < 18){
            playerActualArmor = playerActualArmor - 10f;
        }
        
        if(PlayerDefense >= 18 && PlayerDefense < 22){
            playerActualArmor = playerActualArmor - 9f;
        }
        
        if(PlayerDefense >= 22 && PlayerDefense < 26){
            playerActualArmor = playerActualArmor - 7f;
        }
        
        if(PlayerDefense >= 26 && PlayerDefense < 35){
            playerActualArmor = playerActualArmor - 5f;
        }
        
        if(PlayerDefense >= 35 && PlayerDefense < 50){
            playerActualArmor = playerActualArmor - 3f;
        }
        
        if(PlayerDefense >= 50 && PlayerDefense < 99){
            playerActualArmor = playerActualArmor - 2f;
        }
        
        if(PlayerDefense >= 99){
            playerActualArmor = playerActualArmor - 1f;
        }

        RefreshArmorPoints(playerActualArmor/playermaxArmor);
    }

    /// <summary>
    /// Zone contact takes a flat 5 armor, whatever the defense is.
    /// </summary>
    void DownArmorPointsZone(){
            playerActualArmor = playerActualArmor - 5f;

            RefreshArmorPoints(playerActualArmor/playermaxArmor);
    }

    /// <summary>
    /// Runs every step and applies at most one code per step, because each branch resets boxArmor
    /// to 0.
    /// </summary>
    void ResourcesArmorPoints(){
        if(boxArmor == 1){
            playerActualArmor = playerActualArmor + 10f;
            boxArmor = 0;
        }

        if(boxArmor == 2){
            playerActualArmor = playerActualArmor + 20f;
            boxArmor = 0;
        }

        if(boxArmor == 3){
            playerActualArmor = playerActualArmor + 50f;
            boxArmor = 0;
        }
            // Sets the armor target on every step, even when no code was applied.
            RefreshArmorPoints(playerActualArmor/playermaxArmor);
    }

    /// <summary>
    /// No cap is applied here; PlayerArmorController clamps armor to 100 on the next step.
    /// </summary>
    void RecoverArmorPoints(){
         playerActualArmor = playerActualArmor + 10f;
         RefreshArmorPoints(playerActualArmor/playermaxArmor);
    }

    /// <summary>
    /// Armor above 100 or at 0 and below leaves the status as it was.
    /// </summary>
    void CheckArmorPoints(){
        if(playerActualArmor <= 100 && playerActualArmor > 75){ 
            PlayerArmorStatus = 0;
        }

        if(playerActualArmor <= 75 && playerActualArmor > 50){ 
            PlayerArmorStatus = 1;
        }

        if(playerActualArmor <= 50 && playerActualArmor > 0){ 
            PlayerArmorStatus = 2;
        }

        if(playerActualArmor >= 100){
            playerActualArmor = playerActualArmor + 0;
        }
    }

    /// <summary>
    /// Only records the target; the bar moves toward it in PlayerHPController over the following
    /// steps.
    /// </summary>
    public void RefreshHP(float healthPercentage)
	{
		actualState = healthPercentage;
	}

    public void RefreshArmorPoints(float armorPercentage){
        armorState = armorPercentage;
    }

    public void RefreshMunitionMount(float ammoPercentage){
        ammoState = ammoPercentage;
    }

    /// <summary>
    /// Moves the bar by at most speed × deltaTime per call, then clamps HP to 0..playermaxHP.
    /// </summary>
    void PlayerHPController()
	{
		if (PlayerHealth.fillAmount != actualState)
		{
			PlayerHealth.fillAmount = Mathf.MoveTowards (PlayerHealth.fillAmount, actualState, Time.deltaTime * speed);
        }

        if(playerHP >= playermaxHP){
            playerHP = playermaxHP;
        }

        if(playerHP < 0){
            playerHP = 0;
        }
	}

    /// <summary>
    /// Clamps armor to a fixed 0..100 range, whatever playermaxArmor is.
    /// </summary>
    void PlayerArmorController(){
        if (PlayerArmor.fillAmount != armorState)
            {
                PlayerArmor.fillAmount = Mathf.MoveTowards (PlayerArmor.fillAmount, armorState, Time.deltaTime * speed);
            }

            if(playerActualArmor >= 100){
                playerActualArmor = 100;
            }

            if(playerActualArmor <= 0){
                playerActualArmor = 0;
            }
    }

    /// <summary>
    /// The 0..200 clamp here is looser than the 0..1 clamp at the end of FixedUpdate.
    /// </summary>
    void PlayerAmmoBarController(){
        if (MunitionActiveBar.fillAmount != ammoState)
            {
                MunitionActiveBar.fillAmount = Mathf.MoveTowards (MunitionActiveBar.fillAmount, ammoState, Time.deltaTime * speed);
            }

            if(MunitionActive >= 200){
                MunitionActive = 200;
            }

            if(MunitionActive <= 0){
                MunitionActive = 0;
            }
    }

    /// <summary>
    /// Adds a fixed 20 to the total experience shared with PlayerScript.
    /// </summary>
    void AddExperience(){
        PlayerExp = PlayerExp + 20;
    }

    void ACheckPlayerExperince(){
    }

    /// <summary>
    /// The first check needs PlayerExp to equal 21 exactly (SumaExperience + 1 by default) to raise
    /// the level.
    /// </summary>
    void CheckPlayerExperince(){
        if(PlayerExp == SumaExperience + 1){
            PlayerLevel = PlayerLevel + 1;
            i = i+1;
        }

        if (i == i + 1) {
            NextLevel = PlayerExp + (SumaExperience * 2 + SumaExperience + 3);
        }

        if (PlayerExp >= NextLevel){
            PlayerLevel = PlayerLevel + 1;
            i = i + 1;
        }
        
        if(PlayerLevel < 5){
            playermaxArmor = 100.0f;
        }
    }

    /// <summary>
    /// These three add to this scene's LevelPoints, 20, 50 or 25, which are not part of Score until
    /// they are banked and PassScore pays them out.
    /// </summary>
    void AddScore(){
        LevelPoints = LevelPoints + 20;
    }

    void AddScoreDrop(){
        LevelPoints = LevelPoints + 50;
    }

    void AddScoreBonus(){
        LevelPoints = LevelPoints + 25;
    }

    void CheckPlayerScore(){

    }

    /// <summary>
    /// Shows the knockback portrait for 0.5 seconds and keeps the damage gate (OnKnockBack) shut
    /// for one second in total. With Costume equal to 1 the portrait is left as it is and only the
    /// flags clear.
    /// </summary>
    IEnumerator KnockBack(){
        if(Costume != 1){
            if(CostumeDress == 1){
                cgPlayerCostumeDressPanel.SetActive(false);
                cgPlayerKnockBackPanel.SetActive(false);
                cgPlayerKnockBackCostumePanel.SetActive(false);
                cgPlayerKnockBackCostumeDressPanel.SetActive(true);
                yield return new WaitForSeconds(0.5f);
                cgPlayerKnockBackCostumeDressPanel.SetActive(false);
                cgPlayerArmorFullPanel.SetActive(false);
                cgPlayerCostumePanel.SetActive(false);
                cgPlayerCostumeDressPanel.SetActive(true);
                PlayerKnockBack = false;
                yield return new WaitForSeconds(0.5f);
                OnKnockBack = false;
            }else{
                cgPlayerArmorFullPanel.SetActive(false);
                cgPlayerKnockBackPanel.SetActive(true);
                cgPlayerKnockBackCostumePanel.SetActive(false);
                cgPlayerKnockBackCostumeDressPanel.SetActive(false);
                yield return new WaitForSeconds(0.5f);
                cgPlayerKnockBackPanel.SetActive(false);
                cgPlayerArmorFullPanel.SetActive(true);
                cgPlayerCostumePanel.SetActive(false);
                cgPlayerCostumeDressPanel.SetActive(false);
                PlayerKnockBack = false;
                yield return new WaitForSeconds(0.5f);
                OnKnockBack = false;
            }
        }
        else{
            yield return new WaitForSeconds(0.5f);
            PlayerKnockBack = false;
            yield return new WaitForSeconds(0.5f);
            OnKnockBack = false;
        }
    }

    /// <summary>
    /// The projectile version: PlayerKnockBack clears after 0.2 s and the damage gate after 0.7 s,
    /// and only then does the usual portrait come back. Costume 1 is checked before CostumeDress.
    /// </summary>
    IEnumerator KnockBackE(){

        if(Costume == 1){
            cgPlayerCostumePanel.SetActive(false);
            cgPlayerKnockBackPanel.SetActive(false);
            cgPlayerKnockBackCostumePanel.SetActive(true);
            cgPlayerKnockBackCostumeDressPanel.SetActive(false);
            yield return new WaitForSeconds(0.2f);
            PlayerKnockBack = false;
            yield return new WaitForSeconds(0.5f);
            OnKnockBack = false;
            cgPlayerKnockBackCostumePanel.SetActive(false);
            cgPlayerArmorFullPanel.SetActive(false);
            cgPlayerCostumePanel.SetActive(true);
            cgPlayerCostumeDressPanel.SetActive(false);
        }
        else if(CostumeDress == 1){
            cgPlayerCostumeDressPanel.SetActive(false);
            cgPlayerKnockBackPanel.SetActive(false);
            cgPlayerKnockBackCostumePanel.SetActive(false);
            cgPlayerKnockBackCostumeDressPanel.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            PlayerKnockBack = false;
            yield return new WaitForSeconds(0.5f);
            OnKnockBack = false;
            cgPlayerKnockBackCostumeDressPanel.SetActive(false);
            cgPlayerArmorFullPanel.SetActive(false);
            cgPlayerCostumePanel.SetActive(false);
            cgPlayerCostumeDressPanel.SetActive(true);
        }
        else{
            cgPlayerArmorFullPanel.SetActive(false);
            cgPlayerKnockBackPanel.SetActive(true);
            cgPlayerKnockBackCostumePanel.SetActive(false);
            cgPlayerKnockBackCostumeDressPanel.SetActive(false);
            yield return new WaitForSeconds(0.2f);
            PlayerKnockBack = false;
            yield return new WaitForSeconds(0.5f);
            OnKnockBack = false;
            cgPlayerKnockBackPanel.SetActive(false);
            cgPlayerArmorFullPanel.SetActive(true);
            cgPlayerCostumePanel.SetActive(false);
            cgPlayerCostumeDressPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Every z press that gets past Attack's checks starts one of these, and the flag blocks
    /// further shots until it ends.
    /// </summary>
    IEnumerator AttackCooldown(){
        OnAttack = true;
        yield return new WaitForSeconds(1.1f);
        OnAttack = false;
    }

    /// <summary>
    /// OrbeBossDrop ignores this flag when it is picked up, but it still sets the flag.
    /// </summary>
    IEnumerator CollectOrbeCooldown(){
        Collect = 1;
        yield return new WaitForSeconds(0.1f);
        Collect = 0;
    }

    /// <summary>
    /// Heals 5 after 0.5 s, but only if Recovering was 1 when the coroutine started.
    /// </summary>
    IEnumerator OnRecoveryZone(){
        if(Recovering == 1){
        yield return new WaitForSeconds(0.5f);
        playerHP = playerHP + 5f;
        }
    }

    /// <summary>
    /// Enables retry after 5.2 s in total.
    /// </summary>
    IEnumerator PlayerDefeat(){
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForSeconds(5.1f);
        CanRetry = true;
    }

    /// <summary>
    /// Called through Invoke by name, 3 s after defeat.
    /// </summary>
    void RetryCooldown(){
        CanRetry = true;
        TextRetry.SetActive(true);
    }

    /// <summary>
    /// Writes PlayerScript.ToEvent directly, so the copy FixedUpdate takes keeps movement and
    /// damage blocked after defeat.
    /// </summary>
    void PlayerDefeatedVoid(){
        PlayerScript.ToEvent = 1;
        Defeated = true;
        SelectBGCG();
    }

    void ShowText(){
        TextRetry.SetActive(true);
    }

    void SelectBGCG(){
    }

    /// <summary>
    /// Leaving an enemy collider resets playerSpeed to 3, unless a knockback is in progress.
    /// </summary>
    void OnTriggerExit2D(Collider2D coll){
        if(coll.CompareTag("Enemy") && OnKnockBack == false){
            playerSpeed = 3f;
        }
    }

    /// <summary>
    /// A GameObject has one tag, so at most one tag branch runs per contact. Each damage branch
    /// lowers HP, runs CheckHP, lowers armor by defense, updates the armor status and starts the
    /// knockback and fade coroutines; only EProjectil uses the shorter KnockBackE and
    /// ChangeColorIdleE.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col){
        if(col.CompareTag("Enemy") && OnKnockBack == false && ToEvent == 0){
            PlayerKnockBack = true;
            OnKnockBack = true;
            DownHP();
            CheckHP();
            DownArmorPoints();
            CheckArmorPoints();
            StartCoroutine(KnockBack());
            StartCoroutine(ChangeColorIdle());
        }

        if(col.CompareTag("EnemyAttack") && OnKnockBack == false && ToEvent == 0){
            PlayerKnockBack = true;
            OnKnockBack = true;
            DownHPE();
            CheckHP();
            DownArmorPoints();
            CheckArmorPoints();
            StartCoroutine(KnockBack());
            StartCoroutine(ChangeColorIdle());
        }

        if(col.CompareTag("BossEnemy") && OnKnockBack == false && ToEvent == 0){
            PlayerKnockBack = true;
            OnKnockBack = true;
            DownHPBs();
            CheckHP();
            DownArmorPoints();
            CheckArmorPoints();
            StartCoroutine(KnockBack());
            StartCoroutine(ChangeColorIdle());
        }

        if(col.CompareTag("BossEnemyAttack") && OnKnockBack == false && ToEvent == 0){
            PlayerKnockBack = true;
            OnKnockBack = true;
            DownHPP();
            CheckHP();
            DownArmorPoints();
            CheckArmorPoints();
            StartCoroutine(KnockBack());
            StartCoroutine(ChangeColorIdle());
        }

        if(col.CompareTag("EProjectil") && OnKnockBack == false && ToEvent == 0){
            PlayerKnockBack = true;
            OnKnockBack = true;
            DownHPEP();
            CheckHP();
            DownArmorPoints();
            CheckArmorPoints();
            StartCoroutine(KnockBackE());
            StartCoroutine(ChangeColorIdleE());
        }

        if(col.CompareTag("BProjectil") && OnKnockBack == false && ToEvent == 0){
            PlayerKnockBack = true;
            OnKnockBack = true;
            DownHPBP();
            CheckHP();
            DownArmorPoints();
            CheckArmorPoints();
            StartCoroutine(KnockBack());
            StartCoroutine(ChangeColorIdle());
        }

        // Adds the full max HP and 100 armor, which the clamps cut back on the next step; for
        // example, 100 of 360 HP becomes 460 and is clamped to 360.
        if(col.CompareTag("RecoveryZone") && OnRecovery == 0){
            PlayerOnRecoveryZone();
            StartCoroutine(OnRecoveryCooldown());
            OnRecovery = 1;
        }

        // Orbs add to this scene's LevelPoints; contact during knockback is ignored.
        if(col.CompareTag("Orbe") && OnKnockBack == false && Collect == 0){
            Collect = 1;
            AddScore();
            StartCoroutine(CollectOrbeCooldown());
        }

        // Unlike the other two orb kinds, this one does not check Collect, so it counts even
        // during another orb's 0.1 s window.
        if(col.CompareTag("OrbeBossDrop") && OnKnockBack == false){
            Collect = 1;
            AddScoreDrop();
            StartCoroutine(CollectOrbeCooldown());
        }

        if(col.CompareTag("OrbeStageBonus") && OnKnockBack == false && Collect == 0){
            Collect = 1;
            AddScoreBonus();
            StartCoroutine(CollectOrbeCooldown());
        }

        // E06Zone does not check or set OnZone, so it takes armor on every entry.
        if(col.CompareTag("E06Zone")){
            DownArmorPointsZone();
            CheckArmorPoints();
            StartCoroutine(RestartSpeeds());
        }

        // Entering a zone sets OnZone, which gives ZoneSpeed until the RestartSpeeds started here
        // clears it 2 s later; further zone entries during that time do nothing.
        if(col.CompareTag("Zone06") && OnZone == 0){
            DownArmorPointsZone();
            CheckArmorPoints();
            StartCoroutine(RestartSpeeds());
            OnZone = 1;
        }

        if(col.CompareTag("ZoneTPlant") && OnZone == 0){
            DownArmorPointsZone();
            CheckArmorPoints();
            StartCoroutine(RestartSpeeds());
            OnZone = 1;
        }

        if(col.CompareTag("ZoneBossExtra") && OnZone == 0){
            DownArmorPointsZone();
            CheckArmorPoints();
            StartCoroutine(RestartSpeeds());
            OnZone = 1;
        }

        if(col.CompareTag("Zone06Slime") && OnZone == 0){
            DownArmorPointsZone();
            CheckArmorPoints();
            StartCoroutine(RestartSpeeds());
            OnZone = 1;
        }
        // A LevelClear contact while no clear is active pays out the banked totals once.
        if(col.CompareTag("LevelClear") && ClearLevel == 0){
            PassScore();
        }

        if(col.CompareTag("Recovery")){
            RecoverHP();
        }

        if(col.CompareTag("ArmorRecovery")){
            RecoverArmorPoints();
            CheckArmorPoints();
        }

        // Banks this scene's points and experience into the GameStatusScript totals;
        // PassPointsCooldown stops a second contact from adding them again.
        if(col.CompareTag("ChangeSceneCollider") && PassPointsCooldown == 0){
            GameStatusScript.ClearLevelScore = GameStatusScript.ClearLevelScore + LevelPoints;
            GameStatusScript.ClearLevelExp = GameStatusScript.ClearLevelExp + LevelExp;
            SumaLevelPoints = 0;
            SumaLevelExp = 0;
            PassPointsCooldown = 1;
        }

        // Experience orbs add to PlayerExp directly, not to LevelExp.
        if(col.CompareTag("OrbeExp") && OnKnockBack == false && CollectExp == 0){
            CollectExp = 1;
            AddExp();
            StartCoroutine(CollectExpCooldown());
        }

        if(col.CompareTag("OrbeRecovery") && OnKnockBack == false && CollectRecovery == 0){
            CollectRecovery = 1;
            OrbeRecoveryVoid();
            StartCoroutine(CollectRecoveryCooldown());
        }

        if(col.CompareTag("OrbeScore") && OnKnockBack == false && CollectScore == 0){
            CollectScore = 1;
            OrbeScoreVoid();
            StartCoroutine(CollectScoreCooldown());
        }

        // Cartridges refill the stage pool by 50, not the loaded round.
        if(col.CompareTag("Cartdridge") && OnKnockBack == false && CollectCartdridge == 0){
            CollectCartdridge = 1;
            AddMunition();
            StartCoroutine(CollectCartdridgeCooldown());
        }

        // This only holds the flag for 0.1 s; nothing else happens here.
        if(col.CompareTag("ExpZone") && OnKnockBack == false && OnZoneExp == 0){
            OnZoneExp = 1;
            StartCoroutine(OnZoneExpCooldown());
        }
    }

    /// <summary>
    /// No cap is applied to the stage pool here.
    /// </summary>
    void AddMunition(){
        StageMunition = StageMunition + 50;
    }

    IEnumerator CollectCartdridgeCooldown(){
        yield return new WaitForSeconds(0.1f);
        CollectCartdridge = 0;
    }

    void AddExp(){
        PlayerExp = PlayerExp + 20;
    }

    IEnumerator CollectExpCooldown(){
        yield return new WaitForSeconds(0.1f);
        CollectExp = 0;
    }

    void OrbeRecoveryVoid(){
        playerHP = playerHP + 15;
    }

    IEnumerator CollectRecoveryCooldown(){
        yield return new WaitForSeconds(0.1f);
        CollectRecovery = 0;
    }

    void OrbeScoreVoid(){
        Score = Score + 25;
    }

    IEnumerator CollectScoreCooldown(){
        yield return new WaitForSeconds(0.1f);
        CollectScore = 0;
    }

    IEnumerator OnZoneExpCooldown(){
        yield return new WaitForSeconds(0.1f);
        OnZoneExp = 0;
    }

    IEnumerator ArmorPickUpCooldown(){
        yield return new WaitForSeconds(0.1f);
        ArmorPickUp = 0;
    }

    void PlayerLevelLimitDebug(){
    }
    void OnTriggerStay2D(Collider2D coll){
    }

    /// <summary>
    /// Moves the banked totals into Score and PlayerExp, then puts the GameStatusScript totals back
    /// to the values captured in Start. For example, with 100 captured and 40 banked in this scene,
    /// Score gains 140 and the total returns to 100.
    /// </summary>
    void PassScore(){
        Score = Score + GameStatusScript.ClearLevelScore;
        PlayerExp = PlayerExp + GameStatusScript.ClearLevelExp;
        GameStatusScript.ClearLevelScore = 0;
        GameStatusScript.ClearLevelExp = 0;
        // The two zero assignments just above are replaced here by the values captured in Start.
        GameStatusScript.ClearLevelScore = ClearLevelPoints;
        GameStatusScript.ClearLevelExp = ClearLevelExp;
        SumaLevelPoints = 0;
        SumaLevelExp = 0;
        ToEvent = 1;
        ClearLevel = 1;
        scorePassed = true;
        // Invoke looks up DebugHPVoid by name and runs it 0.5 s later, after this step's bar
        // controllers have already run.
        Invoke("DebugHPVoid", 0.5f);
    }

    /// <summary>
    /// Applies the upgrade tiers, which refills HP, and clamps HP, armor and ammo at once.
    /// </summary>
    void DebugHPVoid(){
            MejorasController();
            PlayerHPController();
            PlayerArmorController();
            PlayerAmmoBarController();
    }

    void RestartPointsVoid(){
        LevelPoints = 0;
        LevelExp = 0;
    }

    /// <summary>
    /// Each zone entry or c release starts one of these, and the first to finish clears OnZone even
    /// if another was started later.
    /// </summary>
    IEnumerator RestartSpeeds(){
        yield return new WaitForSeconds(2);

        playerSpeed = 3;
        speedLv5 = 3.5f;
        speedLv15 = 5;
        speedLv20 = 6.5f;

        OnZone = 0;
    }

    /// <summary>
    /// Sets both bar targets above 1 when the result is over the maximum; the next step clamps HP
    /// and armor back to their limits.
    /// </summary>
    void PlayerOnRecoveryZone(){
        playerHP = playerHP + playermaxHP;
        RefreshHP(playerHP/playermaxHP);
        playerActualArmor = playerActualArmor + 100;
        RefreshArmorPoints(playerActualArmor/playermaxArmor);
    }

    IEnumerator OnRecoveryCooldown(){
        yield return new WaitForSeconds(5);
        OnRecovery = 0;
    }

    /// <summary>
    /// MoveStages 0 uses StartStages, and 1, 3, 4 and 5 use their own spawn transforms. Only this
    /// local copy is reset to 0; GameStatusScript.MoveStages keeps its value.
    /// </summary>
    void PlayerSpawnPosition(){
        PlayerMoveStages = GameStatusScript.MoveStages;

            if(PlayerMoveStages == 0){
                transform.position = StartStages.position;
            }

            if(PlayerMoveStages == 1){
                transform.position = SpawnStages.position;
                PlayerMoveStages = 0;
            }

            // Stage 2 leaves the player where the scene placed it.
            if(PlayerMoveStages == 2){
                PlayerMoveStages = 0;
            }

            if(PlayerMoveStages == 3){
                transform.position = SpawnStagesExtra.position;
                PlayerMoveStages = 0;
            }

            if(PlayerMoveStages == 4){
                transform.position = SpawnStagesBossFight.position;
                PlayerMoveStages = 0;
            }

            if(PlayerMoveStages == 5){
                transform.position = SpawnStagesBonus.position;
                PlayerMoveStages = 0;
            }
    }

    public void LevelUPSound(){
        audioSource.clip = soundReachLevel;
        audioSource.Play();
    }

    /// <summary>
    /// Plays once for each milestone: levelUP stays nonzero while the level remains on the
    /// milestone, and it goes back to 0 as soon as the level leaves it. Reaching 5 plays the sound
    /// and sets levelUP to 1, staying at 5 plays nothing more, and reaching 6 resets it.
    /// </summary>
    public void LevelUPSoundController(){
        if(PlayerLevel == 5 || PlayerLevel == 10 || PlayerLevel == 15 || PlayerLevel == 20 || PlayerLevel == 25 || PlayerLevel == 30 || PlayerLevel == 35 || PlayerLevel == 40 || PlayerLevel == 45 || PlayerLevel == 50 || PlayerLevel == 55 || PlayerLevel == 60 || PlayerLevel == 65 || PlayerLevel == 70 || PlayerLevel == 75 || PlayerLevel == 80 || PlayerLevel == 85 || PlayerLevel == 90 || PlayerLevel == 95 || PlayerLevel == 99){
            levelUpCero = 1;
        }
        else{
            // Resetting here lets the next milestone play its sound.
            levelUP = 0;
            levelUpCero = 0;
        }

        
        if(PlayerLevel == 5 && levelUP == 0){
            LevelUPSound();
            levelUP = 1;
        }
        if(PlayerLevel == 10 && levelUP == 0){
            LevelUPSound();
            levelUP = 2;
        }
        if(PlayerLevel == 15 && levelUP == 0){
            LevelUPSound();
            levelUP = 3;
        }
        if(PlayerLevel == 20 && levelUP == 0){
            LevelUPSound();
            levelUP = 4;
        }
        if(PlayerLevel == 25 && levelUP == 0){
            LevelUPSound();
            levelUP = 5;
        }
        if(PlayerLevel == 30 && levelUP == 0){
            LevelUPSound();
            levelUP = 6;
        }
        if(PlayerLevel == 35 && levelUP == 0){
            LevelUPSound();
            levelUP = 7;
        }
        if(PlayerLevel == 40 && levelUP == 0){
            LevelUPSound();
            levelUP = 8;
        }
        if(PlayerLevel == 45 && levelUP == 0){
            LevelUPSound();
            levelUP = 9;
        }
        if(PlayerLevel == 50 && levelUP == 0){
            LevelUPSound();
            levelUP = 10;
        }
        if(PlayerLevel == 55 && levelUP == 0){
            LevelUPSound();
            levelUP = 11;
        }
        if(PlayerLevel == 60 && levelUP == 0){
            LevelUPSound();
            levelUP = 12;
        }
        if(PlayerLevel == 65 && levelUP == 0){
            LevelUPSound();
            levelUP = 13;
        }
        if(PlayerLevel == 70 && levelUP == 0){
            LevelUPSound();
            levelUP = 14;
        }
        if(PlayerLevel == 75 && levelUP == 0){
            LevelUPSound();
            levelUP = 15;
        }
        if(PlayerLevel == 80 && levelUP == 0){
            LevelUPSound();
            levelUP = 16;
        }
        if(PlayerLevel == 85 && levelUP == 0){
            LevelUPSound();
            levelUP = 17;
        }
        if(PlayerLevel == 90 && levelUP == 0){
            LevelUPSound();
            levelUP = 18;
        }
        if(PlayerLevel == 95 && levelUP == 0){
            LevelUPSound();
            levelUP = 19;
        }
        if(PlayerLevel == 99 && levelUP == 0){
            LevelUPSound();
            levelUP = 20;
        }
    }
    void DrawOnGizmos(){
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }

    /// <summary>
    /// Lowers the sprite's alpha to about 0.29 for 1 s after a hit, then restores full opacity;
    /// ChangeColorIdleE does the same for 0.7 s.
    /// </summary>
    IEnumerator ChangeColorIdle(){
        Color newColor = new Color(1f, 1f, 1f, 0.29411764705882354f);
        spriteRenderer.color = newColor;
        yield return new WaitForSeconds(1f);
        Color newColorb = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = newColorb;
    }

    IEnumerator ChangeColorIdleE(){
        Color newColor = new Color(1f, 1f, 1f, 0.29411764705882354f);
        spriteRenderer.color = newColor;
        yield return new WaitForSeconds(0.7f);
        Color newColorb = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = newColorb;
    }

    /// <summary>
    /// Publishes score, experience and level to GameStatusScript on every step.
    /// </summary>
    void GameStatusScriptPassFloats(){
        GameStatusScript.playerScore = Score;
        GameStatusScript.playerExperience = PlayerExp;
        GameStatusScript.playerLevel = PlayerLevel;
    }

    /// <summary>
    /// The reverse of GameStatusScriptPassFloats, and it also restores the munition type into
    /// Bulletfloat.
    /// </summary>
    void LoadedData(){
        Score = GameStatusScript.playerScore;
        PlayerExp = GameStatusScript.playerExperience;
        PlayerLevel = GameStatusScript.playerLevel;
        Bulletfloat = GameStatusScript.playerMunitionType;
    }
}
