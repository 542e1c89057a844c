/*
 * Drives one ranged enemy in a 2D stage. Each physics step it measures its distance to the object
 * tagged Player, walks toward it inside the chase radius, turns to face it, and fires two
 * projectiles when close enough. Trigger hits from tagged projectiles subtract fixed damage, start
 * a short knockback and colour flash, and pass to CheckHP, which schedules EnemyDefeat at zero
 * health. Health changes go through RefreshHP into actualState, and EnemyHPController eases the
 * bar's fill toward it every step. Start must run first: it sets MaxHP from the player's level,
 * finds the player and adds the enemy to a shared on-field count that EnemyDefeat later subtracts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E06V3BScript : MonoBehaviour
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
  /// Drop timer phase, cycled 0, 1, 2 and back to 0 by RandomizeDrop; EnemyDefeat spawns an orb
  /// only if it is 2 at that moment.
  /// </summary>
  int i;
  /// <summary>
  /// Fill-bar easing rate per second; with a 0.02 s physics step the step size is 2, more than the
  /// whole 0 to 1 range, so the bar reaches its target in a single step.
  /// </summary>
  private float speed = 100f;
  /// <summary>
  /// Only the exact value 1 makes EnemyDefeat spawn the recovery drop; this class never assigns it.
  /// </summary>
  public float DropRecovery;
  public float[] RandomDrop;
  /// <summary>
  /// Holds a distance to the player, not a position, recomputed at the start of each physics step.
  /// </summary>
  public float playerPos;
  /// <summary>
  /// faceLeft and enemyDefeated are static, so every instance of this class shares them; the other
  /// flags are per instance, so a hit or attack on one enemy changes only its own state.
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
  /// Target fill fraction actualHP / MaxHP, written by RefreshHP and approached by
  /// EnemyHPController; it can go below 0 after overkill, e.g. -9 / 26.
  /// </summary>
  float actualState;
  public Transform CanvasPos;
  public GameObject CanvasE;
  void Start()
  {
    // Added here and subtracted only in EnemyDefeat.
    StageTimeScript.NoEnemiesOnField += 1;
    PLD = PlayerScript.PlayerLevel;
    // MaxHP must be set before the lines below divide by it.
    EnemyMaxHP();
    // Applies to the whole 2D physics scene, not just this object, and is repeated by every enemy
    // that starts.
    Physics2D.IgnoreLayerCollision(9, 10);
    actualHP = MaxHP;
    RefreshHP(actualHP / MaxHP);
    rb2D = GetComponent<Rigidbody2D>();
    transform.position = new Vector2(transform.position.x, transform.position.y);
    // Static, so each newly started enemy resets it for all instances.
    enemyDefeated = false;
    EnemyOnKnockBack = false;
    EnemyKnockBack = false;
    CanMove = true;
    Attack = false;
    // Throws if no object carries the Player tag, because .transform is read from the null result.
    player = GameObject.FindGameObjectWithTag("Player").transform;
    actualState = EnemyHPBarr.fillAmount;
    EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
    EnemyHPBarr.fillAmount = 1f;
    // Starts the bar at the full-health fraction, 1 for a fresh enemy, so it does not animate in.
    EnemyHPBarr.fillAmount = actualHP / MaxHP;
    RefreshHP(actualHP / MaxHP);
  }
  void FixedUpdate()
  {
    animator.SetBool("Move", true);
    EnemyMaxHPtext.text = MaxHP.ToString();
    // Eases the bar and clamps actualHP into 0..MaxHP before any distance check.
    EnemyHPController();
    CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
    playerPos = Vector2.Distance(player.position, rb2D.position);
    // Knockback freezes speed at 0; otherwise it is reset to 3 each step, so an Inspector value
    // for enemySpeed is replaced on the first step.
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

    // Flips the body's x scale toward the player and mirrors the HP canvas to match; at equal x
    // neither branch runs and the last facing stays. faceLeft is static, so the last enemy to
    // update sets it for all.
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
    // Runs after OnRange was updated in this same step.
    Attacking();
    // A new coroutine starts every physics step; only those that find i at 0 wait and advance it,
    // the rest end at once.
    StartCoroutine(RandomizeDrop());
    Random.Range(0, RandomDrop.Length);
  }
  /// <summary>
  /// Fires one projectile at once and a second 0.5 s later; Invoke finds SpawnProjectil by its
  /// string name, so the two names must match. Attack stays true for 3 s through CanAttack, which
  /// blocks re-entry here and stops the chase, so two-shot volleys come at most every 3 s.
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
  IEnumerator CanAttack()
  {
    yield return new WaitForSeconds(.5f);
    CanMove = true;
    yield return new WaitForSeconds(2.5f);
    Attack = false;
  }
  /// <summary>
  /// i stays 0 for 1 s, then 1 for 1 s, then 2 for 2 s; e.g. a kill 2.5 s after a cycle starts
  /// finds i at 2 and drops an orb.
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
  /// The gatling branch is guarded by the 0.3 s EnemyKnockBack window and places particles at the
  /// bullet; the others use the 0.1 s EnemyOnKnockBack window and PointImpact. Damage: Bullet and
  /// gatling 19, BulletB 26, BulletC 35, BulletD 40, BulletE 46, Grenade 20, Splash 18.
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
  /// Subtracts with no floor; RefreshHP gets the unclamped fraction, and actualHP is clamped to 0
  /// only on the next step.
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
  /// Bands by the player's level at spawn: below 5 gives 26, [5,10) 32, [10,15) 37, [15,20) 42,
  /// [20,25) 48, 25 and up 58. E.g. level 12 gives 37, and one BulletC hit (35) leaves 2.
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
  /// At 0 or below, defeat is deferred 0.1 s by name through Invoke; otherwise the damage clip
  /// plays. The shared enemyDefeated flag is reset on every hit.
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
  /// Stores the target only; the bar moves later, in EnemyHPController.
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
  /// Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
  /// Rewards are 18 experience and 35 score, and the on-field count added in Start is subtracted.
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
    StageTimeScript.NoEnemiesOnField -= 1;
  }
  /// <summary>
  /// EnemyOnKnockBack lasts 0.1 s and EnemyKnockBack 0.3 s; overlapping hits on this enemy
  /// may clear them early.
  /// </summary>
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
  /// Yellow tint for 0.1 s, then untinted at about 70% opacity for 0.1 s, then opaque white.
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
  /// Editor-only rings centred on the enemy for four ranges; rangeShoot has no ring.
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
