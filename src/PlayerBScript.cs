/*
 * Drives one player character in a Unity 2D scene. It reads the keyboard each physics step to set
 * Rigidbody2D velocity and animator flags. It fires bullets from a magazine that is refilled from
 * a stage reserve, and it applies damage, armor loss, pickups and zone effects from trigger
 * entries. Start seeds stats either from fixed new-game values or from purchase levels in
 * GameStatusScript via Player2, places the player and resets many static flags. FixedUpdate then
 * mirrors statics into inspector fields, picks the speed, runs movement, attack and bar easing,
 * and writes score, experience and level back to GameStatusScript. Several statics are properties
 * forwarding to PlayerScript, so that state is shared with it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerBScript : MonoBehaviour
{
    //My Player
    public Rigidbody2D rb2D;
    public BoxCollider2D colaider;
    public SpriteRenderer spriteRenderer;

    //PlayerMoveAnimation
    public Animator animator;

    //PlayerBButtonCooldown
    [SerializeField] private static float BC;
    [SerializeField] private float BCfloat;

    /// <summary>
    /// Set true by AttackCooldown for 0.1 s after each Z attempt in Attack, and Attack refuses to
    /// fire while it is set. This caps firing at one shot per cooldown window, plus however many
    /// physics steps pass before the flag clears.
    /// </summary>
    public static bool OnAttack;
    public int i;
    /// <summary>
    /// Read only by DrawOnGizmos as the radius of the yellow wire sphere around the player.
    /// </summary>
    public float rangeAttack = 7f;


    //PlayerAttack
    public GameObject bulletPrefab;
    /// <summary>
    /// Attack spawns bulletPrefab at this transform's position and rotation, so the muzzle point
    /// follows this object, not the player pivot.
    /// </summary>
    public Transform spawnBullet;
    public GameObject bulletBPrefab;
    public GameObject bulletCPrefab;
    public GameObject bulletD1Prefab;
    public GameObject bulletD2Prefab;
    public GameObject bulletD3Prefab;
    public GameObject bulletEPrefab;

    /// <summary>
    /// Attack fires only while this is 0. FixedUpdate copies it into Bulletfloat every step, so
    /// writes to Bulletfloat alone do not last past the next step.
    /// </summary>
    public static float Bullet;
    public float Bulletfloat;
    /// <summary>
    /// Fallback speed when PlayerLevel is none of 5, 10, 15, 20 or 25, used by RestoreSpeeds and by
    /// the level selection in FixedUpdate. RestartSpeeds puts it back to 5.
    /// </summary>
    public float playerSpeed = 5f;

    /// <summary>
    /// Velocity component assigned to an axis when neither key of that axis is held. With the
    /// default 0 the player stops dead on that axis instead of sliding.
    /// </summary>
    public float playerStanding;

    /// <summary>
    /// Rounds missing from the magazine, recomputed each FixedUpdate as MaxMunitionActive -
    /// MunitionActive. For example, 300 - 260 = 40, and LoadAmmo uses that as its refill request.
    /// </summary>
    public float Munitionfloat;
    public static float Munition;

    /// <summary>
    /// Clamped to the range [0, playermaxHP] by PlayerHPController each step. Overshoot from
    /// pickups such as +220 in PlayerOnRecoveryZone is therefore trimmed one step later.
    /// </summary>
    public float playerHP;
    public float playermaxHP;
    /// <summary>
    /// Copied from playerHP at the start of every FixedUpdate, so it lags any damage taken later in
    /// that step.
    /// </summary>
    public static float playerHPsaved;
    /// <summary>
    /// Used as the divisor for the armor bar fraction. The armor clamp in PlayerArmorController
    /// uses the literal 100, so the two must change together.
    /// </summary>
    public float playermaxArmor = 100f;
    public float playerActualArmor;

    //PlayerNewSpeed
    private float actualState;
    /// <summary>
    /// Target fill for the armor bar. RefreshArmorPoints writes it, and PlayerArmorController moves
    /// the bar toward it.
    /// </summary>
    private float armorState;
    public float speedLv5float;
    public float speedLv10float;
    public float speedLv15float;
    public float speedLv20float;
    public float speedLv25float;
    /// <summary>
    /// Per-level speeds picked by FixedUpdate and RestoreSpeeds. RestartSpeeds writes these same
    /// defaults back 2 s after it is started, so any runtime change to them is temporary.
    /// </summary>
    public static float speedLv5 = 5f;
    public static float speedLv10 = 6f;
    public static float speedLv15 = 7f;
    public static float speedLv20 = 8f;
    public static float speedLv25 = 9f;
    /// <summary>
    /// Magnitude given to each velocity axis by the movement methods. FixedUpdate recomputes it
    /// every step from the zone flag or PlayerLevel, and halves it while C is held, so values set
    /// elsewhere (for example in Player2) hold only until the next step.
    /// </summary>
    public static float speedStandard;
    public float speedStandardfloat;
    /// <summary>
    /// Bar easing rate. Each controller call moves a fill by at most 2 * deltaTime, so with a 0.02
    /// s step a full bar change of 1.0 takes 25 steps (0.5 s).
    /// </summary>
    private float speed = 2f;
    /// <summary>
    /// Rate for the single MoveTowards calls in Start and Player2. At 100 * deltaTime, any step of
    /// 0.01 s or more covers a full 0-to-1 change in one call.
    /// </summary>
    private float inicialSpeed = 100f;
    public float SumaExperience = 20f;
    public static float Loaded;
    public float Loadedfloat;
    /// <summary>
    /// Set on every accepted hit and cleared by KnockBack after 1 s. While it is true, damage
    /// triggers and most pickups are ignored, which gives a short invulnerability window.
    /// </summary>
    public static bool OnKnockBack;
    /// <summary>
    /// Set on every accepted hit and cleared by KnockBack after 0.5 s. While it is true,
    /// PlayerStatusPanels leaves the armor panels untouched.
    /// </summary>
    public static bool PlayerKnockBack;
    /// <summary>
    /// Replaces the level speed while OnZone is 1, until RestartSpeeds clears OnZone.
    /// </summary>
    public float ZoneSpeed = 1f;

    /// <summary>
    /// Facing flags. Move sets exactly one of them true whenever a direction key is held, and Start
    /// begins facing right to match the default positive localScale.
    /// </summary>
    public static bool faceLeft;
    public static bool faceRight;
    public static bool faceUp;
    public static bool faceDown;

    //PlayerUI
    public Image PlayerIdle;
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
    public float PlayerScore;
    /// <summary>
    /// Forwards to PlayerScript.Score, so both classes read and write one shared value. FixedUpdate
    /// caps it at 99999.
    /// </summary>
    public static float Score { get { return PlayerScript.Score; } set { PlayerScript.Score = value; } }
    public float PlayerAttack;
    public float PlayerDefense;
    private float PlayerActualLevel;
    /// <summary>
    /// Forwards to PlayerScript.boxArmor. ResourcesArmorPoints consumes the codes 1, 2 and 3 as
    /// +10, +20 and +50 armor and then resets it to 0. Other values stay pending and have no
    /// effect.
    /// </summary>
    public static float boxArmor { get { return PlayerScript.boxArmor; } set { PlayerScript.boxArmor = value; } }
    public float boxArmorfloat;

    /// <summary>
    /// Written by CheckArmorPoints: 0 for armor in (75, 100], 1 for (50, 75] and 2 for (0, 50]. At
    /// 0 or below it keeps its previous value.
    /// </summary>
    public static float PlayerArmorStatus;
    public float PlayerArmorStatusfloat;

    public static float DamageType;
    public float DamageTypeFloat;

    /// <summary>
    /// Read once at the start of the OnRecoveryZone coroutine to decide whether that coroutine
    /// heals.
    /// </summary>
    public static float Recovering;
    public float Recoveringfloat;

    /// <summary>
    /// Static level that selects the speed and the damage tier taken per hit. A new game sets it to
    /// 5, and Player2 derives it from purchases. It is copied to GameStatusScript.playerLevel every
    /// step.
    /// </summary>
    public static float PlayerLevel;
    public float PlayerLevelfloat;

    /// <summary>
    /// Forwards to PlayerScript.PlayerExp. FixedUpdate caps it at 25505, and AddExp adds 20 per
    /// experience orb.
    /// </summary>
    public static float PlayerExp { get { return PlayerScript.PlayerExp; } set { PlayerScript.PlayerExp = value; } }

    public float PlayerExpfloat;

    public float NextLevel;

    /// <summary>
    /// Current position sampled in Move, compared against playerMoving to choose Walk animator
    /// flags.
    /// </summary>
    public Vector2 playerPosition;
    /// <summary>
    /// Position one unit ahead in the held direction, or the current position when no key is held.
    /// Move offsets only one axis, with up, down, left and right tested in that order.
    /// </summary>
    public Vector2 playerMoving;

    /// <summary>
    /// Direction code written by PlayerDirectionalMove from the arrow keys. It keeps its last value
    /// when no arrow key is held.
    /// </summary>
    public static float playerDirectional;
    public float playerDirectionalfloat;

    /// <summary>
    /// cgController sets this to 1 when armor is 50 or less and 0 otherwise. Start clears it and
    /// cgType.
    /// </summary>
    public static float canHG;
    public float canHGfloat;
    public static float cgType;
    public float cgTypefloat;

    /// <summary>
    /// Hidden in Start, then shown with CanRetry by ShowText or RetryCooldown 3 s after defeat.
    /// </summary>
    public GameObject TextRetry;
    /// <summary>
    /// PlayerStatusPanels keeps one of the full, medium and low panels active by armor band.
    /// KnockBack swaps the full panel for the knockback panel for 0.5 s.
    /// </summary>
    public GameObject cgPlayerArmorFullPanel;
    public GameObject cgPlayerKnockBackPanel;
    public GameObject cgPlayerArmorMediumPanel;
    public GameObject cgPlayerArmorLowPanel;
    public static float OnHG;
    public float OnHGfloat;

    //StationControll
    public static float ToEvent;
    public float ToEventFloat;

    //PlayerPanelsStatus
    public static float panelParticles;
    public float panelParticlesFloat;
    
    //MoveToPlayerInitialState
    public static float PlayerMoveStages;
    public float PlayerMoveStagesfloat;

    //MoveToStages
    public Transform SpawnStages;
    public Transform StartStages;
    public Transform SpawnStagesExtra;
    public Transform SpawnStagesBossFight;
    public Transform SpawnStagesBonus;

    //Sounds
    public AudioSource audioSource;
    public AudioClip soundDamage;
    public AudioClip soundSelectMunition;
    /// <summary>
    /// Latch for LevelUPSoundController. It is nonzero after the sound plays for a listed level and
    /// returns to 0 once the level is off the list.
    /// </summary>
    public static float levelUP;
    public AudioClip soundReachLevel;
    /// <summary>
    /// Set to 1 on entering a slowing zone tag, and cleared by RestartSpeeds 2 s later. While it is
    /// 1, speed is ZoneSpeed and further entries to those zone tags (except E06Zone) are ignored.
    /// </summary>
    private static float OnZone;
    public AudioClip Zone06sound;
    public AudioClip ZoneTPlantsound;
    public AudioClip ZoneBossExtrasound;

    /// <summary>
    /// Set to 1 on entering a RecoveryZone and cleared 5 s later by OnRecoveryCooldown, so the full
    /// heal happens at most once per 5 s.
    /// </summary>
    public static float OnRecovery;
    public float OnRecoveryfloat;
    /// <summary>
    /// Gate for the Orbe and OrbeStageBonus pickups. The trigger sets it to 1 and
    /// CollectOrbeCooldown clears it after 0.1 s, so overlapping orbes in one step score once.
    /// </summary>
    public static float Collect;
    public float Collectfloat;

    /// <summary>
    /// Working values of playerLevelUpvoid: a level counter, the experience at the last level-up
    /// and the next threshold.
    /// </summary>
    public float playerLevelVoid;
    public float playerExpVoid;
    public float playerNextLevelVoid;
    public static float playerNextLevelVoidstatic;
    public float levelUpCero;

    //AimPlayerControl
    public static bool OnAim;

    //AmmoController
    public static bool ReLoad;
    /// <summary>
    /// Target fill for the ammo bar. RefreshMunitionMount writes it, and PlayerAmmoBarController
    /// moves the bar toward it.
    /// </summary>
    private float ammoState = 1f;

    //LoadAmmoController
    public static float MunitionActive;
    /// <summary>
    /// Reserve that LoadAmmo draws from. Each Cartdridge pickup adds 50, and it has no upper clamp.
    /// </summary>
    public float StageMunitionfloat;
    public float MunitionActivefloat;
    public float MaxMunitionActive;
    public Image MunitionActiveBar;
    public Text StageMunitionText;
    public Text MunitionActiveText;
    public Text MaxMunitionActiveText;

    //OrbePoints
    public static float OrbesPoints;
    public float OrbesPointsfloat;

    //BossFightExtra
    public static float HPMejora;
    public static float DefMejora;
    public static float ATKMejora;
    public static float BulletMejora;
    public float HPMejorafloat;
    public float DefMejorafloat;
    public float ATKMejorafloat;
    public float BulletMejorafloat;

    //ClearLevel
    public static float ClearLevel { get { return PlayerScript.ClearLevel; } set { PlayerScript.ClearLevel = value; } }
    public float ClearLevelfloat;
    public static bool OnStore { get { return PlayerScript.OnStore; } set { PlayerScript.OnStore = value; } } 
    public static bool ClearedLevel { get { return PlayerScript.ClearedLevel; } set { PlayerScript.ClearedLevel = value; } }
    public static bool Defeated { get { return PlayerScript.Defeated; } set { PlayerScript.Defeated = value; } }
    /// <summary>
    /// Points and experience earned in the current scene. Start resets both to 0, and the
    /// ChangeSceneCollider trigger folds them into the GameStatusScript totals.
    /// </summary>
    public static float LevelPoints { get { return PlayerScript.LevelPoints; } set { PlayerScript.LevelPoints = value; } }
    public static float LevelExp { get { return PlayerScript.LevelExp; } set { PlayerScript.LevelExp = value; } }
    public float LevelPointsfloat;
    public float LevelExpfloat;
    /// <summary>
    /// Recomputed each step as the carried-over clear totals plus this scene's values, and shown in
    /// the level score texts.
    /// </summary>
    public static float SumaLevelPoints;
    public static float SumaLevelExp;
    public float SumaLevelPointsfloat;
    public float SumaLevelExpfloat;

    //ChangeCostumeStatic
    public static float Cstatic;
    public float Cfloat;

    //OnMoveMapEvent
    public static float OnMoveEvent;
    public float OnMoveEventfloat;

    //Costumes

    public static float Costume;
    public float Costumefloat;
    public static float CostumeDress;
    public float CostumeDressfloat;
    /// <summary>
    /// When true, pressing X loads the MainMenu scene. ShowText, RetryCooldown and PlayerDefeat set
    /// it.
    /// </summary>
    public static bool CanRetry;

    //Scene Change
    public static float OnSceneChange;
    public float OnSceneChangefloat;

    //PassPointsControll
    public static float ClearLevelPoints;
    public float ClearLevelPointsfloat;
    public static float ClearLevelExp;
    public float ClearLevelExpfloat;

    /// <summary>
    /// 0 at Start and 1 after the first ChangeSceneCollider hit, so the scene's points are added to
    /// the GameStatusScript totals once per load.
    /// </summary>
    public float PassPointsCooldown;

    //Pickups
    public static float ArmorPickUp;
    public float ArmorPickUpfloat;
    /// <summary>
    /// Spawned once in Start when GameStatusScript.ShieldPurchased is 1, at SpawnShield's pose.
    /// </summary>
    public GameObject ShieldPrefab;
    public Transform SpawnShield;

    //OrbeController
    public static float CollectExp;
    public float CollectExpfloat;
    public static float CollectScore;
    public float CollectScorefloat;
    public static float CollectCartdridge;
    public float CollectCartdridgefloat;
    public static float CollectRecovery;
    public float CollectRecoveryfloat;

    //MapEffects
    public static float OnZoneExp;
    public float OnZoneExpfloat;
    /// <summary>
    /// Set to 1 in Start when the shield is bought. The DownHP variants other than DownHP take a
    /// smaller HP loss while it is 1.
    /// </summary>
    public static float ShieldActive;
    public float ShieldActivefloat;

    void Awake()
    {
    }
    /// <summary>
    /// Order matters here: the stats come first, then the per-scene flags, the spawn position and
    /// the physics setup. The bars are set last, because their fractions need the final HP, armor
    /// and ammo values.
    /// </summary>
    void Start()
    {
        //Shield
        if (GameStatusScript.ShieldPurchased == 1f)
        {
            // The shield is instantiated as its own object rather than parented to the player.
            Instantiate(ShieldPrefab, SpawnShield.position, SpawnShield.rotation);
            ShieldActive = 1f;
        }

        //Default Variables
        if (GameStatusScript.NewGame == 1)
        {
            StageMunitionfloat = 2000;
            MaxMunitionActive = 300;
            MunitionActive = 300;
            
            playerHP = 220;
            playermaxHP = 220;
           
            playerActualArmor = 100;
            Score = 0;
            PlayerExp = 0;
            PlayerLevel = 5;
            MunitionActive = MaxMunitionActive;
        }
        else
        {
            Player2();
        }

        // Per-scene counters start fresh, while the clear totals carry over from GameStatusScript
        // so the level score text continues from earlier scenes.
        ArmorPickUp = 0;
        PassPointsCooldown = 0;
        ClearLevelPoints = GameStatusScript.ClearLevelScore;
        ClearLevelExp = GameStatusScript.ClearLevelExp;

        TextRetry.SetActive(false);
        CanRetry = false;
        // Turns on the full-armor panel so a panel is visible before PlayerStatusPanels first
        // runs.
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
        Loaded = GameStatusScript.Loaded;
        OnZone = 0;
        // Needs the spawn transforms assigned, since each known MoveStages code reads a
        // transform's position.
        PlayerSpawnPosition();

        // Zeroing these makes SumaLevelPoints equal to ClearLevelPoints until something is
        // collected in this scene.
        LevelExp = 0;
        LevelPoints = 0;
        PlayerExpfloat = PlayerExp;
        OrbesPointsfloat = OrbesPoints;

        // Physics2D.IgnoreLayerCollision changes the global layer matrix. These four pairs stop
        // colliding for every object on those layers, not just this player, until the setting is
        // changed again.
        Physics2D.IgnoreLayerCollision(8, 14, true);
        Physics2D.IgnoreLayerCollision(8, 17, true);
        Physics2D.IgnoreLayerCollision(10, 13, true);
        Physics2D.IgnoreLayerCollision(10, 17, true);

        canHG = 0f;
        cgType = 0;
        ToEvent = 0;
        BC = 1;
        // Clearing boxArmor stops a stale pickup code from granting armor on the first
        // FixedUpdate.
        boxArmor = 0;

        canHGfloat = canHG;
        cgTypefloat = cgType;
        Bulletfloat = Bullet;

        //PlayerUI
        actualState = PlayerHealth.fillAmount;
        PlayerHealth.fillAmount = Mathf.MoveTowards(PlayerHealth.fillAmount, actualState, Time.deltaTime * speed);

        armorState = PlayerArmor.fillAmount;
        PlayerArmor.fillAmount = Mathf.MoveTowards(PlayerArmor.fillAmount, armorState, Time.deltaTime * speed);

        ammoState = MunitionActiveBar.fillAmount;
        MunitionActiveBar.fillAmount = Mathf.MoveTowards(MunitionActiveBar.fillAmount, ammoState, Time.deltaTime * speed);

        //HP
        PlayerHealth.fillAmount = 1f;
        PlayerHealth.fillAmount = playerHP / playermaxHP;
        RefreshHP(playerHP / playermaxHP);
        PlayerHealth.fillAmount = Mathf.MoveTowards(PlayerHealth.fillAmount, actualState, Time.deltaTime * inicialSpeed);
        //Armor
        PlayerArmor.fillAmount = 1f;
        PlayerArmor.fillAmount = playerActualArmor / playermaxArmor;
        RefreshArmorPoints(playerActualArmor / playermaxArmor);
        PlayerArmor.fillAmount = Mathf.MoveTowards(PlayerArmor.fillAmount, armorState, Time.deltaTime * inicialSpeed);
        //Munition
        MunitionActiveBar.fillAmount = 1f;
        // With a new game this is 300/300 = 1, so the ammo bar starts full.
        MunitionActiveBar.fillAmount = MunitionActive / MaxMunitionActive;
        RefreshMunitionMount(MunitionActive / MaxMunitionActive);
        MunitionActiveBar.fillAmount = Mathf.MoveTowards(MunitionActiveBar.fillAmount, ammoState, Time.deltaTime * inicialSpeed);

        OnAttack = false;

        PlayerKnockBack = false;
        OnKnockBack = false;

        faceLeft = false;
        faceRight = true;
        faceUp = false;
        faceDown = false;

        // Refills the magazine again after the bars are set, so play always starts with a full
        // magazine whatever Player2 set.
        MunitionActive = MaxMunitionActive;
        // Clearing ClearLevel keeps FixedUpdate from marking the level cleared or calling
        // PassScore on the first step.
        ClearLevel = 0;

        Cstatic = 0;
    }


    /// <summary>
    /// Runs once per physics step. It mirrors statics into inspector fields, chooses the movement
    /// mode and runs attack and the bar controllers, then rewrites the UI texts. After that it
    /// passes the stats to GameStatusScript, applies caps, chooses the speed and reads the aim,
    /// reload and retry keys. Input is polled here, so key edges are seen at physics rate.
    /// </summary>
    void FixedUpdate()
    {
        ShieldActivefloat = ShieldActive;

        // This overwrites the local ToEvent each step, so a value set by CheckHP lasts only until
        // the next step unless PlayerScript.ToEvent holds it too (PlayerDefeatedVoid sets both).
        ToEvent = PlayerScript.ToEvent;

        // Recomputed before LoadAmmo can read it, so a reload requests exactly the current
        // shortfall.
        Munition = MaxMunitionActive - MunitionActive;
        Munitionfloat = Munition;

        ArmorPickUpfloat = ArmorPickUp;


        Costumefloat = Costume;
        CostumeDressfloat = CostumeDress;


        OnMoveEventfloat = OnMoveEvent;

        if (OnMoveEvent == 1)
        {
            spriteRenderer.enabled = false;
        }
        


        if (OnMoveEvent == 0)
        {
            spriteRenderer.enabled = true;
        }
        

        Cfloat = Cstatic;

        // ClearedLevel tracks ClearLevel every step, so setting ClearedLevel directly is undone on
        // the next step.
        if(ClearLevel == 1)
        {
            ClearedLevel = true;
        }
        else
        {
            ClearedLevel = false;
        }

        LevelPointsfloat = LevelPoints;
        LevelExpfloat = LevelExp;

        ClearLevelfloat = ClearLevel;

        HPMejorafloat = HPMejora;
        DefMejorafloat = DefMejora;
        ATKMejorafloat = ATKMejora;
        BulletMejorafloat = BulletMejora;

        OrbesPointsfloat = OrbesPoints;

        MunitionActivefloat = MunitionActive;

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

        PlayerDirectionalMove();

        // Cstatic is set further down from the C key, so this choice uses the value from the
        // previous step. Aim movement therefore starts one step after C is pressed.
        if (Cstatic == 0)
        {
            Move();
        }

        if (Cstatic == 1)
        {
            Move2();
        }

        // Attack runs before BulletCooldown, so BC reflects this step's Z press only after firing
        // has been decided.
        Attack();
        BulletCooldown();

        // These ease each bar toward its target, then clamp HP to [0, max], armor to [0, 100] and
        // the magazine to [0, 300].
        PlayerHPController();
        PlayerArmorController();
        PlayerAmmoBarController();

        // Consumes any pending boxArmor code and re-targets the armor bar, every step.
        ResourcesArmorPoints();

        //Controllers
        PlayerStatusPanels();

        PlayerScore = Score;

        PlayerExpfloat = PlayerExp;

        ScoreText.text = ("" + PlayerScore).ToString();

        ExperienceText.text = ("" + PlayerExp).ToString();

        actualHPText.text = ("" + playerHP).ToString();

        maxHPText.text = ("" + playermaxHP).ToString();

        PowerText.text = ("" + PlayerAttack).ToString();

        ArmorText.text = ("" + playerActualArmor).ToString();

        actualLevelText.text = ("" + PlayerLevelfloat).ToString();

        MunitionText.text = ("" + Munitionfloat).ToString();

        StageMunitionText.text = ("" + StageMunitionfloat).ToString();

        MaxMunitionActiveText.text = ("" + MaxMunitionActive).ToString();

        MunitionActiveText.text = ("" + MunitionActivefloat).ToString();

        // For example, 300 carried over plus 70 earned here shows as 370. The ChangeSceneCollider
        // zeroing is overwritten here on the next step.
        SumaLevelPoints = ClearLevelPoints + LevelPoints;

        SumaLevelExp = ClearLevelExp + LevelExp;

        LevelScoreText.text = ("" + SumaLevelPoints).ToString();

        LevelExperienceText.text = ("" + SumaLevelExp).ToString();

        PlayerScore = Score;

        PlayerArmorStatusfloat = PlayerArmorStatus;

        DamageTypeFloat = DamageType;

        Recoveringfloat = Recovering;

        PlayerLevelfloat = PlayerLevel;

        PlayerExpfloat = PlayerExp;

        // The stats are passed before the caps below, so a value past a cap reaches
        // GameStatusScript once before it is clamped. For example, experience 25525 is passed,
        // then capped to 25505, and the next step passes 25505.
        GameStatusScriptPassFloats();

        if (PlayerExp >= 25505f)
            PlayerExp = 25505f;

        if (Score >= 99999f)
            Score = 99999f;


        // In a zone the speed is fixed at ZoneSpeed regardless of level.
        if (OnZone == 1)
        {
            speedStandard = ZoneSpeed;
        }

        if (OnZone == 0)
        {
            // The level 5 test stands apart from the else-if chain that follows. At level 5 the
            // final else also runs, so speedStandard ends as playerSpeed (5 by default, equal to
            // speedLv5).
            if (PlayerLevel == 5)
            {
                speedStandard = speedLv5;
            }

            if (PlayerLevel == 10)
            {
                speedStandard = speedLv10;
            }

            else if (PlayerLevel == 15)
            {
                speedStandard = speedLv15;
            }

            else if (PlayerLevel == 20)
            {
                speedStandard = speedLv20;
            }

            else if (PlayerLevel == 25)
            {
                speedStandard = speedLv25;
            }

            else
            {
                speedStandard = playerSpeed;
            }
        }

        // While C is held, aiming turns on, the next step moves with Move2, and the speed chosen
        // above is halved. For example, level 10 gives 6, then 3.
        if (Input.GetKey("c"))
        {
            OnAim = true;
            Cstatic = 1;
            speedStandard = speedStandard / 2;
        }
        else if (Input.GetKeyDown("c"))
        {
            OnAim = true;
            Cstatic = 1;
            speedStandard = speedStandard / 2;
        }
        else
        {
            // Outside a zone, releasing C restores the level speed at once through RestoreSpeeds.
            // Inside a zone, ZoneSpeed stays in force.
            OnAim = false;
            Cstatic = 0;
            if (OnZone == 0)
            {
                RestoreSpeeds();
            }
        }

        // On release the speed statics and OnZone are reset after 2 s, which also ends any zone
        // slowdown still active.
        if (Input.GetKeyUp("c"))
        {
            OnAim = false;
            Cstatic = 0;
            StartCoroutine(RestartSpeeds());
        }

        // A reload needs S held, aiming on, no reload running and a magazine below 300. LoadAmmo
        // sets ReLoad immediately, so holding S starts one coroutine at a time.
        if (Input.GetKey("s") && OnAim == true && ReLoad == false && MunitionActive <300 && Cstatic == 1)
        {
           StartCoroutine(LoadAmmo());
        }

        // Loading the scene replaces this object, and CanRetry is static, so it is cleared here to
        // avoid an immediate second load in the next scene.
        if(CanRetry == true && Input.GetKey("x"))
        {
            SceneManager.LoadScene("MainMenu");
            CanRetry = false;
        }

        // PassScore repeats every step while the level stays cleared, keeping GameStatusScript in
        // step with later score changes.
        if (ClearLevel == 1)
        {
           PassScore();
        }
    }

    /// <summary>
    /// Applied when the game is not new. It resets HP, armor, ammo and score, then applies the A
    /// purchase tier, then lets a B purchase tier (1 to 4) override it, then applies the speed
    /// purchase. For example, A = 2, B = 0 and speed = 1 give level 15, defense 7, attack 5 and
    /// speed 7 + 2 = 9. FixedUpdate recomputes speedStandard on its first step, so these speed
    /// values are short-lived.
    /// </summary>
    private void Player2()
    {
        StageMunitionfloat = 2000;
        MaxMunitionActive = 300;
        MunitionActive = 300;

        playerHP = 220;
        playermaxHP = 220;

        playerActualArmor = 100;
        Score = 0;
        PlayerExp = 0;

        if (GameStatusScript.PlayerALevelPurchased == 0)
        {
            PlayerLevel = 5;
            PlayerLevelfloat = PlayerLevel;
            PlayerDefense = 5;
            PlayerAttack = 3;
            speedStandard = 5;
        }

        if (GameStatusScript.PlayerALevelPurchased == 1)
        {
            PlayerLevel = 10;
            PlayerLevelfloat = PlayerLevel;
            PlayerDefense = 6;
            PlayerAttack = 5;
            speedStandard = speedLv10;
        }

        if (GameStatusScript.PlayerALevelPurchased == 2)
        {
            PlayerLevel = 15;
            PlayerLevelfloat = PlayerLevel;
            PlayerDefense = 7;
            PlayerAttack = 6;
            speedStandard = speedLv15;
        }

        if (GameStatusScript.PlayerALevelPurchased == 3)
        {
            PlayerLevel = 20;
            PlayerLevelfloat = PlayerLevel;
            PlayerDefense = 8;
            PlayerAttack = 7;
            speedStandard = speedLv20;
        }

        if (GameStatusScript.PlayerALevelPurchased == 4)
        {
            PlayerLevel = 25;
            PlayerLevelfloat = PlayerLevel;
            PlayerDefense = 9;
            PlayerAttack = 9;
            speedStandard = speedLv25;
        }
        // Sets the ammo target before the bar block below, which then overwrites it with the same
        // fraction.
        RefreshMunitionMount(MunitionActive / MaxMunitionActive);

        if (GameStatusScript.PlayerBLevelPurchased == 1)
        {
            PlayerLevel = 10;
            PlayerLevelfloat = PlayerLevel;
            PlayerDefense = 7;
            PlayerAttack = 5;
            // B tiers use the next lower level's speed plus 2. For example, level 10 gets speedLv5
            // + 2 = 7.
            speedStandard = speedLv5 + 2;
        }

        if (GameStatusScript.PlayerBLevelPurchased == 2)
        {
            PlayerLevel = 15;
            PlayerLevelfloat = PlayerLevel;
            PlayerDefense = 9;
            PlayerAttack = 6;
            speedStandard = speedLv10 + 2;
        }

        if (GameStatusScript.PlayerBLevelPurchased == 3)
        {
            PlayerLevel = 20;
            PlayerLevelfloat = PlayerLevel;
            PlayerDefense = 12;
            PlayerAttack = 7;
            speedStandard = speedLv15 + 2;
        }

        if (GameStatusScript.PlayerBLevelPurchased == 4)
        {
            PlayerLevel = 25;
            PlayerLevelfloat = PlayerLevel;
            PlayerDefense = 14;
            PlayerAttack = 9;
            speedStandard = speedLv25 + 2;
        }

        // The speed purchase also overwrites the defense and attack chosen above with 7 and 5,
        // whatever tier was applied.
        if (GameStatusScript.PlayerSpeedPurchased == 1)
        {
            speedStandard = speedStandard + 2;
            PlayerLevelfloat = PlayerLevel;
            PlayerDefense = 7;
            PlayerAttack = 5;
        }

        //PlayerUI
        actualState = PlayerHealth.fillAmount;
        PlayerHealth.fillAmount = Mathf.MoveTowards(PlayerHealth.fillAmount, actualState, Time.deltaTime * speed);

        armorState = PlayerArmor.fillAmount;
        PlayerArmor.fillAmount = Mathf.MoveTowards(PlayerArmor.fillAmount, armorState, Time.deltaTime * speed);

        ammoState = MunitionActiveBar.fillAmount;
        MunitionActiveBar.fillAmount = Mathf.MoveTowards(MunitionActiveBar.fillAmount, ammoState, Time.deltaTime * speed);

        //HP
        PlayerHealth.fillAmount = 1f;
        PlayerHealth.fillAmount = playerHP / playermaxHP;
        RefreshHP(playerHP / playermaxHP);
        PlayerHealth.fillAmount = Mathf.MoveTowards(PlayerHealth.fillAmount, actualState, Time.deltaTime * inicialSpeed);
        //Armor
        PlayerArmor.fillAmount = 1f;
        PlayerArmor.fillAmount = playerActualArmor / playermaxArmor;
        RefreshArmorPoints(playerActualArmor / playermaxArmor);
        PlayerArmor.fillAmount = Mathf.MoveTowards(PlayerArmor.fillAmount, armorState, Time.deltaTime * inicialSpeed);
        //Munition
        MunitionActiveBar.fillAmount = 1f;
        MunitionActiveBar.fillAmount = MunitionActive / MaxMunitionActive;
        RefreshMunitionMount(MunitionActive / MaxMunitionActive);
        MunitionActiveBar.fillAmount = Mathf.MoveTowards(MunitionActiveBar.fillAmount, ammoState, Time.deltaTime * inicialSpeed);

    }


    //AimController
    IEnumerator AimCooldown()
    {
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// The refill happens after a 1 s wait, and ReLoad stays set until 0.1 s after it. The amount
    /// is the shortfall limited by the reserve. For example, 260 loaded, 40 missing and 2000 in
    /// reserve give 300 and 1960. With only 25 in reserve, the result is 285 loaded and 0 in
    /// reserve.
    /// </summary>
    IEnumerator LoadAmmo()
    {
        ReLoad = true;
        yield return new WaitForSeconds(1);
        // Munition is read after the wait, and firing is blocked by ReLoad during it, so the value
        // still matches the magazine.
        float loadAmount = Mathf.Min(Munition, StageMunitionfloat);
        MunitionActive = MunitionActive + loadAmount;
        StageMunitionfloat = StageMunitionfloat - loadAmount;
        RefreshMunitionMount(MunitionActive / MaxMunitionActive);
        yield return new WaitForSeconds(0.1f);
        ReLoad = false;
    }

    /// <summary>
    /// Movement while aiming. It sets velocity per axis like Move, but it does not change the
    /// facing flags or localScale, so the sprite keeps the direction it had when aiming began.
    /// </summary>
    void Move2()
    {
        //Controls
        {
            if (Input.GetKey("up") && ToEvent == 0)
            {
                rb2D.velocity = new Vector2(rb2D.velocity.x, speedStandard);
                animator.SetBool("WalkDown", true);
                animator.SetBool("WalkLeft", false);
                animator.SetBool("WalkRight", false);
            }
            else if (Input.GetKey("down") && ToEvent == 0)
            {
                rb2D.velocity = new Vector2(rb2D.velocity.x, -speedStandard);
                animator.SetBool("WalkDown", true);
                animator.SetBool("WalkLeft", false);
                animator.SetBool("WalkRight", false);
            }
            else
            {
                rb2D.velocity = new Vector2(rb2D.velocity.x, playerStanding);
                animator.SetBool("WalkUp", false);
                animator.SetBool("WalkDown", false);
            }


            if (Input.GetKey("left") && ToEvent == 0)
            {
                rb2D.velocity = new Vector2(-speedStandard, rb2D.velocity.y);
                animator.SetBool("WalkLeft", true);
                animator.SetBool("WalkUp", false);
                animator.SetBool("WalkDown", false);
            }
            else if (Input.GetKey("right") && ToEvent == 0)
            {
                rb2D.velocity = new Vector2(speedStandard, rb2D.velocity.y);
                animator.SetBool("WalkRight", true);
                animator.SetBool("WalkUp", false);
                animator.SetBool("WalkDown", false);
            }
            else
            {
                rb2D.velocity = new Vector2(playerStanding, rb2D.velocity.y);
                animator.SetBool("WalkLeft", false);
                animator.SetBool("WalkRight", false);
            }

            // Moving against the current facing keeps the Walk flag of the facing side set, so the
            // animation follows the facing rather than the travel direction.
            if (faceLeft == true && Input.GetKey("right"))
            {
                animator.SetBool("WalkLeft", true);
            }

            if (faceRight == true && Input.GetKey("left"))
            {
                animator.SetBool("WalkRight", true);
            }

            if(faceUp == true)
            {
                if (Input.GetKey("down"))
                {

                }
            }

            if (faceDown == true)
            {
                if (Input.GetKey("up"))
                {

                }
            }
        }
    }

    /// <summary>
    /// Starts with the full-armor panel visible. PlayerStatusPanels then corrects it by armor band.
    /// </summary>
    void SetBGPlayer()
    {

        cgPlayerArmorFullPanel.SetActive(true);
    }

    /// <summary>
    /// Maps HPMejora 0 to 20 onto a max HP of 120 + 5 × tier. For example, tier 4 gives 140. Values
    /// outside 0 to 20 keep the current max. HP is then refilled to max. DefMejora 1 adds 30
    /// defense on every call, so repeated calls stack.
    /// </summary>
    public void MejorasController()
    {
        //HP
        if (HPMejora == 0)
        {
            playermaxHP = 120;
        }
        else if (HPMejora == 1)
        {
            playermaxHP = 125;
        }
        else if (HPMejora == 2)
        {
            playermaxHP = 130;
        }
        else if (HPMejora == 3)
        {
            playermaxHP = 135;
        }
        else if (HPMejora == 4)
        {
            playermaxHP = 140;
        }
        else if (HPMejora == 5)
        {
            playermaxHP = 145;
        }
        else if (HPMejora == 6)
        {
            playermaxHP = 150;
        }
        else if (HPMejora == 7)
        {
            playermaxHP = 155;
        }
        else if (HPMejora == 8)
        {
            playermaxHP = 160;
        }
        else if (HPMejora == 9)
        {
            playermaxHP = 165;
        }
        else if (HPMejora == 10)
        {
            playermaxHP = 170;
        }
        else if (HPMejora == 11)
        {
            playermaxHP = 175;
        }
        else if (HPMejora == 12)
        {
            playermaxHP = 180;
        }
        else if (HPMejora == 13)
        {
            playermaxHP = 185;
        }
        else if (HPMejora == 14)
        {
            playermaxHP = 190;
        }
        else if (HPMejora == 15)
        {
            playermaxHP = 195;
        }
        else if (HPMejora == 16)
        {
            playermaxHP = 200;
        }
        else if (HPMejora == 17)
        {
            playermaxHP = 205;
        }
        else if (HPMejora == 18)
        {
            playermaxHP = 210;
        }
        else if (HPMejora == 19)
        {
            playermaxHP = 215;
        }
        else if (HPMejora == 20)
        {
            playermaxHP = 220;
        }

        // Refilling to the new max makes the HP fraction exactly 1.
        playerHP = playermaxHP;
        RefreshHP(playerHP / playermaxHP);

        //DEF
        if (DefMejora == 0)
        {
            PlayerDefense = PlayerDefense + 0;
        }
        else if (DefMejora == 1)
        {
            PlayerDefense = PlayerDefense + 30;
        }

        //ATK
        if (ATKMejora == 0)
        {

        }
        else if (ATKMejora == 1)
        {

        }


        //BulletPower
        if (BulletMejora == 0)
        {

        }
        else if (BulletMejora == 1)
        {

        }
        else if (BulletMejora == 2)
        {

        }
        else if (BulletMejora == 3)
        {

        }

        // The targets for all three bars are refreshed, so their fills ease to the new fractions
        // on the following steps.
        RefreshHP(playerHP / playermaxHP);

        RefreshArmorPoints(playerActualArmor / playermaxArmor);

        RefreshMunitionMount(MunitionActive / MaxMunitionActive);
    }

    /// <summary>
    /// Holding E adds 100 score and 100 experience per call. Both are still subject to the caps in
    /// FixedUpdate.
    /// </summary>
    void TestButton()
    {
        if (Input.GetKey("e"))
        {
            Score = Score + 100;
            PlayerExp = PlayerExp + 100;
        }
    }

    /// <summary>
    /// Raises the level by one when experience reaches the threshold, then sets the next threshold
    /// from the level counter and the current experience. For example, at level 1 the threshold is
    /// 87.5. At 90 experience the level becomes 2, the counter becomes 1, and the next threshold is
    /// 1 × 3.5 + 42 + 90 = 135.5. The level is capped at 25.
    /// </summary>
    void playerLevelUpvoid()
    {

        if (PlayerLevel == 1)
            playerNextLevelVoid = 87.5f;

        if (PlayerExp >= playerNextLevelVoid)
        {
            PlayerLevel++;
            playerLevelVoid++;
            playerExpVoid  = PlayerExp;
            playerNextLevelVoid = playerLevelVoid * 3.5f + 42 + playerExpVoid;
        }


        if (PlayerLevel >= 25)
            PlayerLevel = 25;
    }

    /// <summary>
    /// Branches on BulletMejora 0 to 3 with no effect on state.
    /// </summary>
    void LimitMunition()
    {
        if (BulletMejora == 0)
        {
        }

        if (BulletMejora == 1)
        {
        }

        if (BulletMejora == 2)
        {
        }

        if (BulletMejora == 3)
        {
        }
    }

    void MunitionType()
    {
    }

    /// <summary>
    /// A shot needs Z held, no active cooldown, no blocking event, aiming on and no reload. The
    /// bullet itself also needs Bullet at 0 and at least one round.
    /// </summary>
    void Attack()
    {
        if(Input.GetKey("z") && OnAttack == false && ToEvent == 0 && OnAim == true && ReLoad == false)
        {
            if (Bullet == 0 && MunitionActive > 0)
            {
                {
                    {

                        Instantiate(bulletPrefab, spawnBullet.position, spawnBullet.rotation);

                        // The magazine drops before the bar target is refreshed. The extra
                        // controller call starts easing the ammo bar in this same step.
                        MunitionActive--;
                        RefreshMunitionMount(MunitionActive / MaxMunitionActive);
                        PlayerAmmoBarController();
                    }

                }
            }
            // The cooldown starts even when no bullet was spawned, for example with an empty
            // magazine, so holding Z still cycles OnAttack every 0.1 s.
            StartCoroutine(AttackCooldown());
        }
    }

    /// <summary>
    /// Combines the normal and aiming movement rules, switching on Cstatic. In the aiming block, a
    /// horizontal key held with up or down sets the facing and the Left or Right animator flags to
    /// the horizontal side. The trailing block for Cstatic 2 only updates facing and animator
    /// flags, keeping the left or right facing while up or down is pressed.
    /// </summary>
    void MoveE()
    {
        //Controls
        {
            if (Input.GetKey("up") && ToEvent == 0 && Cstatic == 0)
            {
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

            else if (Input.GetKey("down") && ToEvent == 0 && Cstatic == 0)
            {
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
            else
            {
                rb2D.velocity = new Vector2(rb2D.velocity.x, playerStanding);
            }

            if (Input.GetKey("left") && ToEvent == 0 && Cstatic == 0)
            {
                rb2D.velocity = new Vector2(-speedStandard, rb2D.velocity.y);
                this.transform.localScale = new Vector3(-1, 1, 1);
                faceLeft = true;
                faceRight = false;
                faceUp = false;
                faceDown = false;
                animator.SetBool("Up", false);
                animator.SetBool("Right", false);
                animator.SetBool("Left", true);
                animator.SetBool("Down", false);
            }

            else if (Input.GetKey("right") && ToEvent == 0 && Cstatic == 0)
            {
                rb2D.velocity = new Vector2(speedStandard, rb2D.velocity.y);
                this.transform.localScale = new Vector3(1, 1, 1);
                faceRight = true;
                faceLeft = false;
                faceUp = false;
                faceDown = false;
                animator.SetBool("Up", false);
                animator.SetBool("Right", true);
                animator.SetBool("Left", false);
                animator.SetBool("Down", false);
            }
            else
            {
                rb2D.velocity = new Vector2(playerStanding, rb2D.velocity.y);
            }

            //*****************************************************************************************************************

            if (Input.GetKey("up") && ToEvent == 0 && Cstatic == 1)
            {
                rb2D.velocity = new Vector2(rb2D.velocity.x, speedStandard);
                faceUp = true;
                faceDown = false;
                faceLeft = false;
                faceRight = false;
                animator.SetBool("Up", true);
                animator.SetBool("Right", false);
                animator.SetBool("Left", false);
                animator.SetBool("Down", false);

                if (Input.GetKey("left"))
                {
                    faceLeft = true;
                    faceRight = false;
                    faceUp = false;
                    faceDown = false;
                    animator.SetBool("Up", false);
                    animator.SetBool("Right", false);
                    animator.SetBool("Left", true);
                    animator.SetBool("Down", false);
                }

                if (Input.GetKey("right"))
                {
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



            else if (Input.GetKey("down") && ToEvent == 0 && Cstatic == 1)
            {
                rb2D.velocity = new Vector2(rb2D.velocity.x, -speedStandard);
                faceDown = true;
                faceUp = false;
                faceLeft = false;
                faceRight = false;
                animator.SetBool("Up", false);
                animator.SetBool("Right", false);
                animator.SetBool("Left", false);
                animator.SetBool("Down", true);

                if (Input.GetKey("left"))
                {
                    faceLeft = true;
                    faceRight = false;
                    faceUp = false;
                    faceDown = false;
                    animator.SetBool("Up", false);
                    animator.SetBool("Right", false);
                    animator.SetBool("Left", true);
                    animator.SetBool("Down", false);
                }

                if (Input.GetKey("right"))
                {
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
            else
            {
                rb2D.velocity = new Vector2(rb2D.velocity.x, playerStanding);
            }

            if (Input.GetKey("left") && ToEvent == 0 && Cstatic == 1)
            {
                rb2D.velocity = new Vector2(-speedStandard, rb2D.velocity.y);
                this.transform.localScale = new Vector3(-1, 1, 1);
                faceLeft = true;
                faceRight = false;
                faceUp = false;
                faceDown = false;
                animator.SetBool("Up", false);
                animator.SetBool("Right", false);
                animator.SetBool("Left", true);
                animator.SetBool("Down", false);

                if (Input.GetKey("up"))
                {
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

                if (Input.GetKey("down"))
                {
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

            else if (Input.GetKey("right") && ToEvent == 0 && Cstatic == 1)
            {
                rb2D.velocity = new Vector2(speedStandard, rb2D.velocity.y);
                this.transform.localScale = new Vector3(1, 1, 1);
                faceRight = true;
                faceLeft = false;
                faceUp = false;
                faceDown = false;
                animator.SetBool("Up", false);
                animator.SetBool("Right", true);
                animator.SetBool("Left", false);
                animator.SetBool("Down", false);

                if (Input.GetKey("up"))
                {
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

                if (Input.GetKey("down"))
                {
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
            else
            {
                rb2D.velocity = new Vector2(playerStanding, rb2D.velocity.y);
            }


            //*************************************************************************************

            //Moveanimation
            if (Input.GetKey("up") && ToEvent == 0)
            {
                playerMoving = new Vector2(transform.position.x, transform.position.y + 1);
            }
            else if (Input.GetKey("down") && ToEvent == 0)
            {
                playerMoving = new Vector2(transform.position.x, transform.position.y - 1);
            }
            else if (Input.GetKey("left") && ToEvent == 0)
            {
                playerMoving = new Vector2(transform.position.x - 1, transform.position.y);
            }
            else if (Input.GetKey("right") && ToEvent == 0)
            {
                playerMoving = new Vector2(transform.position.x + 1, transform.position.y);
            }
            else
            {
                playerMoving = new Vector2(transform.position.x, transform.position.y);
            }
        }
                if (Cstatic == 2)
                {
                    if (faceLeft == true)
                    {
                        if (Input.GetKey("up"))
                        {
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

                        else if (Input.GetKey("down"))
                        {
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

                    if (faceRight == true)
                    {
                        if (Input.GetKey("up"))
                        {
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

                        else if (Input.GetKey("down"))
                        {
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
    }

    /// <summary>
    /// Sets the diagonal animator flags for up or down held together with left or right. The speed
    /// halving here is reassigned later in the same FixedUpdate by the level or zone selection, and
    /// each side's else branch calls RestoreSpeeds, so only the flags persist.
    /// </summary>
    void MoveDiagonal()
    {
        if (Input.GetKey("left") && Input.GetKey("up") && ToEvent == 0)
        {
            speedStandard = speedStandard / 2;

            animator.SetBool("LeftDiagonalMove", true);
        }
        else if (Input.GetKey("left") && Input.GetKey("down") && ToEvent == 0)
        {
            speedStandard = speedStandard / 2;

            animator.SetBool("LeftDiagonalMove", true);
        }
        else
        {
            animator.SetBool("LeftDiagonalMove", false);
            RestoreSpeeds();
        }

        if (Input.GetKey("right") && Input.GetKey("up") && ToEvent == 0)
        {
            speedStandard = speedStandard / 2;

            animator.SetBool("RightDiagonalMove", true);
        }
        else if (Input.GetKey("right") && Input.GetKey("down") && ToEvent == 0)
        {
            speedStandard = speedStandard / 2;

            animator.SetBool("RightDiagonalMove", true);
        }
        else
        {
            animator.SetBool("RightDiagonalMove", false);
            RestoreSpeeds();
        }
    }


    /// <summary>
    /// Normal movement. The vertical keys set velocity.y, then the horizontal keys set velocity.x,
    /// so a diagonal gets both components at full speed. The horizontal block runs last, so a
    /// diagonal leaves the facing flags pointing left or right. The Up, Down, Left and Right flags
    /// are left alone when no key is held, which keeps the last direction for idle.
    /// </summary>
    void Move()
    {
        if (Input.GetKey("up") && ToEvent == 0)
        {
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

        else if (Input.GetKey("down") && ToEvent == 0)
        {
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
        else
        {
            rb2D.velocity = new Vector2(rb2D.velocity.x, playerStanding);
        }

        if (Input.GetKey("left") && ToEvent == 0)
        {
            rb2D.velocity = new Vector2(-speedStandard, rb2D.velocity.y);
            // Flipping localScale.x mirrors the sprite and any child objects, such as the
            // spawnBullet point, to the left.
            this.transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = true;
            faceRight = false;
            faceUp = false;
            faceDown = false;
            animator.SetBool("Up", false);
            animator.SetBool("Right", false);
            animator.SetBool("Left", true);
            animator.SetBool("Down", false);
        }

        else if (Input.GetKey("right") && ToEvent == 0)
        {
            rb2D.velocity = new Vector2(speedStandard, rb2D.velocity.y);
            this.transform.localScale = new Vector3(1, 1, 1);
            faceRight = true;
            faceLeft = false;
            faceUp = false;
            faceDown = false;
            animator.SetBool("Up", false);
            animator.SetBool("Right", true);
            animator.SetBool("Left", false);
            animator.SetBool("Down", false);
        }
        else
        {
            rb2D.velocity = new Vector2(playerStanding, rb2D.velocity.y);
        }

        //*************************************************************************************


        //Moveanimation
        if (Input.GetKey("up") && ToEvent == 0)
        {
            playerMoving = new Vector2(transform.position.x, transform.position.y + 1);
        }
        else if (Input.GetKey("down") && ToEvent == 0)
        {
            playerMoving = new Vector2(transform.position.x, transform.position.y - 1);
        }
        else if (Input.GetKey("left") && ToEvent == 0)
        {
            playerMoving = new Vector2(transform.position.x - 1, transform.position.y);
        }
        else if (Input.GetKey("right") && ToEvent == 0)
        {
            playerMoving = new Vector2(transform.position.x + 1, transform.position.y);
        }
        else
        {
            playerMoving = new Vector2(transform.position.x, transform.position.y);
        }

        //Moveanimation
        playerPosition = new Vector2(transform.position.x, transform.position.y);

        //Moveanimation
        if (playerMoving.y > playerPosition.y && ToEvent == 0)
        {
            animator.SetBool("WalkUp", true);

            if (Input.GetKey("right"))
            {
                animator.SetBool("WalkRight", true);
                animator.SetBool("WalkUp", false);
            }
            else if (Input.GetKey("left") && ToEvent == 0)
            {
                animator.SetBool("WalkLeft", true);
                animator.SetBool("WalkUp", false);
            }
        }
        else if (playerMoving.y < playerPosition.y && ToEvent == 0)
        {
            animator.SetBool("WalkDown", true);

            if (Input.GetKey("right"))
            {
                animator.SetBool("WalkDown", false);
                animator.SetBool("WalkRight", true);
            }
            else if (Input.GetKey("left") && ToEvent == 0)
            {
                animator.SetBool("WalkDown", false);
                animator.SetBool("WalkLeft", true);
            }
        }
        else if (playerMoving.x < playerPosition.x && ToEvent == 0)
        {
            animator.SetBool("WalkLeft", true);

            if (Input.GetKey("up"))
            {
                animator.SetBool("WalkLeft", false);
                animator.SetBool("WalkUp", true);
            }
            else if (Input.GetKey("down"))
            {
                animator.SetBool("WalkLeft", false);
                animator.SetBool("WalkDown", true);
            }
        }
        else if (playerMoving.x > playerPosition.x && ToEvent == 0)
        {
            animator.SetBool("WalkRight", true);

            if (Input.GetKey("up"))
            {
                animator.SetBool("WalkRight", false);
                animator.SetBool("WalkUp", true);
            }
            else if (Input.GetKey("down") && ToEvent == 0)
            {
                animator.SetBool("WalkRight", false);
                animator.SetBool("WalkDown", true);
            }
        }

        //Moveanimation

        //right
        if (playerMoving.x > playerPosition.x && playerMoving.y > playerPosition.y && ToEvent == 0)
        {
            animator.SetBool("RightDiagonalMove", true);
        }
        else if (playerMoving.x > playerPosition.x && playerMoving.y < playerPosition.y && ToEvent == 0)
        {
            animator.SetBool("RightDiagonalMove", true);
        }
        else
        {
            animator.SetBool("RightDiagonalMove", false);
        }

        //left

        if (playerMoving.x < playerPosition.x && playerMoving.y > playerPosition.y && ToEvent == 0)
        {
            animator.SetBool("LeftDiagonalMove", true);
        }
        else if (playerMoving.x < playerPosition.x && playerMoving.y < playerPosition.y && ToEvent == 0)
        {
            animator.SetBool("LeftDiagonalMove", true);
        }
        else
        {
            animator.SetBool("LeftDiagonalMove", false);
        }

        //Walk
        if (playerMoving.x == playerPosition.x)
        {
            animator.SetBool("WalkLeft", false);
            animator.SetBool("WalkRight", false);
        }

        if (playerMoving.y == playerPosition.y)
        {
            animator.SetBool("WalkUp", false);
            animator.SetBool("WalkDown", false);
        }

        // Runs after this method has already applied speedStandard to the velocity.
        MoveDiagonal();
    }

    /// <summary>
    /// The chain is a full else-if, so level 5 gets speedLv5 here. Any level off the list gets
    /// playerSpeed.
    /// </summary>
    void RestoreSpeeds()
    {
        if (PlayerLevel == 5)
        {
            speedStandard = speedLv5;
        }

        else if (PlayerLevel == 10)
        {
            speedStandard = speedLv10;
        }

        else if (PlayerLevel == 15)
        {
            speedStandard = speedLv15;
        }

        else if (PlayerLevel == 20)
        {
            speedStandard = speedLv20;
        }

        else if (PlayerLevel == 25)
        {
            speedStandard = speedLv25;
        }

        else
        {
            speedStandard = playerSpeed;
        }
    }

    /// <summary>
    /// BC becomes 2 on the step where Z goes down and 0 on the step where it comes up. It stays
    /// unchanged while Z is held.
    /// </summary>
    void BulletCooldown()
    {

        if (Input.GetKey("z"))
        {
            if (Input.GetKeyDown("z"))
                BC = 2;
        }

        if (Input.GetKeyDown("z"))
            BC = 2;


        if (Input.GetKeyUp("z"))
            BC = 0;
    }

    /// <summary>
    /// Uses a threshold of 50 inclusive, so armor 50 gives canHG 1.
    /// </summary>
    void cgController()
    {
        if (playerActualArmor <= 50)
        canHG = 1;

        else
        {
            canHG = 0;
        }
    }

    /// <summary>
    /// Chooses the panel by armor band: 75 and up is full, 50 to 74 is medium, below 50 is low. For
    /// example, armor 60 shows the medium panel and sets panelParticles to 1. Nothing changes while
    /// PlayerKnockBack is true.
    /// </summary>
    void PlayerStatusPanels()
    {
        if (playerActualArmor >= 75 && PlayerKnockBack == false)
        {
            cgPlayerArmorFullPanel.SetActive(true);
            cgPlayerArmorMediumPanel.SetActive(false);
            cgPlayerArmorLowPanel.SetActive(false);
            panelParticles = 0;
        }

        if (playerActualArmor < 75 && playerActualArmor >= 50 && PlayerKnockBack == false)
        {
            cgPlayerArmorFullPanel.SetActive(false);
            cgPlayerArmorMediumPanel.SetActive(true);
            cgPlayerArmorLowPanel.SetActive(false);
            panelParticles = 1;
        }

        if (playerActualArmor < 50 && PlayerKnockBack == false)
        {
            cgPlayerArmorFullPanel.SetActive(false);
            cgPlayerArmorMediumPanel.SetActive(false);
            cgPlayerArmorLowPanel.SetActive(true);
            panelParticles = 2;
        }
    }



    /// <summary>
    /// Later checks overwrite earlier ones, so the final code depends on the last matching block.
    /// Up alone gives 1 and down alone gives 2. Any combination with left ends as 3, and any with
    /// right ends as 4, because those plain checks come last. With left and right both held the
    /// result is 4.
    /// </summary>
    void PlayerDirectionalMove()
    {
        if (Input.GetKey("up"))
        {
            playerDirectional = 1;

            if (Input.GetKey("left"))
                playerDirectional = 6;
        }

        if (Input.GetKey("left"))
        {
            playerDirectional = 1;

            if (Input.GetKey("up"))
                playerDirectional = 6;
        }

        if (Input.GetKey("up"))
        {
            playerDirectional = 1;

            if (Input.GetKey("right"))
                playerDirectional = 7;
        }

        if (Input.GetKey("right"))
        {
            playerDirectional = 1;

            if (Input.GetKey("up"))
                playerDirectional = 7;
        }


        if (Input.GetKey("down"))
        {
            playerDirectional = 2;

            if (Input.GetKey("left"))
            { 
            }
                
            if (Input.GetKey("right"))
            {
            }
        }

        if (Input.GetKey("left"))
        {
            playerDirectional = 3;

            if (Input.GetKey("up"))
            { 
            }
        }

        if (Input.GetKey("right"))
        {
            playerDirectional = 4;
        }
    }

    /// <summary>
    /// The thresholds are tested in order, and every passing test overwrites the level, so the last
    /// passing one wins. For example, 500 experience passes 87.5, 82 and 325 and ends at 10.
    /// Anything above 3676 ends at 50, and 82 or less leaves the level unchanged.
    /// </summary>
    void LevelController()
    {
        if (PlayerExp > 87.5f)
        {
            PlayerLevel = 2;
        }

        if (PlayerExp > 82f)
        {
            PlayerLevel = 5;
        }

        if (PlayerExp > 325f)
        {
            PlayerLevel = 10;
        }

        if (PlayerExp > 744f)
        {
            PlayerLevel = 15;
        }

        if (PlayerExp > 1250f)
        {
            PlayerLevel = 20;
        }

        if (PlayerExp > 1844f)
        {
            PlayerLevel = 25;
        }

        if (PlayerExp > 2524f)
        {
            PlayerLevel = 30;
        }
        if (PlayerExp > 3553f)
        {
            PlayerLevel = 35;
        }

        if (PlayerExp > 3676f)
        {
            PlayerLevel = 40;
        }

        if (PlayerExp > 3676f)
        {
            PlayerLevel = 45;
        }

        if (PlayerExp > 3676f)
        {
            PlayerLevel = 46;
        }

        if (PlayerExp > 3676f)
        {
            PlayerLevel = 47;
        }

        if (PlayerExp > 3676f)
        {
            PlayerLevel = 48;
        }

        if (PlayerExp > 3676f)
        {
            PlayerLevel = 49;
        }

        if (PlayerExp > 3676f)
        {
            PlayerLevel = 50;
        }


    }

    //HPController

    void DownHP()
    {
        if (playerActualArmor > 0)
        {
            if (PlayerLevel == 5)
            {
                playerHP = playerHP - 10;
            }
            else if (PlayerLevel == 10)
            {
                playerHP = playerHP - 7;
            }
            else if (PlayerLevel == 15)
            {
                playerHP = playerHP - 6;
            }
            else if (PlayerLevel == 20)
            {
                playerHP = playerHP - 5;
            }
            else if (PlayerLevel == 25)
            {
                playerHP = playerHP - 3;
            }
            else
            {
                // Levels off the list of 5, 10, 15, 20 and 25 take the heaviest loss.
                playerHP = playerHP - 15;
            }
        }

        if (playerActualArmor <= 0)
        {
            if (PlayerLevel == 5)
            {
                playerHP = playerHP - 20;
            }
            else if (PlayerLevel == 10)
            {
                playerHP = playerHP - 15;
            }
            else if (PlayerLevel == 15)
            {
                playerHP = playerHP - 12;
            }
            else if (PlayerLevel == 20)
            {
                playerHP = playerHP - 9;
            }
            else if (PlayerLevel == 25)
            {
                playerHP = playerHP - 6;
            }
            else
            {
                playerHP = playerHP - 30;
            }
        }

        RefreshHP(playerHP / playermaxHP);   
    }

    /// <summary>
    /// Enemy attack damage is banded by level ranges rather than exact levels: 5 to 14, 15 to 19,
    /// and 20 and up. A smaller loss applies while ShieldActive is 1. For example, level 12 with
    /// the shield loses 10, and without it loses 20. Levels below 5 fall to the else branch.
    /// </summary>
    void DownHPE()
    {
        if (ShieldActive == 1)
        {
            if (PlayerLevel >= 5 && PlayerLevel < 15)
            {
                playerHP = playerHP - 10;
            }
            else if (PlayerLevel >= 15 && PlayerLevel < 20)
            {
                playerHP = playerHP - 6;
            }
            else if (PlayerLevel >= 20)
            {
                playerHP = playerHP - 3;
            }
            else
            {
                playerHP = playerHP - 14;
            }
        }

        if (ShieldActive == 0)
        {
            if (PlayerLevel >= 5 && PlayerLevel < 15)
            {
                playerHP = playerHP - 20;
            }
            else if (PlayerLevel >= 15 && PlayerLevel < 20)
            {
                playerHP = playerHP - 12;
            }
            else if (PlayerLevel >= 20)
            {
                playerHP = playerHP - 6;
            }
            else
            {
                playerHP = playerHP - 28;
            }
        }

        RefreshHP(playerHP / playermaxHP);
    }

    /// <summary>
    /// Damage from BossEnemyAttack, using the same level bands and shield rule. For example, level
    /// 18 loses 9 with the shield or 18 without it.
    /// </summary>
    void DownHPP()
    {
        if (ShieldActive == 1)
        {
            if (PlayerLevel >= 5 && PlayerLevel < 15)
            {
                playerHP = playerHP - 12;
            }
            else if (PlayerLevel >= 15 && PlayerLevel < 20)
            {
                playerHP = playerHP - 9;
            }
            else if (PlayerLevel >= 20)
            {
                playerHP = playerHP - 5;
            }
            else
            {
                playerHP = playerHP - 15;
            }
        }

        if (ShieldActive == 0)
        {
            if (PlayerLevel >= 5 && PlayerLevel < 15)
            {
                playerHP = playerHP - 24;
            }
            else if (PlayerLevel >= 15 && PlayerLevel < 20)
            {
                playerHP = playerHP - 18;
            }
            else if (PlayerLevel >= 20)
            {
                playerHP = playerHP - 10;
            }
            else
            {
                playerHP = playerHP - 48;
            }
        }

        RefreshHP(playerHP / playermaxHP);
    }

    /// <summary>
    /// Damage from touching a BossEnemy, the largest losses for the level bands. For example, level
    /// 22 loses 10 with the shield or 20 without it.
    /// </summary>
    void DownHPBs()
    {
        if (ShieldActive == 1)
        {
            if (PlayerLevel >= 5 && PlayerLevel < 15)
            {
                playerHP = playerHP - 18;
            }
            else if (PlayerLevel >= 15 && PlayerLevel < 20)
            {
                playerHP = playerHP - 14;
            }
            else if (PlayerLevel >= 20)
            {
                playerHP = playerHP - 10;
            }
            else
            {
                playerHP = playerHP - 22;
            }
        }

        if (ShieldActive == 0)
        {
            if (PlayerLevel >= 5 && PlayerLevel < 15)
            {
                playerHP = playerHP - 36;
            }
            else if (PlayerLevel >= 15 && PlayerLevel < 20)
            {
                playerHP = playerHP - 28;
            }
            else if (PlayerLevel >= 20)
            {
                playerHP = playerHP - 20;
            }
            else
            {
                playerHP = playerHP - 44;
            }
        }

        RefreshHP(playerHP / playermaxHP);
    }

    /// <summary>
    /// Damage from an EProjectil. For example, level 16 loses 7 with the shield or 14 without it,
    /// and below level 5 the loss is 25 or 50.
    /// </summary>
    void DownHPEP()
    {
        if (ShieldActive == 1)
        {
            if (PlayerLevel >= 5 && PlayerLevel < 15)
            {
                playerHP = playerHP - 15;
            }
            else if (PlayerLevel >= 15 && PlayerLevel < 20)
            {
                playerHP = playerHP - 7;
            }
            else if (PlayerLevel >= 20)
            {
                playerHP = playerHP - 3;
            }
            else
            {
                playerHP = playerHP - 25;
            }
        }

        if (ShieldActive == 0)
        {
            if (PlayerLevel >= 5 && PlayerLevel < 15)
            {
                playerHP = playerHP - 30;
            }
            else if (PlayerLevel >= 15 && PlayerLevel < 20)
            {
                playerHP = playerHP - 14;
            }
            else if (PlayerLevel >= 20)
            {
                playerHP = playerHP - 6;
            }
            else
            {
                playerHP = playerHP - 50;
            }
        }

        RefreshHP(playerHP / playermaxHP);
    }

    /// <summary>
    /// Damage from a BProjectil. For example, level 8 loses 12 with the shield or 24 without it.
    /// </summary>
    void DownHPBP()
    {

        if (ShieldActive == 1)
        {
            if (PlayerLevel >= 5 && PlayerLevel < 15)
            {
                playerHP = playerHP - 12;
            }
            else if (PlayerLevel >= 15 && PlayerLevel < 20)
            {
                playerHP = playerHP - 9;
            }
            else if (PlayerLevel >= 20)
            {
                playerHP = playerHP - 6;
            }
            else
            {
                playerHP = playerHP - 14;
            }
        }

        if (ShieldActive == 0)
        {
            if (PlayerLevel >= 5 && PlayerLevel < 15)
            {
                playerHP = playerHP - 24;
            }
            else if (PlayerLevel >= 15 && PlayerLevel < 20)
            {
                playerHP = playerHP - 18;
            }
            else if (PlayerLevel >= 20)
            {
                playerHP = playerHP - 12;
            }
            else
            {
                playerHP = playerHP - 28;
            }
        }

        RefreshHP(playerHP / playermaxHP);
    }

    /// <summary>
    /// Heals 10 only while below max. The result can pass max briefly, for example 215 becomes 225,
    /// until PlayerHPController clamps it to 220 on the next step.
    /// </summary>
    void RecoverHP()
    {
        if (playerHP >= playermaxHP)
        {
            playerHP = playerHP + 0;
        }
        else
        {
            playerHP = playerHP + 10;
            RefreshHP(playerHP / playermaxHP);
        }
    }

    /// <summary>
    /// At 0 HP or below, defeat starts. Events are blocked, two 3 s invokes both show the retry
    /// text, and StageTimeScript.RetryStage is set. A hit that leaves HP above 0 plays the damage
    /// sound instead, so a lethal hit is silent here.
    /// </summary>
    void CheckHP()
    {
        if (playerHP <= 0)
        {
            ToEvent = 1;
            PlayerDefeatedVoid();

            Invoke("RetryCooldown", 3f);

            StageTimeScript.RetryStage = 1;
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
   

    //ArmorPointsController
    void DownArmorPoints()
    {
        if (PlayerDefense >= 3 && PlayerDefense < 5)
            playerActualArmor = playerActualArmor - 15;

        if (PlayerDefense >= 5 && PlayerDefense < 9)
            playerActualArmor = playerActualArmor - 14;

        if (PlayerDefense >= 9 && PlayerDefense < 12)
            playerActualArmor = playerActualArmor - 12;

        if (PlayerDefense >= 12 && PlayerDefense < 15)
            playerActualArmor = playerActualArmor - 11;

        if (PlayerDefense >= 15 && PlayerDefense < 18)
            playerActualArmor = playerActualArmor - 10;

        if (PlayerDefense >= 18 && PlayerDefense < 22)
            playerActualArmor = playerActualArmor - 9;

        if (PlayerDefense >= 22 && PlayerDefense < 26)
            playerActualArmor = playerActualArmor - 7;

        if (PlayerDefense >= 26 && PlayerDefense < 35)
            playerActualArmor = playerActualArmor - 5;

        if (PlayerDefense >= 35 && PlayerDefense < 50)
            playerActualArmor = playerActualArmor - 3;

        if (PlayerDefense >= 50 && PlayerDefense < 99)
            playerActualArmor = playerActualArmor - 2;

        if (PlayerDefense >= 99)
            playerActualArmor = playerActualArmor - 1;

        RefreshArmorPoints(playerActualArmor / playermaxArmor);
    }

    /// <summary>
    /// A flat loss of 5 per zone entry, independent of defense.
    /// </summary>
    void DownArmorPointsZone()
    {
        playerActualArmor = playerActualArmor - 5;
        RefreshArmorPoints(playerActualArmor / playermaxArmor);
    }

    //ArmorPointsControllerPlus

    void ResourcesArmorPoints()
    {
        if (boxArmor == 1)
        {
            playerActualArmor = playerActualArmor + 10;
            boxArmor = 0;
        }

        if (boxArmor == 2)
        {
            playerActualArmor = playerActualArmor + 20;
            boxArmor = 0;
        }

        if (boxArmor == 3)
        {
            playerActualArmor = playerActualArmor + 50;
            boxArmor = 0;
        }

        RefreshArmorPoints(playerActualArmor / playermaxArmor);
    }

    /// <summary>
    /// Can pass 100 briefly, for example 95 becomes 105, until PlayerArmorController clamps it on
    /// the next step.
    /// </summary>
    void RecoverArmorPoints()
    {
        playerActualArmor = playerActualArmor + 10;
        RefreshArmorPoints(playerActualArmor / playermaxArmor);
    }

    /// <summary>
    /// The bands leave PlayerArmorStatus unchanged at 0 armor or below, so it stays at 2 after
    /// armor runs out.
    /// </summary>
    void CheckArmorPoints()
    {
        if (playerActualArmor <= 100 && playerActualArmor > 75)
        {
            PlayerArmorStatus = 0;

        }

        if (playerActualArmor <= 75 && playerActualArmor > 50)
        {
            PlayerArmorStatus = 1;
        }

        if (playerActualArmor <= 50 && playerActualArmor > 0)
        {
            PlayerArmorStatus = 2;
        }

        if (playerActualArmor >= 100)
        {
                playerActualArmor = playerActualArmor + 0;
        }

    }

    /// <summary>
    /// Only stores the target fraction. The bar moves later in PlayerHPController.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    public void RefreshArmorPoints(float armorPercentage)
    {
        armorState = armorPercentage;
    }

    public void RefreshMunitionMount(float ammoPercentage)
    {
        ammoState = ammoPercentage;
    }

    /// <summary>
    /// Eases the bar toward the target before clamping HP. An overshoot such as 225/220 therefore
    /// sets a target above 1 until the next RefreshHP call.
    /// </summary>
    void PlayerHPController()
    {
        if (PlayerHealth.fillAmount != actualState)
        {
            PlayerHealth.fillAmount = Mathf.MoveTowards(PlayerHealth.fillAmount, actualState, Time.deltaTime * speed);
        }

        if (playerHP >= playermaxHP)
            playerHP = playermaxHP;

        if (playerHP < 0)
            playerHP = 0;
    }

    void PlayerArmorController()
    {
        if (PlayerArmor.fillAmount != armorState)
        {
            PlayerArmor.fillAmount = Mathf.MoveTowards(PlayerArmor.fillAmount, armorState, Time.deltaTime * speed);
        }

        if (playerActualArmor >= 100)
            playerActualArmor = 100;

        if (playerActualArmor <= 0)
            playerActualArmor = 0;
    }

    /// <summary>
    /// Also called from Attack right after a shot, so the bar can move twice in one step while
    /// firing.
    /// </summary>
    void PlayerAmmoBarController()
    {
        if (MunitionActiveBar.fillAmount != ammoState)
        {
            MunitionActiveBar.fillAmount = Mathf.MoveTowards(MunitionActiveBar.fillAmount, ammoState, Time.deltaTime * speed);
        }

        if (MunitionActive >= 300)
            MunitionActive = 300;

        if (MunitionActive <= 0)
            MunitionActive = 0;
    }


    /// <summary>
    /// Scene points per pickup type: 20 for Orbe, 50 for OrbeBossDrop and 25 for OrbeStageBonus.
    /// They reach GameStatusScript only through the ChangeSceneCollider trigger.
    /// </summary>
    void AddScore()
    {
        LevelPoints = LevelPoints + 20;
    }

    void AddScoreDrop()
    {
        LevelPoints = LevelPoints + 50;
    }

    void AddScoreBonus()
    {
        LevelPoints = LevelPoints + 25;
    }


    /// <summary>
    /// Timeline from the hit: the knockback panel shows for 0.5 s, then the full panel returns and
    /// PlayerKnockBack clears. OnKnockBack clears after 1 s in total, which ends the
    /// invulnerability window.
    /// </summary>
    IEnumerator KnockBack()
    {
        cgPlayerArmorFullPanel.SetActive(false);
        cgPlayerKnockBackPanel.SetActive(true);
        yield return new WaitForSeconds(.5f);
        cgPlayerKnockBackPanel.SetActive(false);
        cgPlayerArmorFullPanel.SetActive(true);
        PlayerKnockBack = false;
        yield return new WaitForSeconds(0.5f);
        OnKnockBack = false;
    }

    /// <summary>
    /// Keeps OnAttack true for 0.1 s, the minimum gap between shots.
    /// </summary>
    IEnumerator AttackCooldown()
    {
        OnAttack = true;
        yield return new WaitForSeconds(0.1f);
        OnAttack = false;
    }





    /// <summary>
    /// Clears the shared Collect gate 0.1 s after a pickup.
    /// </summary>
    IEnumerator CollectOrbeCooldown()
    {
        Collect = 1;
        yield return new WaitForSeconds(0.1f);
        Collect = 0;
    }

    IEnumerator CollectOrbeEXPCooldown()
    {
        Collect = 1;
        yield return new WaitForSeconds(0.1f);
        Collect = 0;
    }

    IEnumerator CollectOrbeRecoveryCooldown()
    {
        Collect = 1;
        yield return new WaitForSeconds(0.1f);
        Collect = 0;
    }

    /// <summary>
    /// Checks Recovering once when started. If it is 1 at that moment, it heals 5 HP once after 0.5
    /// s.
    /// </summary>
    IEnumerator OnRecoveryZone()
    {
        if (Recovering == 1)
        {
            yield return new WaitForSeconds(0.5f);
            playerHP = playerHP + 5;
        }
    }

    /// <summary>
    /// Waits 5.2 s in total before allowing a retry.
    /// </summary>
    IEnumerator PlayerDefeat()
    {
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForSeconds(5.1f);
        CanRetry = true;
    }

    /// <summary>
    /// Run by Invoke from CheckHP 3 s after defeat. It allows X to return to MainMenu and shows the
    /// retry text.
    /// </summary>
    void RetryCooldown()
    {
        CanRetry = true;
        TextRetry.SetActive(true);
    }

    /// <summary>
    /// Adds 50 rounds. Anything above 300 is clamped by PlayerAmmoBarController on the next step.
    /// </summary>
    public void DebugMunition()
    {
        MunitionActive = MunitionActive + 50;
    }

    /// <summary>
    /// Sets PlayerScript.ToEvent as well, so the block survives FixedUpdate copying ToEvent from
    /// PlayerScript.
    /// </summary>
    void PlayerDefeatedVoid()
    {
        PlayerScript.ToEvent = 1;
        Defeated = true;


        Invoke("ShowText", 3f);
    }

    void ShowText()
    {
        CanRetry = true;
        TextRetry.SetActive(true);
    }

    /// <summary>
    /// Leaving an enemy outside the knockback window restores the speed statics and clears OnZone 2
    /// s later.
    /// </summary>
    void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.CompareTag("Enemy") && OnKnockBack == false)
        {
            StartCoroutine(RestartSpeeds());
        }
    }

    /// <summary>
    /// Each tag is tested separately. Damage tags follow the same order: HP loss, HP check, armor
    /// loss, armor check, knockback and fade. Setting OnKnockBack first makes the damage checks
    /// after it fail within the same call. Pickups mostly require no active knockback and use a 0.1
    /// s gate flag.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Enemy") && OnKnockBack == false && ToEvent == 0)
        {
            PlayerKnockBack = true;
            OnKnockBack = true;
            DownHP();
            CheckHP();

            DownArmorPoints();
            CheckArmorPoints();

            StartCoroutine(KnockBack());
            StartCoroutine(ChangeColorIdle());
        }

        if (col.CompareTag("EnemyAttack") && OnKnockBack == false && ToEvent == 0)
        {
            PlayerKnockBack = true;
            OnKnockBack = true;
            DownHPE();
            CheckHP();

            DownArmorPoints();
            CheckArmorPoints();

            StartCoroutine(KnockBack());
            StartCoroutine(ChangeColorIdle());
        }

        if (col.CompareTag("BossEnemy") && OnKnockBack == false && ToEvent == 0)
        {
            PlayerKnockBack = true;
            OnKnockBack = true;
            DownHPBs();
            CheckHP();

            DownArmorPoints();
            CheckArmorPoints();

            StartCoroutine(KnockBack());
            StartCoroutine(ChangeColorIdle());
        }

        if (col.CompareTag("BossEnemyAttack") && OnKnockBack == false && ToEvent == 0)
        {
            PlayerKnockBack = true;
            OnKnockBack = true;
            DownHPP();
            CheckHP();

            DownArmorPoints();
            CheckArmorPoints();

            StartCoroutine(KnockBack());
            StartCoroutine(ChangeColorIdle());
        }

        if (col.CompareTag("EProjectil") && OnKnockBack == false && ToEvent == 0)
        {
            PlayerKnockBack = true;
            OnKnockBack = true;
            DownHPEP();
            CheckHP();

            DownArmorPoints();
            CheckArmorPoints();

            StartCoroutine(KnockBack());
            StartCoroutine(ChangeColorIdleE());
        }

        if (col.CompareTag("BProjectil") && OnKnockBack == false && ToEvent == 0)
        {
            PlayerKnockBack = true;
            OnKnockBack = true;
            DownHPBP();
            CheckHP();

            DownArmorPoints();
            CheckArmorPoints();

            StartCoroutine(KnockBack());
            StartCoroutine(ChangeColorIdle());
        }

        if (col.CompareTag("RecoveryArmor"))
        {
            if (OnKnockBack == false)
            {
            }
        }

        if (col.CompareTag("RecoveryZone") && OnRecovery == 0)
        {
            PlayerOnRecoveryZone();
            StartCoroutine(OnRecoveryCooldown());
            OnRecovery = 1;
        }

        if (col.CompareTag("Orbe"))
        {
            if (OnKnockBack == false && Collect == 0)
            {
                Collect = 1;
                AddScore();
                StartCoroutine(CollectOrbeCooldown());
            }
        }

        // Unlike Orbe, this pickup does not test the Collect gate, so several OrbeBossDrop entries
        // in one window all score.
        if (col.CompareTag("OrbeBossDrop"))
        {
            if (OnKnockBack == false)
            {
                Collect = 1;
                AddScoreDrop();
                StartCoroutine(CollectOrbeCooldown());
            }
        }

        if (col.CompareTag("OrbeStageBonus"))
        {
            if (OnKnockBack == false && Collect == 0)
            {
                Collect = 1;
                AddScoreBonus();
                StartCoroutine(CollectOrbeCooldown());
            }
        }

        // E06Zone does not test OnZone, so every entry costs 5 armor. It also restarts the 2 s
        // speed reset without slowing the player.
        if (col.CompareTag("E06Zone"))
        {
            DownArmorPointsZone();
            CheckArmorPoints();
            StartCoroutine(RestartSpeeds());
        }

        // The slowing zones share one rule: 5 armor is lost, OnZone becomes 1 so the speed becomes
        // ZoneSpeed, and RestartSpeeds clears it after 2 s.
        if (col.CompareTag("Zone06") && OnZone == 0)
        {
            DownArmorPointsZone();
            CheckArmorPoints();
            StartCoroutine(RestartSpeeds());
            OnZone = 1;
        }

        if (col.CompareTag("ZoneTPlant") && OnZone == 0)
        {
            DownArmorPointsZone();
            CheckArmorPoints();
            StartCoroutine(RestartSpeeds());
            OnZone = 1;
        }

        if (col.CompareTag("ZoneBossExtra") && OnZone == 0)
        {
            DownArmorPointsZone();
            CheckArmorPoints();
            StartCoroutine(RestartSpeeds());
            OnZone = 1;
        }

        if (col.CompareTag("Zone06Slime") && OnZone == 0)
        {
            DownArmorPointsZone();
            CheckArmorPoints();
            StartCoroutine(RestartSpeeds());
            OnZone = 1;
        }

        // Passes the score to GameStatusScript only while the level is not yet marked clear. After
        // that, FixedUpdate keeps passing it every step.
        if (col.CompareTag("LevelClear"))
        {
            if (ClearLevel == 0)
                PassScore();
        }

        if (col.CompareTag("Recovery"))
        {
            RecoverHP();
        }


        if (col.CompareTag("ArmorRecovery"))
        {
            RecoverArmorPoints();
            CheckArmorPoints();
        }

        // Folds this scene's points and experience into the GameStatusScript totals once, guarded
        // by PassPointsCooldown. For example, a total of 300 plus 70 here becomes 370.
        if (col.CompareTag("ChangeSceneCollider") && PassPointsCooldown == 0)
        {
            GameStatusScript.ClearLevelScore = GameStatusScript.ClearLevelScore + LevelPoints;
            GameStatusScript.ClearLevelExp = GameStatusScript.ClearLevelExp + LevelExp;
            SumaLevelPoints = 0;
            SumaLevelExp = 0;
            PassPointsCooldown = 1;
        }

        if (col.CompareTag("OrbeExp"))
        {
            if (OnKnockBack == false && CollectExp == 0)
            {
                CollectExp = 1;
                AddExp();
                StartCoroutine(CollectExpCooldown());
            }
        }

        if (col.CompareTag("OrbeRecovery"))
        {
            if (OnKnockBack == false && CollectRecovery == 0)
            {
                CollectRecovery = 1;
                OrbeRecoveryVoid();
                StartCoroutine(CollectRecoveryCooldown());
            }
        }

        if (col.CompareTag("OrbeScore"))
        {
            if (OnKnockBack == false && CollectScore == 0)
            {
                CollectScore = 1;
                OrbeScoreVoid();
                StartCoroutine(CollectScoreCooldown());
            }
        }

        if (col.CompareTag("Cartdridge"))
        {
            if (OnKnockBack == false && CollectCartdridge == 0)
            {
                CollectCartdridge = 1;
                AddMunition();
                StartCoroutine(CollectCartdridgeCooldown());
            }
        }

        if (col.CompareTag("ExpZone"))
        {
            if (OnKnockBack == false && OnZoneExp == 0)
            {
                OnZoneExp = 1;
                StartCoroutine(OnZoneExpCooldown());
            }
        }
    }

    /// <summary>
    /// The reserve grows without a cap. Only the magazine is clamped.
    /// </summary>
    void AddMunition()
    {
        StageMunitionfloat = StageMunitionfloat + 50;
    }

    IEnumerator CollectCartdridgeCooldown()
    {
        yield return new WaitForSeconds(0.1f);
        CollectCartdridge = 0;
    }

    /// <summary>
    /// Adds 20 experience, which counts toward the 25505 cap in FixedUpdate.
    /// </summary>
    void AddExp()
    {
        PlayerExp = PlayerExp + 20;
    }

    IEnumerator CollectExpCooldown()
    {
        yield return new WaitForSeconds(0.1f);
        CollectExp = 0;
    }

    /// <summary>
    /// Adds 15 HP, trimmed to max on the next step.
    /// </summary>
    void OrbeRecoveryVoid()
    {
        playerHP = playerHP + 15;
    }

    IEnumerator CollectRecoveryCooldown()
    {
        yield return new WaitForSeconds(0.1f);
        CollectRecovery = 0;
    }

    /// <summary>
    /// Adds 25 to the shared Score, which is capped at 99999 in FixedUpdate.
    /// </summary>
    void OrbeScoreVoid()
    {
        Score = Score + 25;
    }

    IEnumerator CollectScoreCooldown()
    {
        yield return new WaitForSeconds(0.1f);
        CollectScore = 0;
    }

    IEnumerator OnZoneExpCooldown()
    {
        yield return new WaitForSeconds(0.1f);
        OnZoneExp = 0;
    }

    /// <summary>
    /// Clears ArmorPickUp 0.1 s after being started.
    /// </summary>
    IEnumerator ArmorPickUpCooldown()
    {
        yield return new WaitForSeconds(0.1f);
        ArmorPickUp = 0;
    }

    void PlayerLevelLimitDebug()
    {
    }

    void OnTriggerStay2D(Collider2D coll)
    {
        if (coll.CompareTag("RecoveryZone"))
        {
            if (OnKnockBack == false)
            {
            }
        }
        if (coll.CompareTag("E06Zone"))
        {
        }
    }

    /// <summary>
    /// Copies the shared score and experience into GameStatusScript.
    /// </summary>
    void PassScore()
    {
        GameStatusScript.playerScore = Score;
        GameStatusScript.playerExperience = PlayerExp;
    }

    /// <summary>
    /// After 2 s, writes the default speeds back (5, and 5 to 9 per level) and clears OnZone. This
    /// ends zone slowdown, and it runs even if a new zone was entered in the meantime.
    /// </summary>
    IEnumerator RestartSpeeds()
    {
        yield return new WaitForSeconds(2f);
        playerSpeed = 5;
        speedLv5 = 5;
        speedLv10 = 6;
        speedLv15 = 7;
        speedLv20 = 8;
        speedLv25 = 9;
        OnZone = 0;
    }

    /// <summary>
    /// Adds more than a full bar of both HP and armor. With max HP 220 and armor 100, both end full
    /// after the next clamp.
    /// </summary>
    void PlayerOnRecoveryZone()
    {
        playerHP = playerHP + 220;
        RefreshHP(playerHP / playermaxHP);

        playerActualArmor = playerActualArmor + 100;
        RefreshArmorPoints(playerActualArmor / playermaxArmor);
    }

    IEnumerator OnRecoveryCooldown()
    {
        yield return new WaitForSeconds(5f);
        OnRecovery = 0;
    }

    /// <summary>
    /// Places the player by the saved stage code. Code 2 keeps the scene's own position. An unknown
    /// code keeps the position and leaves PlayerMoveStages as it was.
    /// </summary>
    void PlayerSpawnPosition()
    {
        PlayerMoveStages = GameStatusScript.MoveStages;

        if (PlayerMoveStages == 0)
        {
            this.transform.position = StartStages.position;
        }

        if (PlayerMoveStages == 1)
        {
            this.transform.position = SpawnStages.position;
            PlayerMoveStages = 0;
        }

        if (PlayerMoveStages == 2)
        {
            PlayerMoveStages = 0;
        }

        if (PlayerMoveStages == 3)
        {
            this.transform.position = SpawnStagesExtra.position;
            PlayerMoveStages = 0;
        }

        if (PlayerMoveStages == 4)
        {
            this.transform.position = SpawnStagesBossFight.position;
            PlayerMoveStages = 0;
        }

        if (PlayerMoveStages == 5)
        {
            this.transform.position = SpawnStagesBonus.position;
            PlayerMoveStages = 0;
        }
    }

    public void LevelUPSound()
    {
        audioSource.clip = soundReachLevel;
        audioSource.Play();
    }

    /// <summary>
    /// Plays the level-up sound once per visit to a listed level. Off the list, levelUP resets to
    /// 0. On a listed level with levelUP at 0, the sound plays and levelUP becomes the tier index,
    /// for example 2 at level 10. A jump from one listed level straight to another keeps levelUP
    /// nonzero, so no sound plays for the second.
    /// </summary>
    public void LevelUPSoundController()
    {
        if (PlayerLevel != 5 && PlayerLevel != 10 && PlayerLevel != 15 && PlayerLevel != 20 && PlayerLevel != 25 && PlayerLevel != 30 && PlayerLevel != 35 && PlayerLevel != 40 &&  PlayerLevel != 45 &&  PlayerLevel != 50
        && PlayerLevel != 55 &&  PlayerLevel != 60 && PlayerLevel != 65 &&  PlayerLevel != 70 && PlayerLevel != 75 && PlayerLevel != 80
        && PlayerLevel != 85 && PlayerLevel != 90 && PlayerLevel != 95 && PlayerLevel != 99)

        { 
            levelUP = 0;
            levelUpCero = 0;
        }
        else
        {
            levelUpCero = 1;
        }

        if (PlayerLevel == 5 && levelUP == 0)
        {
            LevelUPSound();
            levelUP = 1;
        }

        if (PlayerLevel == 10 && levelUP == 0)
        {
            LevelUPSound();
            levelUP = 2;
        }

        if (PlayerLevel == 15 && levelUP == 0)
        {
            LevelUPSound();
            levelUP = 3;
        }

        if (PlayerLevel == 20 && levelUP == 0)
        {
            LevelUPSound();
            levelUP = 4;
        }

        if (PlayerLevel == 25 && levelUP == 0)
        {
            LevelUPSound();
            levelUP = 5;
        }

        if (PlayerLevel == 30 && levelUP == 0)
        {
            LevelUPSound();
            levelUP = 6;
        }

        if (PlayerLevel == 35 && levelUP == 0)
        {
            LevelUPSound();
            levelUP = 7;
        }

        if (PlayerLevel == 40 && levelUP == 0)
        {
            LevelUPSound();
            levelUP = 8;
        }

        if (PlayerLevel == 45 && levelUP == 0)
        {
            LevelUPSound();
            levelUP = 9;
        }

        if (PlayerLevel == 50 && levelUP == 0)
        {
            LevelUPSound();
            levelUP = 10;
        }

        if (PlayerLevel == 55 && levelUP == 0)
        {
            LevelUPSound();
            levelUP = 11;
        }

        if (PlayerLevel == 60 && levelUP == 0)
        {
            LevelUPSound();
            levelUP = 12;
        }

        if (PlayerLevel == 65 && levelUP == 0)
        {
            LevelUPSound();
            levelUP = 13;
        }

        if (PlayerLevel == 70 && levelUP == 0)
        {
            LevelUPSound();
            levelUP = 14;
        }

        if (PlayerLevel == 75 && levelUP == 0)
        {
            LevelUPSound();
            levelUP = 15;
        }

        if (PlayerLevel == 80 && levelUP == 0)
        {
            LevelUPSound();
            levelUP = 16;
        }

        if (PlayerLevel == 85 && levelUP == 0)
        {
            LevelUPSound();
            levelUP = 17;
        }

        if (PlayerLevel == 90 && levelUP == 0)
        {
            LevelUPSound();
            levelUP = 18;
        }

        if (PlayerLevel == 95 && levelUP == 0)
        {
            LevelUPSound();
            levelUP = 19;
        }

        if (PlayerLevel == 99 && levelUP == 0)
        {
            LevelUPSound();
            levelUP = 20;
        }
    }

    /// <summary>
    /// Draws a yellow wire sphere of radius rangeAttack at the player's position when called.
    /// </summary>
    void DrawOnGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }

    /// <summary>
    /// Lowers the sprite's alpha for 1 s after a hit, then restores full opacity. The projectile
    /// variant below lasts 0.7 s.
    /// </summary>
    IEnumerator ChangeColorIdle()
    {
        spriteRenderer.color = new Color(1f,1f,1f, 0.29411766f);
        yield return new WaitForSeconds(1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    IEnumerator ChangeColorIdleE()
    {
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.29411766f);
        yield return new WaitForSeconds(.7f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>
    /// Runs every FixedUpdate, so GameStatusScript always holds the score, experience and level
    /// from the most recent step.
    /// </summary>
    void GameStatusScriptPassFloats()
    {
        GameStatusScript.playerScore = Score;
        GameStatusScript.playerExperience = PlayerExp;
        GameStatusScript.playerLevel = PlayerLevel;
    }

    /// <summary>
    /// Reads the saved stats back from GameStatusScript. It writes Bulletfloat, not Bullet, and
    /// FixedUpdate overwrites Bulletfloat from Bullet on its next step.
    /// </summary>
    void LoadedData()
    {
        Score = GameStatusScript.playerScore;
        PlayerExp = GameStatusScript.playerExperience;
        PlayerLevel = GameStatusScript.playerLevel;
        Bulletfloat = GameStatusScript.playerMunitionType;
    }
}
