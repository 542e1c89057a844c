/*
 * Controls one ranged enemy that chases the Player-tagged object, faces it and fires
 * two-projectile volleys from a cooldown, all from FixedUpdate. Tagged trigger hits subtract fixed
 * damage, then CheckHP either plays a hurt sound or schedules EnemyDefeat, while coroutines time
 * the knockback and the sprite flash. The HP bar follows actualState, a target fraction set by
 * RefreshHP and eased toward each step. Start must run before the first step, because it derives
 * MaxHP from the player's level and locates the player. Unlike a counted spawn, this enemy never
 * touches StageTimeScript's on-field count.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E06V3CScript : MonoBehaviour
{
  [SerializeField] public float enemySpeed = 3f;
  [SerializeField] public float rangeVision = 6f;
  [SerializeField] public float rangeClose = 1f;
  [SerializeField] public float rangeShoot = 1.5f;
  [SerializeField] public float rangeAttack = 2.5f;
  [SerializeField] public float rangePersecution = 5f;

  Transform player;
  private float inicialSpeed = 2f;
  public SpriteRenderer spriteRenderer;
  public Animator animator;
  public Rigidbody2D rb2D;
  public Collider2D colaider;
  public float actualHP;
  public float MaxHP;
  /// <summary>
  /// Orb timer phase stepped by RandomizeDrop; an orb spawns on defeat only when it reads 2.
  /// </summary>
  int i;
  /// <summary>
  /// Easing rate for the bar; a 0.02 s physics step times 100 gives a step of 2, so any change
  /// completes in one step.
  /// </summary>
  private float speed = 100f;
  /// <summary>
  /// EnemyDefeat compares this to exactly 1 before spawning the recovery drop; nothing in this
  /// class sets it.
  /// </summary>
  public float DropRecovery;
  public float[] RandomDrop;
  /// <summary>
  /// Distance to the player, refreshed first thing each physics step.
  /// </summary>
  public float playerPos;
  /// <summary>
  /// Static flags are shared by every instance of this class, so one enemy's facing or defeat
  /// state affects all of them. Hit and attack flags are per enemy.
  /// </summary>
  public static bool faceLeft;
  public bool OnRange;
  public bool Attack;
  public static bool enemyDefeated;
  public bool EnemyOnKnockBack;
  public bool EnemyKnockBack;
  public bool CanMove;
  public Transform EnDefPartic;
  public Transform PointImpact;
  public Transform SpawnOrbe;
  public Transform ProjectilSpawn;
  public Transform SpawnDropRecovery;
  public GameObject EnemyDefeatParticlesPrefab;
  public GameObject HitParticlesPrefab;
  public GameObject OrbePrefab;
  public GameObject ProjectilPrefab;
  public GameObject DropRecoveryPrefab;
  public AudioSource audioSource;
  public AudioClip soundDamage;
  private Transform colPos;
  public float PLD;
  public float PLDamage;
  public Image EnemyHPBarr;
  public Text EnemyMaxHPtext;
  /// <summary>
  /// Bar target fraction; overkill makes it negative, e.g. 32 HP hit by 46 gives -14 / 32.
  /// </summary>
  float actualState;
  public Transform CanvasPos;
  public GameObject CanvasE;
  void Start()
  {
    PLD = PlayerScript.PlayerLevel;
    // Sets MaxHP, which the following lines divide by.
    EnemyMaxHP();
    // Changes collision for those two layers across the whole 2D physics scene, once per enemy
    // started.
    Physics2D.IgnoreLayerCollision(9, 10);
    actualHP = MaxHP;
    RefreshHP(actualHP / MaxHP);
    rb2D = GetComponent<Rigidbody2D>();
    transform.position = new Vector2(transform.position.x, transform.position.y);
    // Static flag, reset for every instance whenever any of them starts.
    enemyDefeated = false;
    EnemyOnKnockBack = false;
    EnemyKnockBack = false;
    CanMove = true;
    Attack = false;
    // Fails with an exception when no object is tagged Player.
    player = GameObject.FindGameObjectWithTag("Player").transform;
    actualState = EnemyHPBarr.fillAmount;
    EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
    EnemyHPBarr.fillAmount = 1f;
    // Shows the full-health fraction straight away instead of easing toward it.
    EnemyHPBarr.fillAmount = actualHP / MaxHP;
    RefreshHP(actualHP / MaxHP);
  }
  void FixedUpdate()
  {
    animator.SetBool("Move", true);
    EnemyMaxHPtext.text = MaxHP.ToString();
    // Clamps actualHP and eases the bar before movement is evaluated.
    EnemyHPController();
    // Keeps the HP canvas one unit above CanvasPos.
    CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
    playerPos = Vector2.Distance(player.position, rb2D.position);
    // Speed drops to 0 during knockback and returns to 3 otherwise, replacing any Inspector value.
    if (EnemyOnKnockBack)
    {
      enemySpeed = 0f;
    }
    else if (EnemyOnKnockBack == false)
    {
      enemySpeed = 3f;
    }
    //*****ENEMI PERSEGUI JUGADOR SI ENTRA EN EL RANGO DE VISIO**** 
    if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
    {
      Vector2 targetPos = new Vector2(player.position.x, player.position.y);
      Vector2 newPos = Vector2.MoveTowards(rb2D.position, targetPos, enemySpeed * Time.deltaTime);
      rb2D.MovePosition(newPos);
    }
    if (playerPos <= rangeClose)
    {
      enemySpeed = 0f;
    }
    else
    {
      enemySpeed = 3f;
    }
    // ataca si el player entra en area
    if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
    {
      OnRange = true;
    }
    else if (playerPos > rangeAttack)
    {
      OnRange = false;
    }
    else if (playerPos < rangeClose)
    {
      OnRange = false;
    }

    // Facing flips both the body and the HP canvas; equal x keeps the previous facing, and the
    // static faceLeft reflects whichever enemy updated last.
    if (player.position.x < transform.position.x)
    {
      transform.localScale = new Vector3(1f, 1f, 1f);
      faceLeft = true;
      CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
    }
    else if (player.position.x > transform.position.x)
    {
      transform.localScale = new Vector3(-1f, 1f, 1f);
      faceLeft = false;
      CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
    }
    Attacking();
    // Starts a coroutine each step; only runs that see i at 0 advance it.
    StartCoroutine(RandomizeDrop());
    Random.Range(0, RandomDrop.Length);
  }
  /// <summary>
  /// Volley: one projectile now, one after 0.5 s via Invoke by string name; Attack then stays true
  /// for 3 s, which holds off both a new volley and the chase.
  /// </summary>
  void Attacking()
  {
    if (OnRange && !Attack && PlayerScript.ToEvent == 0)
    {
      Attack = true;
      CanMove = false;
      Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
      Invoke("SpawnProjectil", .5f);
      StartCoroutine(CanAttack());
    }
  }
  void SpawnProjectil()
  {
    Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
  }
  /// <summary>
  /// Restores CanMove after 0.5 s and Attack after 3 s total.
  /// </summary>
  IEnumerator CanAttack()
  {
    yield return new WaitForSeconds(.5f);
    CanMove = true;
    yield return new WaitForSeconds(2.5f);
    Attack = false;
  }
  /// <summary>
  /// Phase timeline: 1 s at 0, 1 s at 1, 2 s at 2, then back to 0; a kill during the 2 s window
  /// drops an orb.
  /// </summary>
  IEnumerator RandomizeDrop()
  {
    if (i == 0)
    {
      yield return new WaitForSeconds(1.0f);
      i = 1;
      if (i == 1)
      {
        yield return new WaitForSeconds(1.0f);
        i = 2;
        if (i == 2)
        {
          yield return new WaitForSeconds(2.0f);
          i = 0;
        }
      }
    }
  }
  /// <summary>
  /// Gatling bullets are gated by the 0.3 s EnemyKnockBack window and spawn particles at the
  /// bullet; other tags use the 0.1 s EnemyOnKnockBack window and PointImpact. Each branch damages,
  /// checks HP, then starts the knockback and flash.
  /// </summary>
  void OnTriggerEnter2D(Collider2D col)
  {
    if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
    {
      colPos = col.transform;
      Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
      DownHP();
      CheckHP();
      StartCoroutine(OutOfKnockBack());
      StartCoroutine(ChangeColorEnemy());
    }

    if (col.tag == "Bullet" && EnemyOnKnockBack == false)
    {
      Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
      DownHP();
      CheckHP();
      StartCoroutine(OutOfKnockBack());
      StartCoroutine(ChangeColorEnemy());
    }
    if (col.tag == "BulletB" && EnemyOnKnockBack == false)
    {
      Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
      DownHPb();
      CheckHP();
      StartCoroutine(OutOfKnockBack());
      StartCoroutine(ChangeColorEnemy());
    }
    if (col.tag == "BulletC" && EnemyOnKnockBack == false)
    {
      Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
      DownHPc();
      CheckHP();
      StartCoroutine(OutOfKnockBack());
      StartCoroutine(ChangeColorEnemy());
    }
    if (col.tag == "BulletD" && EnemyOnKnockBack == false)
    {
      Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
      DownHPd();
      CheckHP();
      StartCoroutine(OutOfKnockBack());
      StartCoroutine(ChangeColorEnemy());
    }
    if (col.tag == "BulletE" && EnemyOnKnockBack == false)
    {
      Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
      DownHPe();
      CheckHP();
      StartCoroutine(OutOfKnockBack());
      StartCoroutine(ChangeColorEnemy());
    }
    if (col.tag == "Grenade" && EnemyOnKnockBack == false)
    {
      Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
      DownHPG();
      CheckHP();
      StartCoroutine(OutOfKnockBack());
      StartCoroutine(ChangeColorEnemy());
    }
    if (col.tag == "Splash" && EnemyOnKnockBack == false)
    {
      Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
      DownHPS();
      CheckHP();
      StartCoroutine(OutOfKnockBack());
      StartCoroutine(ChangeColorEnemy());
    }
  }
  /// <summary>
  /// Fixed damage per projectile type (19 here; 20, 18, 26, 35, 40, 46 below); none clamps, so the
  /// fraction sent to RefreshHP can be negative.
  /// </summary>
  public void DownHP()
  {
    actualHP -= 19f;
    RefreshHP(actualHP / MaxHP);
  }
  public void DownHPG()
  {
    actualHP -= 20f;
    RefreshHP(actualHP / MaxHP);
  }
  public void DownHPS()
  {
    actualHP -= 18f;
    RefreshHP(actualHP / MaxHP);
  }
  public void DownHPb()
  {
    actualHP -= 26f;
    RefreshHP(actualHP / MaxHP);
  }
  public void DownHPc()
  {
    actualHP -= 35f;
    RefreshHP(actualHP / MaxHP);
  }
  public void DownHPd()
  {
    actualHP -= 40f;
    RefreshHP(actualHP / MaxHP);
  }
  public void DownHPe()
  {
    actualHP -= 46f;
    RefreshHP(actualHP / MaxHP);
  }
  /// <summary>
  /// Non-overlapping bands of the level read at spawn: below 5 is 26, up to 58 from 25; e.g. level
  /// 20 gives 48, and two BulletB hits (52) defeat it.
  /// </summary>
  void EnemyMaxHP()
  {
    if (PlayerScript.PlayerLevel < 5)
    {
      MaxHP = 26f;
    }
    if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
    {
      MaxHP = 32f;
    }
    if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
    {
      MaxHP = 37f;
    }
    if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
    {
      MaxHP = 42f;
    }
    if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
    {
      MaxHP = 48f;
    }
    if (PlayerScript.PlayerLevel >= 25)
    {
      MaxHP = 58f;
    }
  }
  /// <summary>
  /// A non-positive HP defers EnemyDefeat by 0.1 s through a named Invoke; a surviving hit plays
  /// the damage clip.
  /// </summary>
  public void CheckHP()
  {
    enemyDefeated = false;
    if (actualHP <= 0)
    {
      Invoke("EnemyDefeat", .1f);

    }
    else
    {
      audioSource.clip = soundDamage;
      audioSource.Play();
    }
  }
  /// <summary>
  /// Records the target fraction; EnemyHPController moves the bar.
  /// </summary>
  public void RefreshHP(float healthPercentage)
  {
    actualState = healthPercentage;
  }
  void EnemyHPController()
  {
    if (EnemyHPBarr.fillAmount != actualState)
    {
      EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
    }
    // Keeps actualHP within 0..MaxHP after damage has been applied.
    if (actualHP >= MaxHP)
    {
      actualHP = MaxHP;
    }
    if (actualHP < 0)
    {
      actualHP = 0;
    }

  }
  /// <summary>
  /// The object is removed only at the end of the frame, so the particles, drops and rewards of 18
  /// experience and 35 score below are still granted.
  /// </summary>
  public void EnemyDefeat()
  {
    Destroy(gameObject);
    Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
    if (i == 2)
    {
      Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
    }
    if (DropRecovery == 1)
    {
      Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
    }
    PlayerScript.PlayerExp += 18f;
    PlayerScript.Score += 35f;
  }
  IEnumerator OutOfKnockBack()
  {
    EnemyOnKnockBack = true;
    EnemyKnockBack = true;
    yield return new WaitForSeconds(0.1f);
    EnemyOnKnockBack = false;
    yield return new WaitForSeconds(0.2f);
    EnemyKnockBack = false;
  }
  /// <summary>
  /// Flashes yellow, then semi-transparent white, then normal, over 0.2 s.
  /// </summary>
  IEnumerator ChangeColorEnemy()
  {
    Color yellowc = new Color(1f, 1f, 0.6666667f, 1f);
    spriteRenderer.color = yellowc;
    yield return new WaitForSeconds(0.1f);
    Color colorM = new Color(1f, 1f, 1f, 0.7058824f);
    spriteRenderer.color = colorM;
    yield return new WaitForSeconds(0.1f);
    Color colorN = new Color(1f, 1f, 1f, 1f);
    spriteRenderer.color = colorN;
  }
  /// <summary>
  /// Draws editor rings for vision, close, attack and chase ranges around the enemy.
  /// </summary>
  private void OnDrawGizmos()
  {
    Gizmos.color = Color.green;
    Gizmos.DrawWireSphere(transform.position, rangeVision);
    Gizmos.DrawWireSphere(transform.position, rangeClose);
    Gizmos.DrawWireSphere(transform.position, rangeAttack);
    Gizmos.DrawWireSphere(transform.position, rangePersecution);
  }
}
