/*
 * Controls one 2D player character: it reads the arrow keys and the z, c and x keys, sets
 * Rigidbody2D velocity and Animator bools, spawns bullet prefabs, and applies damage, pickups and
 * zone effects from trigger contacts. Start picks either fixed new-game stats or saved ones from
 * GameStatusScript, resets the per-scene flags and places the player. FixedUpdate then runs every
 * physics step: it copies static values into instance "float" fields for the Inspector, runs the
 * movement, attack, ammo and bar controllers, and rewrites the HUD text. Many fields are static,
 * so every instance shares them and they survive scene loads. Several properties forward to
 * PlayerScript's statics, so both scripts use one store for score, experience and level-clear
 * flags. Most actions wait for ToEvent to be 0 and for OnKnockBack to clear; the hit handlers set
 * these flags and coroutines clear them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerAScript : MonoBehaviour
{
	public Rigidbody2D rb2D;
	public BoxCollider2D colaider;
	public SpriteRenderer spriteRenderer;
	public Animator animator;
	/// <summary>
	/// BC is 1 after Start. It is 2 from the step BulletCooldown sees a z press until it sees the
	/// release, and 0 after that. BCfloat mirrors it each FixedUpdate.
	/// </summary>
	[SerializeField] static float BC;
	[SerializeField] float BCfloat;
	/// <summary>
	/// Every bullet is spawned at this transform's position and rotation.
	/// </summary>
	public Transform spawnBullet;
	/// <summary>
	/// One prefab per ammo type, chosen by SetMunition in Attack: the base prefab for 0, B for 1, C
	/// for 2, the three D prefabs together for 3, and E for 4.
	/// </summary>
	public GameObject bulletPrefab;
	public GameObject bulletBPrefab;
	public GameObject bulletCPrefab;
	public GameObject bulletD1Prefab;
	public GameObject bulletD2Prefab;
	public GameObject bulletD3Prefab;
	public GameObject bulletEPrefab;
	/// <summary>
	/// Base ammo, one unit spent per type-0 shot. Start sets it to 500 on both the new-game and
	/// Player1 paths, and DebugMunition adds 20 a tenth of a second later, so each scene begins at
	/// 520.
	/// </summary>
	public static float Munition = 100;
	/// <summary>
	/// Attack fires the base bullet only while this is 0, in addition to needing Munition above 0
	/// and SetMunition at 0.
	/// </summary>
	public static float Bullet;
	public float Bulletfloat;
	/// <summary>
	/// BulletB to BulletE act as unlock flags: a value of 1 hides the matching cover panel in
	/// SelectMunition. TestButton sets all four to 1.
	/// </summary>
	public static float BulletB;
	public float BulletBfloat;
	public float BulletCfloat;
	public static float BulletC;
	public float BulletDfloat;
	public static float BulletD;
	public float BulletEfloat;
	public static float BulletE;
	/// <summary>
	/// Velocity given to any axis with no direction key held. While ToEvent is nonzero no key
	/// branch runs, so both axes get it. At the default of 0 the body stops as soon as the keys are
	/// released.
	/// </summary>
	public float playerStanding;
	public float Munitionfloat;
	public float MunitionBfloat;
	/// <summary>
	/// Counts for ammo types 1 to 4. Attack lowers each by one per shot, and the pickup handlers
	/// raise them. Start and Player1 reset all four to 0.
	/// </summary>
	public static float MunitionB;
	public float MunitionCfloat;
	public static float MunitionC;
	public float MunitionDfloat;
	public static float MunitionD;
	public float MunitionEfloat;
	public static float MunitionE;
	public float SetMunitionfloat;
	/// <summary>
	/// Selected ammo type, 0 to 4. SelectMunition advances it and wraps it back to 0, and Attack
	/// compares it against each type.
	/// </summary>
	public static float SetMunition;
	public Text MunitionText;
	public Text MunitionBText;
	public Text MunitionCText;
	public Text MunitionDText;
	public Text MunitionEText;
	public GameObject MunitionBPanel;
	public GameObject MunitionCPanel;
	public GameObject MunitionDPanel;
	public GameObject MunitionEPanel;
	/// <summary>
	/// True during the 0.5 s AttackCooldown that follows each fire attempt, so holding z gives at
	/// most two shots a second.
	/// </summary>
	public static bool OnAttack;
	public int i;
	public float playerHP;
	public float playermaxHP;
	/// <summary>
	/// Written each FixedUpdate before PlayerHPController runs, so it holds HP as it was before
	/// that step's clamp.
	/// </summary>
	public static float playerHPsaved;
	public float playerActualArmor;
	/// <summary>
	/// Target fill fraction for the health bar. Only RefreshHP writes it, and PlayerHPController
	/// moves the bar toward it step by step.
	/// </summary>
	private float actualState;
	private float armorState;
	/// <summary>
	/// Radius of the yellow wire sphere drawn by DrawOnGizmos.
	/// </summary>
	public float rangeAttack = 7;
	public float playerSpeed = 3;
	public float playermaxArmor = 100;
	public float speedLv5float;
	public float speedLv10float;
	public float speedLv15float;
	public float speedLv20float;
	public float speedLv25float;
   	/// <summary>
   	/// Speed tiers for levels 5, 10, 15, 20 and 25. As statics they carry over between scenes, and
   	/// RestartSpeeds writes these same values back 2 s after a zone entry or an enemy exit.
   	/// </summary>
   	public static float speedLv5 = 5;
	public static float speedLv10 = 6;
	public static float speedLv15 = 7;
	public static float speedLv20 = 8;
	public static float speedLv25 = 9;
	/// <summary>
	/// The speed Move writes into the velocity. FixedUpdate reassigns it from ZoneSpeed or the
	/// level tiers every step, MoveDiagonal halves it while a diagonal key pair is held, and
	/// RestoreSpeeds resets it otherwise.
	/// </summary>
	public static float speedStandard;
	public float speedStandardfloat;
	/// <summary>
	/// Rate, in fill units per second, at which the three bars approach their targets. At 2, a full
	/// bar empties in half a second, and a drop from 1 to 0.5 takes 0.25 s.
	/// </summary>
	private float speed = 2f;
	/// <summary>
	/// Large rate used in Start and Player1 so that one MoveTowards step can cover the whole bar.
	/// With any Time.deltaTime of at least 0.01 s the step is 1 or more.
	/// </summary>
	private float inicialSpeed = 100;
	public static float Loaded;
	public float Loadedfloat;
	/// <summary>
	/// A hit sets both knockback flags. KnockBack clears PlayerKnockBack after 0.5 s, which lets
	/// the armor panels update again. It clears OnKnockBack 0.5 s later, and from then on new hits
	/// and most pickups register again.
	/// </summary>
	public static bool OnKnockBack = false;
	public static bool PlayerKnockBack = false;
	/// <summary>
	/// Facing flags. After any direction key, Move leaves exactly one of them true. With no key
	/// held they keep their last values. Start begins facing right.
	/// </summary>
	public static bool faceLeft;
	public static bool faceRight;
	public static bool faceUp;
	public static bool faceDown;
	public UnityEngine.UI.Image PlayerIdle;
	public UnityEngine.UI.Image PlayerHealth;
	public UnityEngine.UI.Image PlayerCannon;
	public UnityEngine.UI.Image PlayerArmor;
	public UnityEngine.UI.Image PlayerHCG;
	public Text ScoreText;
	public Text ExperienceText;
	public Text actualHPText;
	public Text maxHPText;
	public Text PowerText;
	public Text ArmorText;
	public Text actualLevelText;
	public float PlayerScore;
	/// <summary>
	/// Score is stored in PlayerScript.Score. This property only forwards to it, so both scripts
	/// read and write one value. FixedUpdate caps it at 99999.
	/// </summary>
	public static float Score { get { return PlayerScript.Score; } set { PlayerScript.Score = value; } }
	public Text LevelScoreText;
		public Text LevelExperienceText;
	public float PlayerAttack;
	public float PlayerDefense;
	private float PlayerActualLevel;
	/// <summary>
	/// Pickup code kept in PlayerScript.boxArmor. ResourcesArmorPoints turns 1, 2 or 3 into +10,
	/// +20 or +50 armor and then resets the code to 0, so each code applies once.
	/// </summary>
	public static float boxArmor { get { return PlayerScript.boxArmor; } set { PlayerScript.boxArmor = value; } }
	public float boxArmorfloat;
	public static float PlayerArmorStatus;
	public float PlayerArmorStatusfloat;
	public static float DamageType;
	public float DamageTypeFloat;
	public static float Recovering;
	public float Recoveringfloat;
	public static float PlayerLevel;
	public float PlayerLevelfloat;
	/// <summary>
	/// Stored in PlayerScript.PlayerExp. FixedUpdate caps it at 25505 and copies it to
	/// GameStatusScript every step.
	/// </summary>
	public static float PlayerExp { get { return PlayerScript.PlayerExp; } set { PlayerScript.PlayerExp = value; } }
	public float PlayerExpfloat;
	public float NextLevel;
	public float SumaExperience = 20;
	/// <summary>
	/// Move sets playerMoving one unit away from the current position toward the held key. The
	/// walk-animation code compares it with playerPosition to choose WalkUp, WalkDown, WalkLeft or
	/// WalkRight.
	/// </summary>
	public Vector2 playerPosition;
	public Vector2 playerMoving;
	/// <summary>
	/// Direction code left by PlayerDirectionalMove, which keeps its previous value when no key is
	/// held.
	/// </summary>
	public static float playerDirectional;
	public float playerDirectionalfloat;
	/// <summary>
	/// Start clears this. cgController sets it to 1 while armor is 50 or less and to 0 otherwise.
	/// </summary>
	public static float canHG;
	public float canHGfloat;
	public static float cgType;
	public float cgTypefloat;
	public GameObject TextRetry;
	public GameObject cgPlayerArmorFullPanel;
	public GameObject cgPlayerKnockBackPanel;
	public GameObject cgPlayerArmorMediumPanel;
	public GameObject cgPlayerArmorLowPanel;
	public static float OnHG;
	public float OnHGfloat;
	/// <summary>
	/// Overwritten each FixedUpdate from PlayerScript.ToEvent, so that script's value is the one
	/// that counts. While it is nonzero, movement keys, attacks, walk animations and hit damage are
	/// all ignored. On defeat, CheckHP sets this copy and PlayerDefeatedVoid sets PlayerScript's,
	/// so the lock survives the next copy.
	/// </summary>
	public static float ToEvent;
	public float ToEventFloat;
	/// <summary>
	/// 0, 1 or 2 for the full, medium or low armor panel chosen by PlayerStatusPanels.
	/// </summary>
	public static float panelParticles;
	public float panelParticlesFloat;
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
	/// Latch for LevelUPSoundController. It is 0 until a milestone level plays its sound, then
	/// holds that milestone's index, and returns to 0 once the level is no longer a milestone.
	/// </summary>
	public static float levelUP;
	public AudioClip soundReachLevel;
	/// <summary>
	/// Speed used in place of the level tier while OnZone is 1.
	/// </summary>
	public float ZoneSpeed = 1;
	/// <summary>
	/// The zone tags in OnTriggerEnter2D set this to 1, and RestartSpeeds sets it back to 0 2 s
	/// later. While it is 1, the zone tags that test it are ignored; E06Zone does not test it.
	/// </summary>
	private static float OnZone;
	public AudioClip Zone06sound;
	public AudioClip ZoneTPlantsound;
	public AudioClip ZoneBossExtrasound;
	/// <summary>
	/// 1 for the 5 s after entering a RecoveryZone, which blocks another recovery until
	/// OnRecoveryCooldown clears it.
	/// </summary>
	public static float OnRecovery;
	public float OnRecoveryfloat;
	/// <summary>
	/// Pickup latch for the orb tags. It is 1 for 0.1 s after a collect, so an orb that overlaps
	/// the player for several steps counts once. OrbeBossDrop sets it but does not test it.
	/// </summary>
	public static float Collect;
	public float Collectfloat;
	/// <summary>
	/// Bookkeeping for playerLevelUpvoid. playerNextLevelVoid holds the experience needed for the
	/// next level.
	/// </summary>
	public float playerLevelVoid;
	public float playerExpVoid;
	public float playerNextLevelVoid;
	public static float playerNextLevelVoidstatic;
	public float levelUpCero;
	public static bool OnAim;
	public static bool ReLoad;
	/// <summary>
	/// PlayerAmmoBarController clamps this to 0..300 every step. The ammo bar shows it as a
	/// fraction of MaxMunitionActive.
	/// </summary>
	public static float MunitionActive;
	public float StageMunitionfloat;
	public float MunitionActivefloat;
	/// <summary>
	/// Divisor for the ammo bar fraction, set in the Inspector. At 0, the float division gives NaN
	/// or infinity rather than throwing.
	/// </summary>
	public float MaxMunitionActive;
	public UnityEngine.UI.Image MunitionActiveBar;
	public Text StageMunitionText;
	public Text MunitionActiveText;
	public Text MaxMunitionActiveText;
	/// <summary>
	/// Target fill for the ammo bar, written by RefreshMunitionMount.
	/// </summary>
	private float ammoState = 1f;
	public static float OrbesPoints;
	public float OrbesPointsfloat;
	/// <summary>
	/// Upgrade levels read by MejorasController: HPMejora from 0 to 20 sets max HP, and DefMejora 1
	/// adds defense.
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
	/// Stored in PlayerScript. While it is 1, FixedUpdate sets ClearedLevel and calls PassScore
	/// every step. Start sets it to 0.
	/// </summary>
	public static float ClearLevel { get { return PlayerScript.ClearLevel; } set { PlayerScript.ClearLevel = value; } }
	public float ClearLevelfloat;
	public static bool OnStore { get { return PlayerScript.OnStore; } set { PlayerScript.OnStore = value; } }
	public static bool ClearedLevel { get { return PlayerScript.ClearedLevel; } set { PlayerScript.ClearedLevel = value; } }
	public static bool Defeated { get { return PlayerScript.Defeated; } set { PlayerScript.Defeated = value; } }
	public static float LevelPoints { get { return PlayerScript.LevelPoints; } set { PlayerScript.LevelPoints = value; } }
	public static float LevelExp { get { return PlayerScript.LevelExp; } set { PlayerScript.LevelExp = value; } }
	public float LevelPointsfloat;
	public float LevelExpfloat;
	/// <summary>
	/// Totals for the level HUD, recomputed each FixedUpdate as the carried-over clear value plus
	/// this scene's LevelPoints or LevelExp.
	/// </summary>
	public static float SumaLevelPoints;
	public static float SumaLevelExp;
	public float SumaLevelPointsfloat;
	public float SumaLevelExpfloat;
	/// <summary>
	/// Start sets this to 0. MoveE chooses between its movement modes by comparing it with 0, 1 and
	/// 2.
	/// </summary>
	public static float Cstatic;
	public float Cfloat;
	/// <summary>
	/// Checked every FixedUpdate: 1 hides the sprite and 0 shows it. Any other value leaves the
	/// renderer as it was.
	/// </summary>
	public static float OnMoveEvent;
	public float OnMoveEventfloat;
	public static float Costume;
	public float Costumefloat;
	public static float CostumeDress;
	public float CostumeDressfloat;
	/// <summary>
	/// Set 3 s after defeat. While it is true, holding x during FixedUpdate loads the MainMenu
	/// scene.
	/// </summary>
	public static bool CanRetry;
	public static float OnSceneChange;
	public float OnSceneChangefloat;
	/// <summary>
	/// Carried-over totals that Start reads from GameStatusScript. They are added to this scene's
	/// points and experience for display.
	/// </summary>
	public static float ClearLevelPoints;
	public float ClearLevelPointsfloat;
	public static float ClearLevelExp;
	public float ClearLevelExpfloat;
	/// <summary>
	/// 0 at Start and 1 after the first ChangeSceneCollider contact, so this scene's points and
	/// experience are added to GameStatusScript only once.
	/// </summary>
	public float PassPointsCooldown;
	public static float ArmorPickUp;
	public float ArmorPickUpfloat;
	public GameObject ShieldPrefab;
	public Transform SpawnShield;
	/// <summary>
	/// Each of these latches is set to 1 when its pickup is taken and cleared by its own 0.1 s
	/// coroutine, so one pickup that overlaps for several steps counts once.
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
	public static float CollectMunition;
	public float CollectMunitionfloat;
	public int RandomBullet;
	/// <summary>
	/// Only the length of this array matters: SetRandomMunition draws an index below it.
	/// </summary>
	public float[] SetRandomBullet;
	public static float NewGame;
	/// <summary>
	/// 1 after Start spawns a shield, which selects the lower damage values in the DownHP variants.
	/// Start never sets it back to 0, so as a static it keeps whatever value it held before this
	/// scene.
	/// </summary>
	public static float ShieldActive;
	public float ShieldActivefloat;
	/// <summary>
	/// Carries a c press from Update to FixedUpdate. GetKeyDown is true for a single rendered
	/// frame, and FixedUpdate may not run during that frame.
	/// </summary>
	private bool selectMunitionPressed;
	
void Awake () {
		
	}
	/// <summary>
	/// Only records the press. The flag stays true until SelectMunition consumes it, so several
	/// presses within one physics step advance the ammo type once.
	/// </summary>
	void Update ()
	{
		if (Input.GetKeyDown("c"))
		{selectMunitionPressed = true;}
	}
	// Use this for initialization
	void Start () 
	{
	// Per-scene setup: choose new-game or saved stats, reset the per-scene flags, place the
	// player, then sync the bars. NewGameCooldown clears NewGame here and in GameStatusScript 0.1
	// s later, so reloading a scene takes the Player1 path.
	NewGame = GameStatusScript.NewGame;
	// The shield spawns only when it was purchased and item 1 is selected. ShieldActive then
	// selects the lower hit damage.
	if (GameStatusScript.ShieldPurchased == 1 && GameStatusScript.ItemISelected == 1)
		{
			Instantiate(ShieldPrefab, SpawnShield.position, SpawnShield.rotation); 
			ShieldActive = 1; 
			}
		// New game: fixed level-5 stats with 320 HP, 100 armor, zero score and zero experience.
		// The level text is written here because Player1, which would set it otherwise, is
		// skipped.
		if (NewGame == 1)
		{
		PlayerLevel = 5;
		PlayerLevelfloat = PlayerLevel;
		PlayerDefense = 5;
		PlayerAttack = 3;
		speedStandard = 5;
		playermaxHP = 320;
		playerHP = playermaxHP;
		playerActualArmor = 100;
		Score = 0;
		PlayerExp = 0;
		Munition = 500;
		MunitionB = 0;
		MunitionC = 0;
		MunitionD = 0;
		MunitionE = 0;
		actualLevelText.text = PlayerLevelfloat.ToString();
		Invoke("NewGameCooldown",0.1f);
		}
		else{Player1();}
		Invoke("DebugMunition",0.1f);
		ArmorPickUp = 0;
		PassPointsCooldown = 0;
		ClearLevelPoints = GameStatusScript.ClearLevelScore;
		ClearLevelExp = GameStatusScript.ClearLevelExp;
		TextRetry.SetActive(false);
		CanRetry = false;
		// Shows the full-armor panel. From the first step on, PlayerStatusPanels switches panels
		// by armor.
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
		// Moves the player to the spawn point chosen by GameStatusScript.MoveStages.
		PlayerSpawnPosition();
		LevelExp = 0;
		LevelPoints = 0;
		PlayerExpfloat = PlayerExp;
		OrbesPointsfloat = OrbesPoints;
		// IgnoreLayerCollision changes a global physics setting, so these four layer pairs stop
		// colliding for every object, not just this one, and stay that way after scene loads.
		Physics2D.IgnoreLayerCollision(8, 14, true);
		Physics2D.IgnoreLayerCollision(8, 17, true);
		Physics2D.IgnoreLayerCollision(10, 13, true);
		Physics2D.IgnoreLayerCollision(10, 17, true);
		canHG = (0);
		cgType = (0);
		ToEvent = (0);
		// BulletCooldown moves BC to 2 or 0 once z is used.
		BC = 1;
		boxArmor = 0;
		canHGfloat = canHG;
		cgTypefloat = cgType;
		Bulletfloat = Bullet;
		// Net effect of this block: each bar's fill and its target both end at the current
		// fraction, so the bar shows the right value at once with nothing left to animate. The
		// MoveTowards calls here move toward a target equal to the fill, so they change nothing.
		actualState = PlayerHealth.fillAmount;
		PlayerHealth.fillAmount = Mathf.MoveTowards(PlayerHealth.fillAmount,actualState,Time.deltaTime * speed);
		armorState = PlayerArmor.fillAmount;
		PlayerArmor.fillAmount = Mathf.MoveTowards(PlayerArmor.fillAmount,armorState,Time.deltaTime * speed);
		ammoState = MunitionActiveBar.fillAmount;
		MunitionActiveBar.fillAmount = Mathf.MoveTowards(MunitionActiveBar.fillAmount,ammoState,Time.deltaTime * speed);
		PlayerHealth.fillAmount = 1;
		// For a new game, 320 / 320 gives 1. A Player1 start also fills HP to the maximum, so the
		// health bar starts full either way.
		PlayerHealth.fillAmount = (playerHP / playermaxHP);
		RefreshHP(playerHP / playermaxHP);
		PlayerHealth.fillAmount = Mathf.MoveTowards(PlayerHealth.fillAmount,actualState,Time.deltaTime * inicialSpeed);
		PlayerArmor.fillAmount = 1;
		PlayerArmor.fillAmount = (playerActualArmor / playermaxArmor);
		RefreshArmorPoints(playerActualArmor / playermaxArmor);
		PlayerArmor.fillAmount = Mathf.MoveTowards(PlayerArmor.fillAmount,armorState,Time.deltaTime * inicialSpeed);
		MunitionActiveBar.fillAmount = 1;
		// MunitionActive is static, so the ammo bar starts from the value it had at the end of the
		// previous scene.
		MunitionActiveBar.fillAmount = (MunitionActive / MaxMunitionActive);
		RefreshMunitionMount(MunitionActive / MaxMunitionActive);
		MunitionActiveBar.fillAmount = Mathf.MoveTowards(MunitionActiveBar.fillAmount,ammoState,Time.deltaTime * inicialSpeed);
		OnAttack = false;
		PlayerKnockBack = false;
		OnKnockBack = false;
		faceLeft = false;
		faceRight = true;
		faceUp = false;
		faceDown = false;
		ClearLevel = 0;
		Cstatic = 0;
	}
	/// <summary>
	/// Order each step: copy the statics, handle the ammo type and diagonal speed, run movement,
	/// attack and the bar controllers, then write the HUD text, cap score and experience, reassign
	/// speedStandard, check for retry, and set the walk-animation bools.
	/// </summary>
	void FixedUpdate () 
	{
	ShieldActivefloat = ShieldActive;
	CollectMunitionfloat = CollectMunition;
	Bulletfloat = Bullet;
	BulletBfloat = BulletB;
	BulletCfloat = BulletC;
	BulletDfloat = BulletD;
	BulletEfloat = BulletE;
	// These texts are written from the float copies before the copies are refreshed just below, so
	// each one shows the count from the previous physics step.
	MunitionBText.text = MunitionBfloat.ToString();
	MunitionCText.text = MunitionCfloat.ToString();
	MunitionDText.text = MunitionDfloat.ToString();
	MunitionEText.text = MunitionEfloat.ToString();
	MunitionBfloat = MunitionB;
	MunitionCfloat = MunitionC;
	MunitionDfloat = MunitionD;
	MunitionEfloat = MunitionE;
	MunitionType();
	// With a diagonal key pair held, this halves speedStandard before Move writes velocity further
	// down. The speed block near the end then restores the full tier, so each step halves from the
	// full value; at level 5 that gives 2.5 on each axis.
	MoveDiagonal();
	LimitMunition();
	ToEvent = PlayerScript.ToEvent;
	Munitionfloat = Munition;
	ArmorPickUpfloat = ArmorPickUp;
	Costumefloat = Costume;
	CostumeDressfloat = CostumeDress;
	OnMoveEventfloat = OnMoveEvent;

		if(OnMoveEvent == 1)
		{
		spriteRenderer.enabled = false;
		}
		if(OnMoveEvent == 0)
		{
		spriteRenderer.enabled = true;
		}

		Cfloat = Cstatic;
		// While ClearLevel is 1, PassScore copies Score and PlayerExp to GameStatusScript on every
		// step, not once.
		if(ClearLevel == 1)
		{ClearedLevel = true;
		PassScore();}
		else
		{ClearedLevel = false;}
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
		// Move reads speedStandard as MoveDiagonal left it above, and the bar controllers run
		// after Move and Attack in the same step.
		PlayerDirectionalMove();
		Move();
		Attack();
		BulletCooldown ();
		SelectMunition();
		// HP is clamped to 0..playermaxHP and armor to 0..100 here, before the text lines below
		// print them.
		PlayerHPController();
		PlayerArmorController();
		PlayerAmmoBarController();
		ResourcesArmorPoints();
		PlayerStatusPanels();
		PlayerScore = Score;
		PlayerExpfloat = PlayerExp;
		ScoreText.text = PlayerScore.ToString();
		ExperienceText.text = PlayerExpfloat.ToString();
		actualHPText.text = playerHP.ToString();
		maxHPText.text = playermaxHP.ToString();
		PowerText.text = PlayerAttack.ToString();
		ArmorText.text = playerActualArmor.ToString();
		actualLevelText.text = PlayerLevelfloat.ToString();
		MunitionText.text = Munitionfloat.ToString();
		StageMunitionText.text = StageMunitionfloat.ToString();
		MaxMunitionActiveText.text = MaxMunitionActive.ToString();
		MunitionActiveText.text = MunitionActivefloat.ToString();
		// With ClearLevelPoints 100 and LevelPoints 40, the level score text shows 140.
		SumaLevelPoints = ClearLevelPoints + LevelPoints;
		SumaLevelExp = ClearLevelExp + LevelExp;
		LevelScoreText.text = SumaLevelPoints.ToString();
		LevelExperienceText.text = SumaLevelExp.ToString();
		PlayerArmorStatusfloat = PlayerArmorStatus;
		DamageTypeFloat = DamageType;
		Recoveringfloat = Recovering;
		PlayerLevelfloat = PlayerLevel;
		// Score, experience and level are pushed to GameStatusScript every step, so a scene change
		// at any moment carries the latest values.
		GameStatusScriptPassFloats();

		if(PlayerExp >= 25505)
		{
		PlayerExp = 25505;
		}
		if(Score >= 99999)
		Score = 99999;
		// At level 10 off a zone, speedStandard becomes speedLv10, which is 6. At a level such as
		// 7 it falls back to playerSpeed: 3 from the Inspector default, or 5 once RestartSpeeds
		// has run.
		if(OnZone == 1)
		{speedStandard = ZoneSpeed;}
		else if(OnZone == 0)
		{
		if(PlayerLevel == 5){speedStandard = speedLv5;}
		else if(PlayerLevel == 10){speedStandard = speedLv10;}
		else if(PlayerLevel == 15){speedStandard = speedLv15;}
		else if(PlayerLevel == 20){speedStandard = speedLv20;}
		else if(PlayerLevel == 25){speedStandard = speedLv25;}
		else {speedStandard = (playerSpeed);}
		}
		// SceneManager.LoadScene takes effect in the next frame, so the line after it still runs
		// during this step and clears the flag.
		if(CanRetry && Input.GetKey("x"))
		{
		SceneManager.LoadScene("MainMenu");
		CanRetry = false;
		}
		if(ClearLevel == 1)
		PassScore();
		// Repeats the walk-bool decisions from the end of Move, using the playerMoving target Move
		// set earlier in this step.
		playerPosition = new Vector2 (transform.position.x, transform.position.y);
		if(playerMoving.y > playerPosition.y && ToEvent == 0)
		{animator.SetBool("WalkUp", true);
		if(Input.GetKey("right"))
		{animator.SetBool ("WalkRight" , true );
		animator.SetBool("WalkUp", false);
		}
		else if(Input.GetKey("left") && ToEvent == 0)
		{animator.SetBool("WalkLeft", true);
		animator.SetBool("WalkUp", false);
		}}
		else if(playerMoving.y < playerPosition.y && ToEvent == 0)
		{animator.SetBool("WalkDown", true);
		if(Input.GetKey("right"))
		{animator.SetBool ("WalkDown" , false );
		 animator.SetBool("WalkRight" , true );
		}
		else if(Input.GetKey("left") && ToEvent == 0)
		{animator.SetBool("WalkDown", false);
		animator.SetBool("WalkLeft", true);
		}}
		else if(playerMoving.x < playerPosition.x && ToEvent == 0)
		{animator.SetBool("WalkLeft", true);
			if(Input.GetKey("up"))
			{animator.SetBool ("WalkLeft", false );
			 animator.SetBool ("WalkUp" , true );
			}
			else if(Input.GetKey("down"))
			{animator.SetBool ("WalkLeft" , false );
			 animator.SetBool ("WalkDown" , true );
			}}
	    else if(playerMoving.x > playerPosition.x && ToEvent == 0)
		{animator.SetBool("WalkRight", true);
			if(Input.GetKey("up"))
			{animator.SetBool ("WalkRight", false );
			 animator.SetBool ("WalkUp" , true );
			}
			else if(Input.GetKey("down") && ToEvent == 0)
			{animator.SetBool ("WalkRight" , false );
			 animator.SetBool ("WalkDown" , true );
			}}
		if (playerMoving.x > playerPosition.x && playerMoving.y > playerPosition.y && ToEvent == 0)
		{animator.SetBool("RightDiagonalMove" , true);}

	    else if (playerMoving.x > playerPosition.x && playerMoving.y < playerPosition.y && ToEvent == 0)
		{animator.SetBool("RightDiagonalMove" , true);}

		else
		{animator.SetBool("RightDiagonalMove", false);}
		if (playerMoving.x < playerPosition.x && playerMoving.y > playerPosition.y && ToEvent == 0)
		{animator.SetBool("LeftDiagonalMove", true);}

	    else if (playerMoving.x < playerPosition.x && playerMoving.y < playerPosition.y && ToEvent == 0)
		{animator.SetBool("LeftDiagonalMove" , true);}

		else{animator.SetBool ("LeftDiagonalMove" , false);}
		// When the target equals the position on an axis, that axis's walk bools are cleared. With
		// no key held, both axes match and all four are cleared.
		if(playerMoving.x == playerPosition.x)
		{animator.SetBool("WalkLeft", false);
		animator.SetBool("WalkRight", false);}
		if(playerMoving.y == playerPosition.y)
		{animator.SetBool("WalkUp", false);
		animator.SetBool("WalkDown", false);}
	}//FIN DEL FIXED UPDATE
	/// <summary>
	/// Runs once, 0.1 s after Start, adding 20 base ammo on top of the 500 that Start set.
	/// </summary>
	public void DebugMunition()
	{Munition = Munition + 20;}
	/// <summary>
	/// Clears the new-game flag in both places, so later Start calls in any scene take the Player1
	/// path.
	/// </summary>
	public void NewGameCooldown()
	{NewGame = 0;
	GameStatusScript.NewGame = 0;}
	/// <summary>
	/// Continuing-game setup. HP and armor are refilled, Score and PlayerExp come from
	/// GameStatusScript, and ammo is reset to 500 base and 0 for the other types. The level
	/// purchase tier then sets level, defense, attack and speed, and a speed purchase tier replaces
	/// defense, attack and speed.
	/// </summary>
	void Player1()
	{playermaxHP = 320;
	playerHP = playermaxHP;
	playerActualArmor = 100;
	Score = GameStatusScript.playerScore;
	PlayerExp = GameStatusScript.playerExperience;
	Munition = 500;
	MunitionB = 0;
	MunitionC = 0;
	MunitionD = 0;
	MunitionE = 0;
	// Level purchase tiers 0 to 4 map to levels 5, 10, 15, 20 and 25, each with fixed defense and
	// attack. A tier outside 0..4 leaves the level as it was.
	if (GameStatusScript.PlayerALevelPurchased == 0)
	{PlayerLevel = 5;
	PlayerLevelfloat = PlayerLevel;
	PlayerDefense = 5;
	PlayerAttack = 3;
	speedStandard = 5;}
	if (GameStatusScript.PlayerALevelPurchased == 1)
	{PlayerLevel = 10;
	PlayerLevelfloat = PlayerLevel;
	PlayerDefense = 6;
	PlayerAttack = 5;
	speedStandard = speedLv10;}
	if (GameStatusScript.PlayerALevelPurchased == 2)
	{PlayerLevel = 15;
	PlayerLevelfloat = PlayerLevel;
	PlayerDefense = 7;
	PlayerAttack = 6;
	speedStandard = speedLv15;}
	if (GameStatusScript.PlayerALevelPurchased == 3)
	{PlayerLevel = 20;
	PlayerLevelfloat = PlayerLevel;
	PlayerDefense = 8;
	PlayerAttack = 7;
	speedStandard = speedLv20;}
	if (GameStatusScript.PlayerALevelPurchased == 4)
	{PlayerLevel = 25;
	PlayerLevelfloat = PlayerLevel;
	PlayerDefense = 9;
	PlayerAttack = 9;
	speedStandard = speedLv25;}
	RefreshMunitionMount(MunitionActive / MaxMunitionActive);
	// Example: PlayerALevelPurchased 3 with PlayerSpeedPurchased 2 gives level 20, defense 9,
	// attack 6 and speedStandard 6 + 2 = 8. FixedUpdate reassigns speedStandard from the tiers on
	// every step anyway.
	if (GameStatusScript.PlayerSpeedPurchased == 1)
	{
	PlayerLevelfloat = PlayerLevel;
	PlayerDefense = 7;
	PlayerAttack = 5;
	speedStandard = speedLv5 + 2;}
	if (GameStatusScript.PlayerSpeedPurchased == 2)
	{
	PlayerLevelfloat = PlayerLevel;
	PlayerDefense = 9;
	PlayerAttack = 6;
	speedStandard = speedLv10 + 2;}
	if (GameStatusScript.PlayerSpeedPurchased == 3)
	{
	PlayerLevelfloat = PlayerLevel;
	PlayerDefense = 12;
	PlayerAttack = 7;
	speedStandard = speedLv15 + 2;}
	if (GameStatusScript.PlayerSpeedPurchased == 4)
	{
	PlayerLevelfloat = PlayerLevel;
	PlayerDefense = 14;
	PlayerAttack = 9;
	speedStandard = speedLv25 + 2;}
	if (GameStatusScript.PlayerSpeedPurchased == 1)
	{speedStandard = speedStandard + 2;
	PlayerLevelfloat = PlayerLevel;
	PlayerDefense = 7;
	PlayerAttack = 5;}
	// The same bar synchronisation as in Start, which runs again after this returns.
	actualState = PlayerHealth.fillAmount;
	PlayerHealth.fillAmount = Mathf.MoveTowards(PlayerHealth.fillAmount,actualState,Time.deltaTime * speed);
	armorState = PlayerArmor.fillAmount;
	PlayerArmor.fillAmount = Mathf.MoveTowards(PlayerArmor.fillAmount,armorState,Time.deltaTime * speed);
	ammoState = MunitionActiveBar.fillAmount;
	MunitionActiveBar.fillAmount = Mathf.MoveTowards(MunitionActiveBar.fillAmount,ammoState,Time.deltaTime * speed);
	PlayerHealth.fillAmount = 1;
	PlayerHealth.fillAmount = (playerHP / playermaxHP);
	RefreshHP(playerHP / playermaxHP);
	PlayerHealth.fillAmount = Mathf.MoveTowards(PlayerHealth.fillAmount,actualState,Time.deltaTime * inicialSpeed);
	PlayerArmor.fillAmount = 1;
	PlayerArmor.fillAmount = (playerActualArmor / playermaxArmor);
	RefreshArmorPoints(playerActualArmor / playermaxArmor);
	PlayerArmor.fillAmount = Mathf.MoveTowards(PlayerArmor.fillAmount,armorState,Time.deltaTime * inicialSpeed);
	SetMunitionfloat = SetMunition;
	}//PLAYER1
	IEnumerator AimCooldown()
	{yield return new WaitForSeconds(0.1f);}//FIN AIM COOLDOWN
	/// <summary>
	/// Axis-by-axis movement: vertical keys set y velocity, horizontal keys set x velocity, and an
	/// axis with no key gets playerStanding. It reads the facing flags but never changes them or
	/// the transform scale.
	/// </summary>
	void Move2()
	{
		if(Input.GetKey("up") && ToEvent == 0) 
				{
				rb2D.velocity = new Vector2(rb2D.velocity.x,speedStandard);
				animator.SetBool ("WalkDown" , true );
				animator.SetBool ("WalkLeft" , false );
				animator.SetBool ("WalkRight" , false );
				}
				else if(Input.GetKey("down") && ToEvent == 0) 
				{
				rb2D.velocity = new Vector2(rb2D.velocity.x, -speedStandard);
				animator.SetBool ("WalkDown" , true );
				animator.SetBool ("WalkLeft" , false );
				animator.SetBool ("WalkRight" , false );
				}
				else
				{
				rb2D.velocity = new Vector2(rb2D.velocity.x, playerStanding);
				animator.SetBool ("WalkUp" , false );
				animator.SetBool ("WalkDown" , false );
				}
				if(Input.GetKey("left") && ToEvent == 0) 
				{
				rb2D.velocity = new Vector2(-speedStandard, rb2D.velocity.y);
				animator.SetBool ("WalkLeft" , true );
				animator.SetBool ("WalkUp" , false );
				animator.SetBool ("WalkDown" , false );
				}
				else if(Input.GetKey("right") && ToEvent == 0) 
				{
				rb2D.velocity = new Vector2(speedStandard, rb2D.velocity.y);
				animator.SetBool ("WalkRight" , true );
				animator.SetBool ("WalkUp" , false );
				animator.SetBool ("WalkDown" , false );
				}
				else
				{
				rb2D.velocity = new Vector2(playerStanding, rb2D.velocity.y);
				animator.SetBool ("WalkLeft" , false );
				animator.SetBool ("WalkRight" , false );
				}
		if( faceLeft && Input.GetKey("right") )
		{animator.SetBool ("WalkLeft", true) ;}
		if( faceRight && Input.GetKey("left") )
		{animator.SetBool ("WalkRight", true) ;}
	}//FIN METODO MOVE 2
	/// <summary>
	/// Turns on only the full-armor panel and leaves the medium and low panels as they are.
	/// </summary>
	void SetBGPlayer()
	{
	cgPlayerArmorFullPanel.SetActive(true);
	}//FIN METODO SET BG
	/// <summary>
	/// Maximum HP is 120 plus 5 per HPMejora level from 0 to 20; level 7 gives 155, and values
	/// outside that range leave it unchanged. HP is then refilled to the new maximum. Defense is
	/// additive: each call with DefMejora 1 adds another 30.
	/// </summary>
	public void MejorasController()
	{
		if (HPMejora == 0)
		{playermaxHP = 120;}
		else if (HPMejora == 1)
		{playermaxHP = 125;}
		else if (HPMejora == 2)
		{playermaxHP = 130;}
		else if (HPMejora == 3)
		{playermaxHP = 135;}
		else if (HPMejora == 4)
		{playermaxHP = 140;}
		else if (HPMejora == 5)
		{playermaxHP = 145;}
		else if (HPMejora == 6)
		{playermaxHP = 150;}
		else if (HPMejora == 7)
		{playermaxHP = 155;}
		else if (HPMejora == 8)
		{playermaxHP = 160;}
		else if (HPMejora == 9)
		{playermaxHP = 165;}
		else if (HPMejora == 10)
		{playermaxHP = 170;}
		else if (HPMejora == 11)
		{playermaxHP = 175;}
		else if (HPMejora == 12)
		{playermaxHP = 180;}
		else if (HPMejora == 13)
		{playermaxHP = 185;}
		else if (HPMejora == 14)
		{playermaxHP = 190;}
		else if (HPMejora == 15)
		{playermaxHP = 195;}
		else if (HPMejora == 16)
		{playermaxHP = 200;}
		else if (HPMejora == 17)
		{playermaxHP = 205;}
		else if (HPMejora == 18)
		{playermaxHP = 210;}
		else if (HPMejora == 19)
		{playermaxHP = 215;}
		else if (HPMejora == 20)
		{playermaxHP = 220;}
	    // Refilling HP makes the health bar target exactly 1.
	    playerHP = playermaxHP;
		RefreshHP(playerHP / playermaxHP);
		if (DefMejora == 0)
		{PlayerDefense = PlayerDefense + 0;}
		else if (DefMejora == 1)
		{PlayerDefense = PlayerDefense + 30;}
	    // Resets all three bar targets so each bar moves toward the new values in the following
	    // steps.
	    RefreshHP(playerHP / playermaxHP);
		RefreshArmorPoints(playerActualArmor / playermaxArmor);
		RefreshMunitionMount(MunitionActive / MaxMunitionActive);
	}//FIN MEJORAS CONTROLLER
	/// <summary>
	/// While e is held, each call adds 200 score, 200 experience and 100 of every ammo type, and
	/// unlocks types B to E.
	/// </summary>
	void TestButton()
	{
		if(Input.GetKey("e"))
		{Score = Score + 100;
		PlayerExp = PlayerExp + 100;
		PlayerExp = PlayerExp + 100;
		Score = Score + 100;
		Munition = Munition + 100;
		MunitionB = MunitionB + 100;
		MunitionC = MunitionC + 100;
		MunitionD = MunitionD + 100;
		MunitionE = MunitionE + 100;
		BulletB = 1;
		BulletC = 1;
		BulletD = 1;
		BulletE = 1;}
	}//FIN METODO TEST BUTTON
	/// <summary>
	/// One level per call at most. At level 1 the threshold is 87.5. With PlayerExp 100 and
	/// playerLevelVoid starting at 0, the level rises to 2 and the next threshold becomes 1 × 3.5 +
	/// 42 + 100 = 145.5.
	/// </summary>
	void playerLevelUpvoid()
	{
		if(PlayerLevel == 1)
		{playerNextLevelVoid = 87.5f;}
		if (PlayerExp >= playerNextLevelVoid)
		{
		PlayerLevel++;	
		playerLevelVoid++;
		playerExpVoid = PlayerExp;
		playerNextLevelVoid = playerLevelVoid * 3.5f + 42 + playerExpVoid;
		}
	}//FIN LEVELUP VOID
  	void LimitMunition()
	{
	}//FIN LIMIT MUNITION
  	void MunitionType()
	{
	}//FIN MUNITION TYPE
 	/// <summary>
 	/// While z is held and no cooldown runs, fires one shot of the selected type and then starts
 	/// the 0.5 s cooldown. The cooldown starts even when the selected type has no ammo and nothing
 	/// spawns.
 	/// </summary>
 	void Attack()
	{
		if(Input.GetKey("z")&& !OnAttack && ToEvent == 0)
		{
		// Type 0 needs Bullet at 0 as well as ammo. The other types only check their own counter.
		if(Bullet == 0 && Munition > 0 && SetMunition == 0 )
		{Instantiate(bulletPrefab, spawnBullet.position, spawnBullet.rotation);
		Munition--;}
		if(MunitionB > 0 && SetMunition == 1)
		{Instantiate(bulletBPrefab, spawnBullet.position, spawnBullet.rotation);
		MunitionB--;}
		if(MunitionC > 0 && SetMunition == 2 )
		{Instantiate(bulletCPrefab, spawnBullet.position, spawnBullet.rotation);
		MunitionC--;}
		// Type 3 spawns three bullets for a single unit of MunitionD.
		if(MunitionD > 0 && SetMunition == 3 )
		{Instantiate(bulletD1Prefab, spawnBullet.position, spawnBullet.rotation);
		Instantiate(bulletD2Prefab, spawnBullet.position, spawnBullet.rotation);
		Instantiate(bulletD3Prefab, spawnBullet.position, spawnBullet.rotation);
		MunitionD--;}
		if(MunitionE > 0 && SetMunition == 4 )
		{Instantiate(bulletEPrefab, spawnBullet.position, spawnBullet.rotation);
		MunitionE--;}
		StartCoroutine(AttackCooldown());
		}
	}//FIN ATTACK
 
	/// <summary>
	/// Movement that switches mode on Cstatic. At 0 it moves like Move. At 1, holding a horizontal
	/// key together with up or down turns the facing and the Left/Right bools sideways while the
	/// velocity still follows both keys. At 2, up or down keeps the current horizontal facing and
	/// sets the matching walk bool.
	/// </summary>
	void MoveE()
	{
	if(Input.GetKey("up") && ToEvent == 0 && Cstatic == 0) 
				{
				rb2D.velocity = new Vector2(rb2D.velocity.x,speedStandard);
				faceUp = true;
				faceDown = false;
				faceLeft = false;
				faceRight = false;
				animator.SetBool("Up", true);
				animator.SetBool("Right", false);
				animator.SetBool("Left", false);
				animator.SetBool("Down", false);
				}

				else if(Input.GetKey("down") && ToEvent == 0 && Cstatic == 0) 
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
				
				if(Input.GetKey("left") && ToEvent == 0 && Cstatic == 0) 
				{
				rb2D.velocity = new Vector2(-speedStandard, rb2D.velocity.y);
				transform.localScale = new Vector3(-1,1,1);
				faceLeft = true;
				faceRight = false;
				faceUp = false;
				faceDown = false;
				animator.SetBool("Up", false);
				animator.SetBool("Right", false);
				animator.SetBool("Left", true);
				animator.SetBool("Down", false);
				}

				else if(Input.GetKey("right") && ToEvent == 0 && Cstatic == 0) 
				{
				rb2D.velocity = new Vector2(speedStandard, rb2D.velocity.y);
				transform.localScale = new Vector3(1,1,1);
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
				if(Input.GetKey("up") && ToEvent == 0 && Cstatic == 1) 
				{
				rb2D.velocity = new Vector2(rb2D.velocity.x,speedStandard);
				faceUp = true;
				faceDown = false;
				faceLeft = false;
				faceRight = false;
				animator.SetBool("Up", true);
				animator.SetBool("Right", false);
				animator.SetBool("Left", false);
				animator.SetBool("Down", false);

				if(Input.GetKey("left"))
				{faceLeft = true;
				faceRight = false;
				faceUp = false;
				faceDown = false;
				animator.SetBool("Up", false);
				animator.SetBool("Right", false);
				animator.SetBool("Left", true);
				animator.SetBool("Down", false);}
				if(Input.GetKey("right"))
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

				else if(Input.GetKey("down") && ToEvent == 0 && Cstatic == 1) 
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
				
				if(Input.GetKey("left"))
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
				if(Input.GetKey("right"))
				{faceLeft = false;
				faceRight = true;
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
				
				if(Input.GetKey("left") && ToEvent == 0 && Cstatic == 1) 
				{
				rb2D.velocity = new Vector2(-speedStandard, rb2D.velocity.y);
				transform.localScale = new Vector3(-1,1,1);
				faceLeft = true;
				faceRight = false;
				faceUp = false;
				faceDown = false;
				animator.SetBool("Up", false);
				animator.SetBool("Right", false);
				animator.SetBool("Left", true);
				animator.SetBool("Down", false);
				if(Input.GetKey("up"))
				{rb2D.velocity = new Vector2(-speedStandard, rb2D.velocity.y);
				faceLeft = true;
				faceRight = false;
				faceUp = false;
				faceDown = false;
				animator.SetBool("Up", false);
				animator.SetBool("Right", false);
				animator.SetBool("Left", true);
				animator.SetBool("Down", false);}
				if(Input.GetKey("down"))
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

				else if(Input.GetKey("right") && ToEvent == 0 && Cstatic == 1) 
				{
				rb2D.velocity = new Vector2(speedStandard, rb2D.velocity.y);
				transform.localScale = new Vector3(1,1,1);
				faceRight = true;
				faceLeft = false;
				faceUp = false;
				faceDown = false;
				animator.SetBool("Up", false);
				animator.SetBool("Right", true);
				animator.SetBool("Left", false);
				animator.SetBool("Down", false);
				
				if(Input.GetKey("up"))
				{rb2D.velocity = new Vector2(speedStandard, rb2D.velocity.y);
				faceRight = true;
				faceLeft = false;
				faceUp = false;
				faceDown = false;
				animator.SetBool("Up", false);
				animator.SetBool("Right", true);
				animator.SetBool("Left", false);
				animator.SetBool("Down", false);
				}
				if(Input.GetKey("down"))
				{rb2D.velocity = new Vector2(speedStandard, rb2D.velocity.y);
				faceRight = true;
				faceLeft = false;
				faceUp = false;
				faceDown = false;
				animator.SetBool("Up", false);
				animator.SetBool("Right", true);
				animator.SetBool("Left", false);
				animator.SetBool("Down", false);}
				}
				else
				{
				rb2D.velocity = new Vector2(playerStanding, rb2D.velocity.y);
				}
				// As in Move, playerMoving is offset on one axis only, with the priority up, down,
				// left, right.
				if(Input.GetKey("up") && ToEvent == 0)
				{playerMoving = new Vector2 (transform.position.x,transform.position.y + 1); }
				else if(Input.GetKey("down") && ToEvent == 0)
				{playerMoving = new Vector2 (transform.position.x,transform.position.y - 1); }
				else if(Input.GetKey("left") && ToEvent == 0)
				{playerMoving = new Vector2 (transform.position.x - 1,transform.position.y); }
				else if(Input.GetKey("right") && ToEvent == 0)
				{playerMoving = new Vector2 (transform.position.x + 1,transform.position.y); }
				else{playerMoving = new Vector2 (transform.position.x,transform.position.y); }

				if( faceLeft && Cstatic == 2 )
				{
				if(Input.GetKey("up"))
				{faceUp = false;
				faceDown = false;
				faceLeft = true;
				faceRight = false;
				animator.SetBool("Up", false);
				animator.SetBool("Right", false);
				animator.SetBool("Left", true);
				animator.SetBool("Down", false);
				animator.SetBool("WalkLeft", true);}
				if(Input.GetKey("down"))
				{faceUp = false;
				faceDown = false;
				faceLeft = true;
				faceRight = false;
				animator.SetBool("Up", false);
				animator.SetBool("Right", false);
				animator.SetBool("Left", true);
				animator.SetBool("Down", false);
				animator.SetBool("WalkLeft", true);}
				}
				if( faceRight && Cstatic == 2)
				{if(Input.GetKey("up"))
				{faceUp = false;
				faceDown = false;
				faceLeft = false;
				faceRight = true;
				animator.SetBool("Up", false);
				animator.SetBool("Right", true);
				animator.SetBool("Left", false);
				animator.SetBool("Down", false);
				animator.SetBool("WalkRight", true);}
				if(Input.GetKey("down"))
				{faceUp = false;
				faceDown = false;
				faceLeft = false;
				faceRight = true;
				animator.SetBool("Up", false);
				animator.SetBool("Right", true);
				animator.SetBool("Left", false);
				animator.SetBool("Down", false);
				animator.SetBool("WalkRight", true);}

				}
		
	}
	/// <summary>
	/// Called from FixedUpdate and again at the end of Move, so it runs twice per step. Each
	/// diagonal pass halves speedStandard, and a pass without a diagonal pair resets it through
	/// RestoreSpeeds. A nonzero ToEvent always counts as no diagonal.
	/// </summary>
	void MoveDiagonal()
	{
				// The left pair and the right pair are checked separately. With left+up held, the
				// right check reaches its else branch but skips RestoreSpeeds, so the halving done
				// just above it stays.
				if(Input.GetKey("left") && Input.GetKey("up") && ToEvent == 0)
				{speedStandard = speedStandard / 2;
				animator.SetBool ("LeftDiagonalMove" ,true);}

				else if(Input.GetKey("left") && Input.GetKey("down") && ToEvent == 0)
				{speedStandard = speedStandard / 2;
				animator.SetBool ("LeftDiagonalMove" ,true);}

				else{animator.SetBool ("LeftDiagonalMove" , false);
				RestoreSpeeds();}

				if(Input.GetKey("right") && Input.GetKey("up") && ToEvent == 0)
				{speedStandard = speedStandard / 2;
				animator.SetBool ("RightDiagonalMove" , true);}

				else if(Input.GetKey("right") && Input.GetKey("down") && ToEvent == 0)
				{speedStandard = speedStandard / 2;
				animator.SetBool ("RightDiagonalMove" , true);}

				else{animator.SetBool("RightDiagonalMove", false); 
				if(!(Input.GetKey("left") && (Input.GetKey("up") || Input.GetKey("down")) && ToEvent == 0))
				{RestoreSpeeds();}}
	}
 	/// <summary>
 	/// Vertical keys set y velocity first, then horizontal keys set x velocity, each keeping the
 	/// other axis from rb2D.velocity; up+left gives (-speedStandard, speedStandard). A horizontal
 	/// key overrides the vertical facing flags, and left flips the sprite with an x scale of -1.
 	/// </summary>
 	void Move()
	{
	if(Input.GetKey("up") && ToEvent == 0) 
				{
				rb2D.velocity = new Vector2(rb2D.velocity.x,speedStandard);
				faceUp = true;
				faceDown = false;
				faceLeft = false;
				faceRight = false;
				animator.SetBool("Up", true);
				animator.SetBool("Right", false);
				animator.SetBool("Left", false);
				animator.SetBool("Down", false);
				}

				else if(Input.GetKey("down") && ToEvent == 0) 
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
				// An axis with no key held gets playerStanding, and so does every axis while
				// ToEvent is nonzero.
				rb2D.velocity = new Vector2(rb2D.velocity.x, playerStanding);
				}
				
				if(Input.GetKey("left") && ToEvent == 0) 
				{
				rb2D.velocity = new Vector2(-speedStandard, rb2D.velocity.y);
				transform.localScale = new Vector3(-1,1,1);
				faceLeft = true;
				faceRight = false;
				faceUp = false;
				faceDown = false;
				animator.SetBool("Up", false);
				animator.SetBool("Right", false);
				animator.SetBool("Left", true);
				animator.SetBool("Down", false);
				}

				else if(Input.GetKey("right") && ToEvent == 0) 
				{
				rb2D.velocity = new Vector2(speedStandard, rb2D.velocity.y);
				transform.localScale = new Vector3(1,1,1);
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
				
				// Only one axis of playerMoving is ever offset, chosen in the order up, down,
				// left, right. With up+right held, the target is one unit up and x stays equal.
				if(Input.GetKey("up") && ToEvent == 0)
				{playerMoving = new Vector2 (transform.position.x,transform.position.y + 1); }
				else if(Input.GetKey("down") && ToEvent == 0)
				{playerMoving = new Vector2 (transform.position.x,transform.position.y - 1); }
				else if(Input.GetKey("left") && ToEvent == 0)
				{playerMoving = new Vector2 (transform.position.x - 1,transform.position.y); }
				else if(Input.GetKey("right") && ToEvent == 0)
				{playerMoving = new Vector2 (transform.position.x + 1,transform.position.y); }
				else{playerMoving = new Vector2 (transform.position.x,transform.position.y); }
				// Read from the transform now. Velocity set this step has not moved the body yet,
				// so any offset between playerMoving and this position comes from the key test
				// above.
				playerPosition = new Vector2 (transform.position.x, transform.position.y);
		if(playerMoving.y > playerPosition.y && ToEvent == 0)
		{animator.SetBool("WalkUp", true);
		if(Input.GetKey("right"))
		{animator.SetBool ("WalkRight" , true );
		animator.SetBool("WalkUp", false);
		}
		else if(Input.GetKey("left") && ToEvent == 0)
		{animator.SetBool("WalkLeft", true);
		animator.SetBool("WalkUp", false);
		}}
		else if(playerMoving.y < playerPosition.y && ToEvent == 0)
		{animator.SetBool("WalkDown", true);
		if(Input.GetKey("right"))
		{animator.SetBool ("WalkDown" , false );
		 animator.SetBool("WalkRight" , true );
		}
		else if(Input.GetKey("left") && ToEvent == 0)
		{animator.SetBool("WalkDown", false);
		animator.SetBool("WalkLeft", true);
		}}
		else if(playerMoving.x < playerPosition.x && ToEvent == 0)
		{animator.SetBool("WalkLeft", true);
			if(Input.GetKey("up"))
			{animator.SetBool ("WalkLeft", false );
			 animator.SetBool ("WalkUp" , true );
			}
			else if(Input.GetKey("down"))
			{animator.SetBool ("WalkLeft" , false );
			 animator.SetBool ("WalkDown" , true );
			}}
	    else if(playerMoving.x > playerPosition.x && ToEvent == 0)
		{animator.SetBool("WalkRight", true);
			if(Input.GetKey("up"))
			{animator.SetBool ("WalkRight", false );
			 animator.SetBool ("WalkUp" , true );
			}
			else if(Input.GetKey("down") && ToEvent == 0)
			{animator.SetBool ("WalkRight" , false );
			 animator.SetBool ("WalkDown" , true );
			}}
		if (playerMoving.x > playerPosition.x && playerMoving.y > playerPosition.y && ToEvent == 0)
		{animator.SetBool("RightDiagonalMove" , true);}

	    else if (playerMoving.x > playerPosition.x && playerMoving.y < playerPosition.y && ToEvent == 0)
		{animator.SetBool("RightDiagonalMove" , true);}

		else
		{animator.SetBool("RightDiagonalMove", false);}
		if (playerMoving.x < playerPosition.x && playerMoving.y > playerPosition.y && ToEvent == 0)
		{animator.SetBool("LeftDiagonalMove", true);}

	    else if (playerMoving.x < playerPosition.x && playerMoving.y < playerPosition.y && ToEvent == 0)
		{animator.SetBool("LeftDiagonalMove" , true);}

		else{animator.SetBool ("LeftDiagonalMove" , false);}
		if(playerMoving.x == playerPosition.x)
		{animator.SetBool("WalkLeft", false);
		animator.SetBool("WalkRight", false);}
		if(playerMoving.y == playerPosition.y)
		{animator.SetBool("WalkUp", false);
		animator.SetBool("WalkDown", false);}
		// The second MoveDiagonal call of the step. It runs after the velocity has been written,
		// so it only affects the animator bools and the speedStandard value that FixedUpdate
		// reassigns later.
		MoveDiagonal();
	}//FIN DEL MOVE
	/// <summary>
	/// While OnZone is 1 this sets ZoneSpeed. Otherwise it maps PlayerLevel to its speed tier.
	/// Exact matches 5, 10 and 15 come first, then "&gt;= 20".
	/// Any level of 20 or above, including 25 and higher, stops at the speedLv20 branch. Levels
	/// outside these, such as 1 or 7, fall back to playerSpeed.
	/// </summary>
	void RestoreSpeeds()
	{
		if(OnZone == 1)
				{speedStandard = ZoneSpeed;}
				else if(PlayerLevel == 5)
				{speedStandard = speedLv5;}
				else if(PlayerLevel == 10)
				{speedStandard = speedLv10;}
				else if(PlayerLevel == 15)
				{speedStandard = speedLv15;}
				else if(PlayerLevel >= 20)
				{speedStandard = speedLv20;}
				else if(PlayerLevel >= 25)
				{speedStandard = speedLv25;}
				else{speedStandard = playerSpeed;}
	}//FIN RESTORE SPEEDS
	/// <summary>
	/// Reads GetKeyDown and GetKeyUp inside FixedUpdate. The press and release frames decide BC
	/// only when a physics step runs during them.
	/// </summary>
	void BulletCooldown()
	{
		if(Input.GetKeyDown("z"))
			{
			BC = 2;
			}
		if(Input.GetKeyUp("z"))
			{BC = (0);}
	}//BULLET COOLDOWN
	/// <summary>
	/// The boundary is inclusive: armor 50 gives 1 and armor 51 gives 0.
	/// </summary>
	void cgController()
	{
		if(playerActualArmor <= 50)
			{canHG = 1;}
			else 
			{canHG = (0);}
	}//FIN METODO CHANGE GUN
	/// <summary>
	/// Armor of 75 or more shows the full panel, 50 up to 75 the medium panel, and below 50 the low
	/// panel; 60 selects medium with panelParticles 1. During PlayerKnockBack none of the branches
	/// run, so the knockback panel stays up.
	/// </summary>
	void PlayerStatusPanels()
	{
		if (playerActualArmor >= 75 && !PlayerKnockBack)
		{cgPlayerArmorFullPanel.SetActive(true);
		cgPlayerArmorMediumPanel.SetActive(false);
		cgPlayerArmorLowPanel.SetActive(false);
		panelParticles = 0;
		}
		if (playerActualArmor < 75 && playerActualArmor >= 50 && !PlayerKnockBack)
		{cgPlayerArmorFullPanel.SetActive(false);
		cgPlayerArmorMediumPanel.SetActive(true);
		cgPlayerArmorLowPanel.SetActive(false);
		panelParticles = 1;
		}
		if (playerActualArmor < 50 && !PlayerKnockBack)
		{cgPlayerArmorFullPanel.SetActive(false);
		cgPlayerArmorMediumPanel.SetActive(false);
	    cgPlayerArmorLowPanel.SetActive(true);
		panelParticles = 2;
		}
	}
	/// <summary>
	/// Later tests overwrite earlier ones. The final code is 4 with right held, else 3 with left,
	/// else 2 with down, else 1 with up. With no key held the previous value stays.
	/// </summary>
	void PlayerDirectionalMove()
	{
		if(Input.GetKey("up"))
		{playerDirectional = 1;
		if(Input.GetKey("left"))
		{playerDirectional = 6;}
		}
		if(Input.GetKey("left"))
		{playerDirectional = 1;
		if(Input.GetKey("up"))
		{playerDirectional = 6;}
		}
		if(Input.GetKey("up"))
		{playerDirectional = 1;
		if(Input.GetKey("right"))
		{playerDirectional = 7;}
		}
		if(Input.GetKey("right"))
		{playerDirectional = 1;
		if(Input.GetKey("up"))
		{playerDirectional = 7;}
		}
		if(Input.GetKey("down"))
		{playerDirectional = 2;
		}
		if(Input.GetKey("left"))
		{playerDirectional = 3;}
		if(Input.GetKey("right"))
		{playerDirectional = 4;}
	}
	/// <summary>
	/// Each test overwrites the one before, so the last threshold passed decides the level.
	/// PlayerExp 800 passes 87.5, 82, 325 and 744, giving 15; PlayerExp 50 passes none, and the
	/// level is left unchanged.
	/// </summary>
	void LevelController()
	{
		if (PlayerExp > 87.5f)
		{PlayerLevel = 2;}
		if (PlayerExp > 82)
		{PlayerLevel = 5;}
		if (PlayerExp > 325)
		{PlayerLevel = 10;}
		if (PlayerExp > 744)
		{PlayerLevel = 15;}
		if (PlayerExp > 1250)
		{PlayerLevel = 20;}
		if (PlayerExp > 1844)
		{PlayerLevel = 25;}
		if (PlayerExp > 2524)
		{PlayerLevel = 30;}
		if (PlayerExp > 3553)
		{PlayerLevel = 35;}
		if (PlayerExp > 3676)
		{PlayerLevel = 40;}
		if (PlayerExp > 3676)
		{PlayerLevel = 45;}
	    if (PlayerExp > 3676)
		{PlayerLevel = 46;}
		if (PlayerExp > 3676)
		{PlayerLevel = 47;}
		if (PlayerExp > 3676)
		{PlayerLevel = 48;}
		if (PlayerExp > 3676)
		{PlayerLevel = 49;}
		if (PlayerExp > 3676)
		{PlayerLevel = 50;}		
	}//FIN LEVEL CONTROLLER
	/// <summary>
	/// Body-contact damage by exact level, 5 through 25, with any other level using the last value.
	/// While armor is above 0 the loss is smaller: at level 10 a hit takes 7 HP with armor and 15
	/// without. HP may go below 0 here; CheckHP reads it before any clamp.
	/// </summary>
	void DownHP()
	{
		if(playerActualArmor > 0)
		{
		if(PlayerLevel == 5)
		{playerHP = playerHP  - 10;}
		else if(PlayerLevel == 10)
		{playerHP = playerHP - 7;}
		else if(PlayerLevel == 15)
		{playerHP = playerHP - 6;}
		else if(PlayerLevel == 20)
		{playerHP = playerHP - 5;}
		else if(PlayerLevel == 25)
		{playerHP = playerHP - 3;}
		else{playerHP = playerHP - 15;}
		}
		if(playerActualArmor <= 0)
		{
		if(PlayerLevel == 5)
		{playerHP = playerHP  - 20;}
		else if(PlayerLevel == 10)
		{playerHP = playerHP - 15;}
		else if(PlayerLevel == 15)
		{playerHP = playerHP - 12;}
		else if(PlayerLevel == 20)
		{playerHP = playerHP - 9;}
		else if(PlayerLevel == 25)
		{playerHP = playerHP - 6;}
		else{playerHP = playerHP  - 30;}
		}
		RefreshHP(playerHP / playermaxHP);
	}//FIN DEL METODO DOWN HP
	/// <summary>
	/// Enemy-attack damage by level range, with about half as much loss while a shield is active.
	/// At level 12 a hit takes 10 HP with a shield and 20 without; levels below 5 take 14 or 28.
	/// </summary>
	void DownHPE()
	{
		if(ShieldActive == 1)
		{
		if(PlayerLevel >= 5 && PlayerLevel < 15)
		{playerHP = playerHP  - 10;}
		else if(PlayerLevel >= 15 && PlayerLevel < 20)
		{playerHP = playerHP - 6;}
		else if(PlayerLevel >= 20)
		{playerHP = playerHP - 3;}
		else{playerHP = playerHP - 14;}
		}
		if(ShieldActive == 0)
		{
		if(PlayerLevel >= 5 && PlayerLevel < 15)
		{playerHP = playerHP  - 20;}
		else if(PlayerLevel >= 15 && PlayerLevel < 20)
		{playerHP = playerHP - 12;}
		else if(PlayerLevel >= 20)
		{playerHP = playerHP - 6;}
		else{playerHP = playerHP  - 28;}
		}
		RefreshHP(playerHP / playermaxHP);
	}//FIN DEL METODO DOWN HP E
	/// <summary>
	/// Boss-attack damage by level range: 12/24 for levels 5–14, 9/18 for 15–19, 5/10 for 20 and
	/// up, and 15/48 for levels below 5, the first figure being with a shield.
	/// </summary>
	void DownHPP()
	{
		if(ShieldActive == 1)
		{
		if(PlayerLevel >= 5 && PlayerLevel < 15)
		{playerHP = playerHP  - 12;}
		else if(PlayerLevel >= 15 && PlayerLevel < 20)
		{playerHP = playerHP - 9;}
		else if(PlayerLevel >= 20)
		{playerHP = playerHP - 5;}
		else{playerHP = playerHP - 15;}
		}
		if(ShieldActive == 0)
		{
		if(PlayerLevel >= 5 && PlayerLevel < 15)
		{playerHP = playerHP  - 24;}
		else if(PlayerLevel >= 15 && PlayerLevel < 20)
		{playerHP = playerHP - 18;}
		else if(PlayerLevel >= 20)
		{playerHP = playerHP - 10;}
		else{playerHP = playerHP  - 48;}
		}
		RefreshHP(playerHP / playermaxHP);
	}//FIN METODO DOWN HP P
	/// <summary>
	/// Boss body-contact damage: 18/36 for levels 5–14, 14/28 for 15–19, 10/20 for 20 and up, and
	/// 22/44 for levels below 5, the first figure being with a shield.
	/// </summary>
	void DownHPBs()
	{
		if(ShieldActive == 1)
		{
		if(PlayerLevel >= 5 && PlayerLevel < 15)
		{playerHP = playerHP  - 18;}
		else if(PlayerLevel >= 15 && PlayerLevel < 20)
		{playerHP = playerHP - 14;}
		else if(PlayerLevel >= 20)
		{playerHP = playerHP - 10;}
		else{playerHP = playerHP - 22;}
		}
		if(ShieldActive == 0)
		{
		if(PlayerLevel >= 5 && PlayerLevel < 15)
		{playerHP = playerHP  - 36;}
		else if(PlayerLevel >= 15 && PlayerLevel < 20)
		{playerHP = playerHP - 28;}
		else if(PlayerLevel >= 20)
		{playerHP = playerHP - 20;}
		else{playerHP = playerHP  - 44;}
		}
		RefreshHP(playerHP / playermaxHP);
	}//FIN DOWN HP BS
	/// <summary>
	/// Enemy-projectile damage: 15/30 for levels 5–14, 7/14 for 15–19, 3/6 for 20 and up, and 25/50
	/// for levels below 5, the first figure being with a shield.
	/// </summary>
	void DownHPEP()
	{
		if(ShieldActive == 1)
		{
		if(PlayerLevel >= 5 && PlayerLevel < 15)
		{playerHP = playerHP  - 15;}
		else if(PlayerLevel >= 15 && PlayerLevel < 20)
		{playerHP = playerHP - 7;}
		else if(PlayerLevel >= 20)
		{playerHP = playerHP - 3;}
		else{playerHP = playerHP - 25;}
		}
		if(ShieldActive == 0)
		{
		if(PlayerLevel >= 5 && PlayerLevel < 15)
		{playerHP = playerHP  - 30;}
		else if(PlayerLevel >= 15 && PlayerLevel < 20)
		{playerHP = playerHP - 14;}
		else if(PlayerLevel >= 20)
		{playerHP = playerHP - 6;}
		else{playerHP = playerHP  - 50;}
		}
		RefreshHP(playerHP / playermaxHP);
	}//FIN DEL METODO DOWN HP EP
	/// <summary>
	/// Boss-projectile damage: 12/24 for levels 5–14, 9/18 for 15–19, 6/12 for 20 and up, and 14/28
	/// for levels below 5, the first figure being with a shield.
	/// </summary>
	void DownHPBP()
	{
		if(ShieldActive == 1)
		{
		if(PlayerLevel >= 5 && PlayerLevel < 15)
		{playerHP = playerHP  - 12;}
		else if(PlayerLevel >= 15 && PlayerLevel < 20)
		{playerHP = playerHP - 9;}
		else if(PlayerLevel >= 20)
		{playerHP = playerHP - 6;}
		else{playerHP = playerHP - 14;}
		}
		if(ShieldActive == 0)
		{
		if(PlayerLevel >= 5 && PlayerLevel < 15)
		{playerHP = playerHP  - 24;}
		else if(PlayerLevel >= 15 && PlayerLevel < 20)
		{playerHP = playerHP - 18;}
		else if(PlayerLevel >= 20)
		{playerHP = playerHP - 12;}
		else{playerHP = playerHP  - 28;}
		}
		RefreshHP(playerHP / playermaxHP);
	}//FIN DEL METODO DOWN HP BP
	/// <summary>
	/// Adds 10 only below the maximum. The result can pass it: 315/320 becomes 325 until
	/// PlayerHPController clamps it to 320 on the next step.
	/// </summary>
	void RecoverHP()
	{
		if(playerHP >= playermaxHP)
		{playerHP = playerHP + 0;}
		else{playerHP = playerHP + 10;
		RefreshHP(playerHP / playermaxHP);}
	}
	/// <summary>
	/// Runs right after each damage call. HP at or below 0 starts the defeat sequence, locks input
	/// through ToEvent, shows the retry prompt after 3 s and sets StageTimeScript.RetryStage; any
	/// other result only plays the damage sound.
	/// </summary>
	void CheckHP()
	{
		if(playerHP <= 0 )
		{
			ToEvent = 1;
			PlayerDefeatedVoid();
			Invoke("RetryCooldown" , 3);
			StageTimeScript.RetryStage = 1f;
		}
		else{audioSource.clip = soundDamage;
		     audioSource.Play();}
	}//FIN CHECK HP
	/// <summary>
	/// Armor loss per hit falls as defense rises; defense 5 loses 14 and defense 9 loses 12.
	/// Defense below 3 matches no band and loses nothing.
	/// </summary>
	void DownArmorPoints()
	{
		if(PlayerDefense >= 3 && PlayerDefense < 5 )
		{playerActualArmor = playerActualArmor - 15;}
		if(PlayerDefense >= 5 && PlayerDefense < 9 )
		{playerActualArmor = playerActualArmor - 14;}
		if(PlayerDefense >= 9 && PlayerDefense < 12 )
		{playerActualArmor = playerActualArmor - 12;}
		if(PlayerDefense >= 12 && PlayerDefense < 15 )
		{playerActualArmor = playerActualArmor - 11;}
		if(PlayerDefense >= 15 && PlayerDefense < 18 )
		{playerActualArmor = playerActualArmor - 10;}
		if(PlayerDefense >= 18 && PlayerDefense < 22 )
		{playerActualArmor = playerActualArmor - 9;}
		if(PlayerDefense >= 22 && PlayerDefense < 26 )
		{playerActualArmor = playerActualArmor - 7;}
		if(PlayerDefense >= 26 && PlayerDefense < 35 )
		{playerActualArmor = playerActualArmor - 5;}
		if(PlayerDefense >= 35 && PlayerDefense < 50 )
		{playerActualArmor = playerActualArmor - 3;}
		if(PlayerDefense >= 50 && PlayerDefense < 99 )
		{playerActualArmor = playerActualArmor - 2;}
		if(PlayerDefense >= 99)
		{playerActualArmor = playerActualArmor - 1;}
		RefreshArmorPoints(playerActualArmor / playermaxArmor);
	}
	/// <summary>
	/// Flat 5-point loss for any zone contact, whatever the defense.
	/// </summary>
	void DownArmorPointsZone()
	{
		playerActualArmor = playerActualArmor - 5;
		RefreshArmorPoints(playerActualArmor / playermaxArmor);
	}
	/// <summary>
	/// Runs every step, so a pickup code set elsewhere is applied on the next FixedUpdate. The
	/// armor bar target is refreshed every step whether or not a code was present.
	/// </summary>
	void ResourcesArmorPoints()
	{
		if(boxArmor == 1)
		{playerActualArmor = playerActualArmor + 10;
		boxArmor = 0;}
        if(boxArmor == 2)
		{playerActualArmor = playerActualArmor + 20;
		boxArmor = 0;}
		if(boxArmor == 3)
		{playerActualArmor = playerActualArmor + 50;
		boxArmor = 0;}
	    RefreshArmorPoints(playerActualArmor / playermaxArmor);
	}//FIN RESOURCES ARMORPOINTS
	/// <summary>
	/// Can push armor above 100; PlayerArmorController clamps it on the next step.
	/// </summary>
	void RecoverArmorPoints()
	{
		playerActualArmor = playerActualArmor + 10;
		RefreshArmorPoints(playerActualArmor / playermaxArmor);
	}
	/// <summary>
	/// Armor above 75 up to 100 gives status 0, above 50 up to 75 gives 1, and above 0 up to 50
	/// gives 2; 60 gives 1. At 0 or below, or above 100, the previous status is kept.
	/// </summary>
	void CheckArmorPoints()
	{
		if (playerActualArmor <= 100 && playerActualArmor > 75)
		{PlayerArmorStatus = 0;}
		if (playerActualArmor <= 75 && playerActualArmor > 50)
		{PlayerArmorStatus = 1;}
		if (playerActualArmor <= 50 && playerActualArmor > 0)
		{PlayerArmorStatus = 2;}
		if (playerActualArmor >= 100 )
		{playerActualArmor = playerActualArmor + 0;}
	}//FIN CHECK ARMOR POINTS
	/// <summary>
	/// These three setters only store a target. The bar controllers move the fill toward it over
	/// the following steps.
	/// </summary>
	public void RefreshHP(float healthPercentage)
	{actualState = healthPercentage;}
	public void RefreshArmorPoints(float armorPercentage)
	{armorState = armorPercentage;}
	public void RefreshMunitionMount(float ammoPercentage)
	{ammoState = ammoPercentage;}
 	/// <summary>
 	/// Moves the fill at most speed × Time.deltaTime toward the target each step, then clamps HP to
 	/// 0..playermaxHP. The target was set before the clamp, so it can be above 1 or below 0 for a
 	/// moment.
 	/// </summary>
 	void PlayerHPController()
	{                                  
		if(PlayerHealth.fillAmount != actualState)
		{PlayerHealth.fillAmount = Mathf.MoveTowards(PlayerHealth.fillAmount,actualState,Time.deltaTime * speed);}
		if(playerHP >= playermaxHP)
		{playerHP = playermaxHP;}
		if(playerHP < 0)
		{playerHP = 0;}
	}//FIN HP
	/// <summary>
	/// Armor is clamped to a literal 0..100, which matches the default playermaxArmor.
	/// </summary>
	void PlayerArmorController()
	{
        if(PlayerArmor.fillAmount != armorState)
		{PlayerArmor.fillAmount = Mathf.MoveTowards(PlayerArmor.fillAmount,armorState,Time.deltaTime * speed);}
		if(playerActualArmor >= 100) 
		{playerActualArmor = 100;}
		if(playerActualArmor <= 0)
		{playerActualArmor = 0;}
	}//FIN ARMOR
	/// <summary>
	/// MunitionActive is clamped to 0..300 after the bar has moved toward its target.
	/// </summary>
	void PlayerAmmoBarController()
	{
		if(MunitionActiveBar.fillAmount != ammoState)
		{MunitionActiveBar.fillAmount = Mathf.MoveTowards(MunitionActiveBar.fillAmount,ammoState,Time.deltaTime * speed);}
		if(MunitionActive >= 300) 
		{MunitionActive = 300;}
		if(MunitionActive <= 0)
		{MunitionActive = 0;}
	}//FIN AMMOUSE BAR
	/// <summary>
	/// Scene points: 20 for an orb, 50 for a boss drop and 25 for a stage bonus. Score itself only
	/// grows through OrbeScoreVoid.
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
	/// A press latched in Update advances the type once per press, not every step the key is
	/// held. The type cycles 0 to 4 and then returns to 0.
	/// </summary>
	void SelectMunition()
	{
		if (selectMunitionPressed)
		{
			selectMunitionPressed = false;
			SetMunition++;
			audioSource.clip = soundSelectMunition;
			audioSource.Play();
		}
		if (SetMunition > 4)
		{SetMunition = 0;}
		// A panel is hidden once its type is unlocked (flag 1) and shown for any other value.
		if (BulletB == 1 )
		{MunitionBPanel.SetActive(false);}
		else{MunitionBPanel.SetActive(true);}

		if (BulletC == 1 )
		{MunitionCPanel.SetActive(false);}
		else{MunitionCPanel.SetActive(true);}

		if (BulletD == 1 )
		{MunitionDPanel.SetActive(false);}
		else{MunitionDPanel.SetActive(true);}

		if (BulletE == 1 )
		{MunitionEPanel.SetActive(false);}
		else{MunitionEPanel.SetActive(true);}
	}//FIN BULLET SELECT
   //INICIO DE COROUTINES Y ALGUNOS METODOS
	IEnumerator KnockBack()
	{
		// Timeline from a hit: at 0 s the knockback panel replaces the full-armor one; at 0.5 s
		// the full panel returns and PlayerKnockBack clears, after which PlayerStatusPanels picks
		// the right armor panel again; at 1.0 s OnKnockBack clears and hits register again.
		cgPlayerArmorFullPanel.SetActive(false);
		cgPlayerKnockBackPanel.SetActive(true);
		yield return new WaitForSeconds(0.5f );
		cgPlayerKnockBackPanel.SetActive(false);
		cgPlayerArmorFullPanel.SetActive(true);
		PlayerKnockBack = false;
		yield return new WaitForSeconds(0.5f );
		OnKnockBack = false;
	}//FIN KNOCKBACK
	/// <summary>
	/// Started by every fire attempt in Attack.
	/// </summary>
	IEnumerator AttackCooldown()
	{
		OnAttack = true;
		yield return new WaitForSeconds(0.5f);
		OnAttack = false;
	}
    /// <summary>
    /// The three Collect coroutines are identical: each holds Collect at 1 for 0.1 s.
    /// </summary>
    IEnumerator CollectOrbeCooldown()
	{
		Collect = 1;
		yield return new WaitForSeconds(0.1f);
		Collect = 0;
	}//FIN COLLECT ORBE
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
	/// Checks Recovering only when it starts. If that is 1 it waits 0.5 s and adds 5 HP once;
	/// otherwise it ends at once.
	/// </summary>
	IEnumerator OnRecoveryZone()
	{
		if(Recovering == 1)
		{
		yield return new WaitForSeconds(0.5f);
		playerHP = playerHP + 5;
		}
	}
	/// <summary>
	/// Waits 5.2 s in total and then allows retry.
	/// </summary>
	IEnumerator PlayerDefeat()
	{
		yield return new WaitForSeconds(0.1f );
		yield return new WaitForSeconds(5.1f );
		CanRetry = true;
	}
	/// <summary>
	/// Scheduled by CheckHP 3 s after defeat, at the same time as ShowText, which does the same two
	/// things.
	/// </summary>
	void RetryCooldown()
	{
		CanRetry = true;
		TextRetry.SetActive(true);
	}
	/// <summary>
	/// Sets PlayerScript.ToEvent as well as the local copy, because FixedUpdate copies
	/// PlayerScript's value over this one every step.
	/// </summary>
	void PlayerDefeatedVoid()
	{PlayerScript.ToEvent = 1;
	Defeated = true;
	Invoke("ShowText", 3);}
	void ShowText()
	{
	CanRetry = true;
	TextRetry.SetActive(true);
	}
	/// <summary>
	/// Leaving an Enemy trigger while not in knockback schedules the speed tiers to reset 2 s
	/// later.
	/// </summary>
	private void OnTriggerExit2D (Collider2D coll)
	{
		if (coll.CompareTag("Enemy") && !OnKnockBack )
		{
			StartCoroutine(RestartSpeeds());
		}
	}
	/// <summary>
	/// Dispatches on the tag of each trigger entered. The six damage tags share one shape: both
	/// knockback flags go up first, so a second overlapping hit in the same step is ignored; HP
	/// damage and CheckHP run before the armor loss, so DownHP's armor test sees the armor from
	/// before this hit.
	/// </summary>
	void OnTriggerEnter2D(Collider2D col)
	{	
		// Example: level 5, defense 5, 100 armor and 320 HP take an Enemy contact and end at 310
		// HP and 86 armor, status 0.
		if (col.CompareTag("Enemy"))
		{if(!OnKnockBack && ToEvent == 0){PlayerKnockBack = true; OnKnockBack = true; DownHP(); CheckHP(); DownArmorPoints(); CheckArmorPoints(); StartCoroutine(KnockBack());StartCoroutine(ChangeColorIdle());}}
		if(col.CompareTag("EnemyAttack"))
		{if(!OnKnockBack && ToEvent == 0){PlayerKnockBack = true; OnKnockBack = true; DownHPE();  CheckHP(); DownArmorPoints();   CheckArmorPoints(); StartCoroutine(KnockBack()); StartCoroutine(ChangeColorIdle());}}

		if (col.CompareTag("BossEnemy"))
		{if(!OnKnockBack && ToEvent == 0){PlayerKnockBack = true; OnKnockBack = true; DownHPBs(); CheckHP(); DownArmorPoints(); CheckArmorPoints(); StartCoroutine(KnockBack());StartCoroutine(ChangeColorIdle());}}
		if(col.CompareTag("BossEnemyAttack"))
		{if(!OnKnockBack && ToEvent == 0){PlayerKnockBack = true; OnKnockBack = true; DownHPP();  CheckHP(); DownArmorPoints();   CheckArmorPoints(); StartCoroutine(KnockBack()); StartCoroutine(ChangeColorIdle());}}

		if(col.CompareTag("EProjectil"))
		{if(!OnKnockBack && ToEvent == 0){PlayerKnockBack = true; OnKnockBack = true; DownHPEP();  CheckHP(); DownArmorPoints();   CheckArmorPoints(); StartCoroutine(KnockBack()); StartCoroutine(ChangeColorIdleE());}}
		if(col.CompareTag("BProjectil"))
		{if(!OnKnockBack && ToEvent == 0){PlayerKnockBack = true; OnKnockBack = true; DownHPBP();  CheckHP(); DownArmorPoints();   CheckArmorPoints(); StartCoroutine(KnockBack()); StartCoroutine(ChangeColorIdle());}}
		// Adds 220 HP and 100 armor, with the clamps applied next step, and blocks another
		// recovery for 5 s.
		if(col.CompareTag("RecoveryZone") && OnRecovery == 0)
		{PlayerOnRecoveryZone();StartCoroutine(OnRecoveryCooldown());OnRecovery = 1;}
		if(col.CompareTag("Orbe"))
		{if(!OnKnockBack && Collect == 0){Collect = 1; AddScore(); StartCoroutine(CollectOrbeCooldown());}}
        // OrbeBossDrop is not gated on Collect, so overlapping drops each add 50 points.
        if(col.CompareTag("OrbeBossDrop"))
		{if(!OnKnockBack)
		{Collect = 1; AddScoreDrop(); StartCoroutine(CollectOrbeCooldown());}}
		if(col.CompareTag("OrbeStageBonus"))
		{if(!OnKnockBack && Collect == 0){Collect = 1; AddScoreBonus(); StartCoroutine(CollectOrbeCooldown());}}
		// E06Zone has no OnZone gate, so armor drops by 5 on every entry. The other zone tags
		// apply once until RestartSpeeds clears OnZone, and meanwhile speedStandard uses
		// ZoneSpeed.
		if(col.CompareTag("E06Zone"))
		{DownArmorPointsZone(); CheckArmorPoints(); StartCoroutine(RestartSpeeds());
		}
		if(col.CompareTag("Zone06") && OnZone == 0)
		{DownArmorPointsZone() ; CheckArmorPoints(); StartCoroutine(RestartSpeeds()); OnZone = 1;}
		if(col.CompareTag("ZoneTPlant") && OnZone == 0)
		{DownArmorPointsZone()  ; CheckArmorPoints(); StartCoroutine(RestartSpeeds()); OnZone = 1;}
		if(col.CompareTag("ZoneBossExtra") && OnZone == 0)
		{DownArmorPointsZone()  ; CheckArmorPoints(); StartCoroutine(RestartSpeeds()); OnZone = 1;}
		if(col.CompareTag("Zone06Slime") && OnZone == 0)
		{DownArmorPointsZone()  ; CheckArmorPoints(); StartCoroutine(RestartSpeeds()); OnZone = 1;}
		// Saves score and experience to GameStatusScript when the level-clear trigger is reached
		// before ClearLevel is set.
		if(col.CompareTag("LevelClear") && ClearLevel == 0)
		{PassScore();}
	    if(col.CompareTag("Recovery"))
		{RecoverHP(); }
		if(col.CompareTag("ArmorRecovery"))
		{RecoverArmorPoints(); CheckArmorPoints(); }
		// Adds this scene's points and experience to GameStatusScript's running totals.
		// PassPointsCooldown makes this happen only once per scene.
		if(col.CompareTag("ChangeSceneCollider") && PassPointsCooldown == 0)
		{GameStatusScript.ClearLevelScore = GameStatusScript.ClearLevelScore + LevelPoints; GameStatusScript.ClearLevelExp = GameStatusScript.ClearLevelExp + LevelExp;
		SumaLevelPoints = 0;
		SumaLevelExp = 0;
		PassPointsCooldown = 1;}
		if(col.CompareTag("OrbeExp"))
		{if(!OnKnockBack && CollectExp == 0)
		{CollectExp = 1; AddExp(); StartCoroutine(CollectExpCooldown());}}
		if(col.CompareTag("OrbeRecovery"))
		{if(!OnKnockBack && CollectRecovery == 0)
		{CollectRecovery = 1; OrbeRecoveryVoid(); StartCoroutine(CollectRecoveryCooldown());}}
		if(col.CompareTag("OrbeScore"))
		{if(!OnKnockBack && CollectScore == 0)
		{CollectScore = 1; OrbeScoreVoid(); StartCoroutine(CollectScoreCooldown());}}
		if(col.CompareTag("Cartdridge"))
		{if(!OnKnockBack && CollectCartdridge == 0)
		{CollectCartdridge = 1; AddMunition(); StartCoroutine(CollectCartdridgeCooldown());}}
 		// Only sets the latch for 0.1 s; no experience is added in this branch.
 		if(col.CompareTag("ExpZone"))
		{if(!OnKnockBack && OnZoneExp == 0)
		{OnZoneExp = 1; StartCoroutine(OnZoneExpCooldown()); }}
        if(col.CompareTag("MunitionType"))
		{if(!OnKnockBack && CollectMunition == 0)
		{CollectMunition = 1; SetRandomMunition(); StartCoroutine(MunitionTypeCooldown());}}
	}//FIN COLLIDERS ENTER
	/// <summary>
	/// +50 base ammo per cartridge.
	/// </summary>
	void AddMunition()
	{
		Munition = (Munition + 50);
	}
	IEnumerator CollectCartdridgeCooldown()
	{
		CollectCartdridge = 1;
		yield return new WaitForSeconds(0.1f);
		CollectCartdridge = 0;
	}//FIN COLLECT CARTDRIDGE
	/// <summary>
	/// +20 experience per exp orb. The level is not recomputed here.
	/// </summary>
	void AddExp()
	{
		PlayerExp = PlayerExp + 20;
	}
	IEnumerator CollectExpCooldown()
	{
		CollectExp = 1;
		yield return new WaitForSeconds(0.1f);
		CollectExp = 0;
	}//FIN COLLECT EXP
	/// <summary>
	/// +15 HP; PlayerHPController caps it at playermaxHP on the next step.
	/// </summary>
	void OrbeRecoveryVoid()
	{
		playerHP = playerHP + 15;
	}
	IEnumerator CollectRecoveryCooldown()
	{
		CollectRecovery = 1;
		yield return new WaitForSeconds(0.1f);
		CollectRecovery = 0;
	}
	/// <summary>
	/// +25 to the shared Score.
	/// </summary>
	void OrbeScoreVoid()
	{
		Score = Score + 25;
	}
	IEnumerator CollectScoreCooldown()
	{
		CollectScore = 1;
		yield return new WaitForSeconds(0.1f);
		CollectScore = 0;
	}
	IEnumerator OnZoneExpCooldown()
	{
		OnZoneExp = 1;
		yield return new WaitForSeconds(0.1f);
		OnZoneExp = 0;
	}
	IEnumerator ArmorPickUpCooldown()
	{
		ArmorPickUp = 1;
		yield return new WaitForSeconds(0.1f);
		ArmorPickUp = 0;
	}
	IEnumerator MunitionTypeCooldown()
	{
		CollectMunition = 1;
		yield return new WaitForSeconds(0.1f);
		CollectMunition = 0;
	}//FIN COLLECT MUNITION
	void PlayerLevelLimitDebug()
	{}
	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to Length
	/// − 1. With 5 entries each bundle has a one-in-five chance, and index 0 gives the largest
	/// bundle. Indexes of 5 or more match no branch and add nothing.
	/// </summary>
	void SetRandomMunition()
	{
		int randomBullet = Random.Range(0, SetRandomBullet.Length);
		if(randomBullet == 1)
		{Munition = Munition + 25;
		MunitionB = MunitionB + 15;
		MunitionC = MunitionC + 10;
		MunitionD = MunitionD + 5;
		MunitionE = MunitionE + 5;}
		if(randomBullet == 2)
		{Munition = Munition + 30;
		MunitionB = MunitionB + 10;
		MunitionC = MunitionC + 10;
		MunitionD = MunitionD + 6;
		MunitionE = MunitionE + 5;}
		if(randomBullet == 3)
		{Munition = Munition + 15;
		MunitionB = MunitionB + 15;
		MunitionC = MunitionC + 10;
		MunitionD = MunitionD + 12;
		MunitionE = MunitionE + 5;}
		if(randomBullet == 4)
		{Munition = Munition + 10;
		MunitionB = MunitionB + 5;
		MunitionC = MunitionC + 10;
		MunitionD = MunitionD + 6;
		MunitionE = MunitionE + 5;}
		if(randomBullet == 0)
		{Munition = Munition + 50; 
		MunitionB = MunitionB + 20;
		MunitionC = MunitionC + 10;
		MunitionD = MunitionD + 10;
		MunitionE = MunitionE + 10;}
	}//FIN RANDOM BULLET S
	/// <summary>
	/// Fixed bundle with no random draw: 65 base, 15 B, 10 C, 5 D and 5 E.
	/// </summary>
	void SetRandomMunition0()
	{Munition = Munition + 65; 
		MunitionB = MunitionB + 15;
		MunitionC = MunitionC + 10;
		MunitionD = MunitionD + 5;
		MunitionE = MunitionE + 5;
	}
	void OnTriggerStay2D(Collider2D coll)
	{
	}
    /// <summary>
    /// Copies the shared Score and PlayerExp into GameStatusScript.
    /// </summary>
    void PassScore()
    {GameStatusScript.playerScore = Score; GameStatusScript.playerExperience = PlayerExp;}
	/// <summary>
	/// After 2 s, restores the tier speeds, sets playerSpeed to 5 in place of the Inspector default
	/// of 3, and clears OnZone. Overlapping calls each finish on their own timer, so the earliest
	/// one clears OnZone.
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
	}//FIN ONZONE COOLDOWN
	/// <summary>
	/// Can push HP and armor past their maximums; the controllers clamp them on the next step. From
	/// 150/320 HP the result is 370, then 320.
	/// </summary>
	void PlayerOnRecoveryZone()
	{
	playerHP = playerHP + 220;
		RefreshHP(playerHP / playermaxHP);
	playerActualArmor = playerActualArmor + 100;
		RefreshArmorPoints(playerActualArmor / playermaxArmor);
	}
	/// <summary>
	/// Clears the RecoveryZone block 5 s after entry.
	/// </summary>
	IEnumerator OnRecoveryCooldown()
	{yield return new WaitForSeconds(5f);
	OnRecovery = 0;}//FIN ONRECOVERY
	/// <summary>
	/// Spawn code from GameStatusScript: 0 is the stage start, 1 SpawnStages, 2 keeps the placed
	/// position, 3 the extra spawn, 4 the boss spawn and 5 the bonus spawn. Nonzero codes reset the
	/// local copy to 0, so the later tests in this call do not match.
	/// </summary>
	void PlayerSpawnPosition()
	{
	PlayerMoveStages = GameStatusScript.MoveStages;
	if(PlayerMoveStages == 0)
	{transform.position = StartStages.position;}
	if(PlayerMoveStages == 1)
	{transform.position = SpawnStages.position;
	PlayerMoveStages = 0;}
	if(PlayerMoveStages == 2)
	{PlayerMoveStages = 0;}
	if(PlayerMoveStages == 3)
	{transform.position = SpawnStagesExtra.position;
	PlayerMoveStages = 0;}
	if(PlayerMoveStages == 4)
	{transform.position = SpawnStagesBossFight.position;
	PlayerMoveStages = 0;}
	if(PlayerMoveStages == 5)
	{transform.position = SpawnStagesBonus.position;
	PlayerMoveStages = 0;}
	}//FIN SET SPAWN
	public void LevelUPSound()
	{
	audioSource.clip = soundReachLevel;
	audioSource.Play();
	}//FIN LEVEL UP SOUND
	/// <summary>
	/// Milestones are every fifth level from 5 to 95, plus 99. Reaching one plays the sound once
	/// and sets the latch. The latch clears only at a non-milestone level, so a jump straight from
	/// 5 to 10 plays no second sound.
	/// </summary>
	public void LevelUPSoundController()
	{
		if(PlayerLevel != 5 && PlayerLevel != 10 && PlayerLevel != 15 && PlayerLevel != 20 && PlayerLevel != 25 && PlayerLevel != 30 && PlayerLevel != 35 && PlayerLevel != 40 && PlayerLevel != 45 && PlayerLevel != 50 && PlayerLevel != 55 && PlayerLevel != 60 && PlayerLevel != 65 && PlayerLevel != 70 && PlayerLevel != 75 && PlayerLevel != 80 && PlayerLevel != 85 && PlayerLevel != 90  && PlayerLevel != 95 && PlayerLevel != 99)
		{
		levelUP = 0;	
		levelUpCero = 0;
		}
		else
		{
		levelUpCero = 1;
		}
	if(PlayerLevel == 5 && levelUP == 0)
	{LevelUPSound();
	levelUP = 1;}
	if(PlayerLevel == 10 && levelUP == 0)
	{LevelUPSound();
	levelUP = 2;}
	if(PlayerLevel == 15 && levelUP == 0)
	{LevelUPSound();
	levelUP = 3;}
	if(PlayerLevel == 20 && levelUP == 0)
	{LevelUPSound();
	levelUP = 4;}
	if(PlayerLevel == 25 && levelUP == 0)
	{LevelUPSound();
	levelUP = 5;}
	if(PlayerLevel == 30 && levelUP == 0)
	{LevelUPSound();
	levelUP = 6;}
	if(PlayerLevel == 35 && levelUP == 0)
	{LevelUPSound();
	levelUP = 7;}
	if(PlayerLevel == 40 && levelUP == 0)
	{LevelUPSound();
	levelUP = 8;}
	if(PlayerLevel == 45 && levelUP == 0)
	{LevelUPSound();
	levelUP = 9;}
	if(PlayerLevel == 50 && levelUP == 0)
	{LevelUPSound();
	levelUP = 10;}
	if(PlayerLevel == 55 && levelUP == 0)
	{LevelUPSound();
	levelUP = 11;}
	if(PlayerLevel == 60 && levelUP == 0)
	{LevelUPSound();
	levelUP = 12;}
	if(PlayerLevel == 65 && levelUP == 0)
	{LevelUPSound();
	levelUP = 13;}
	if(PlayerLevel == 70 && levelUP == 0)
	{LevelUPSound();
	levelUP = 14;}
	if(PlayerLevel == 75 && levelUP == 0)
	{LevelUPSound();
	levelUP = 15;}
	if(PlayerLevel == 80 && levelUP == 0)
	{LevelUPSound();
	levelUP = 16;}
	if(PlayerLevel == 85 && levelUP == 0)
	{LevelUPSound();
	levelUP = 17;}
	if(PlayerLevel == 90 && levelUP == 0)
	{LevelUPSound();
	levelUP = 18;}
	if(PlayerLevel == 95 && levelUP == 0)
	{LevelUPSound();
	levelUP = 19;}
	if(PlayerLevel == 99 && levelUP == 0)
	{LevelUPSound();
	levelUP = 20;}
	}//FIN DEL METODO LEVEL UP SOUND CONTROLLER
	/// <summary>
	/// Draws a yellow wire sphere at the player's position with radius rangeAttack.
	/// </summary>
	private void DrawOnGizmos()
	{
	Gizmos.color = Color.yellow;
	Gizmos.DrawWireSphere(transform.position,rangeAttack);
	}
	/// <summary>
	/// Makes the sprite partly transparent for 1 s after a hit, then opaque. Both color changes set
	/// white, which replaces any other tint.
	/// </summary>
	IEnumerator ChangeColorIdle()
	{
		Color alpha = new Color(1f, 1f, 1f, 0.29411766f);
		spriteRenderer.color = alpha;
		yield return new WaitForSeconds(1f);
		Color full = new Color(1f, 1f, 1f, 1f);
		spriteRenderer.color = full;
	}//FIN CHANGE COOLDOWN
	/// <summary>
	/// Same as ChangeColorIdle with a 0.7 s hold; used for EProjectil hits.
	/// </summary>
	IEnumerator ChangeColorIdleE()
	{
		Color alpha = new Color(1f, 1f, 1f, 0.29411766f);
		spriteRenderer.color = alpha;
		yield return new WaitForSeconds(0.7f);
		Color full = new Color(1f, 1f, 1f, 1f);
		spriteRenderer.color = full;
	}//FIN CHANGE COOLDOWN
	/// <summary>
	/// Called every FixedUpdate so GameStatusScript always holds the current score, experience and
	/// level.
	/// </summary>
	void GameStatusScriptPassFloats()
	{
	GameStatusScript.playerScore = Score;
	GameStatusScript.playerExperience = PlayerExp;
	GameStatusScript.playerLevel = PlayerLevel;
	}
	/// <summary>
	/// The reverse of GameStatusScriptPassFloats: loads score, experience and level from
	/// GameStatusScript, and copies the munition type into Bulletfloat.
	/// </summary>
	void LoadedData()
	{
	Score = GameStatusScript.playerScore;
	PlayerExp = GameStatusScript.playerExperience;
	PlayerLevel = GameStatusScript.playerLevel;
	Bulletfloat = GameStatusScript.playerMunitionType;
	}
	
}//FIN DE LA CLASE
