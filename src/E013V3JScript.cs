/*
 * Builds an enemy whose health is set from the player's level in Start. On each physics step it
 * moves toward the player, turns to face it and, once in range, fires a two-projectile volley. A
 * trigger hit subtracts damage chosen by the collider's tag, then starts a short knockback and a
 * sprite flash. When health reaches zero, EnemyDefeat is queued to run 0.1 s later. Damage methods
 * only store a target fill ratio through RefreshHP, and EnemyHPController moves the bar toward it
 * during FixedUpdate. The Attack flag, set in Attacking and cleared by CanAttack, blocks chasing
 * and new volleys, while the knockback flags cleared by OutOfKnockBack block movement and further
 * hits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chases the player, fires two shots when close and loses health by the tag of whatever trigger
/// hits it. Only faceLeft and enemyDefeated are static and shared by every instance of this class;
/// the other flags belong to each enemy.
/// </summary>
public class E013V3JScript : MonoBehaviour {
  Transform player;   public SpriteRenderer spriteRenderer;   public Animator animator;
  public Rigidbody2D rb2D;   public Collider2D colaider;
  public float enemySpeed = 4.5f;   

  /// <summary>
  /// actualHP starts at MaxHP and is clamped to 0..MaxHP only in EnemyHPController, so right after
  /// a hit it can briefly be negative.
  /// </summary>
  public float actualHP;   public float MaxHP;
  /// <summary>
  /// RandomizeDrop moves i through 0, 1, 2 and back to 0; EnemyDefeat spawns the orb only if i
  /// equals 2 at that moment.
  /// </summary>
  private int i;
  /// <summary>
  /// EnemyDefeat spawns the recovery drop only when this equals exactly 1; no method here assigns
  /// it, so its value comes from the Inspector.
  /// </summary>
  public float DropRecovery;
  public float[] RandomDrop;
  public float rangeVision = 6f;   public float rangeClose = 1f;   public float rangeShoot = 1.5f;   public float rangeAttack = 2.5f;   public float rangePersecution = 5f;   public float playerPos;    
  public static bool faceLeft;   public bool OnRange;   public bool Attack;   public static bool enemyDefeated;
  /// <summary>
  /// EnemyOnKnockBack stays true for 0.1 s after a hit and EnemyKnockBack for 0.3 s, both set and
  /// cleared by OutOfKnockBack.
  /// </summary>
  public bool EnemyOnKnockBack;   public bool EnemyKnockBack;   public bool CanMove;

  public Transform EnDefPartic;   public Transform PointImpact;   public Transform SpawnOrbe;   public Transform ProjectilSpawn;   public Transform SpawnDropRecovery;
  public GameObject EnemyDefeatParticlesPrefab;   public GameObject HitParticlesPrefab;   public GameObject OrbePrefab;   public GameObject ProjectilPrefab;   public GameObject DropRecoveryPrefab;
  public AudioSource audioSource;   public AudioClip soundDamage;   Transform colPos;
  /// <summary>
  /// PLDamage is the base damage per hit, derived from the player level in EnemyMaxHP and used by
  /// the bullet damage methods.
  /// </summary>
  public float PLD;   public float PLDamage;
  public Image EnemyHPBarr;   public Text EnemyMaxHPtext;
  /// <summary>
  /// speed is the health bar's fill rate per second; actualState is the target fill ratio written
  /// by RefreshHP.
  /// </summary>
  float inicialSpeed = 2f;   float speed = 100f;   float actualState;
  public Transform CanvasPos;   public GameObject CanvasE;

  // Start is called before the first frame update
  void Start() {
    // This changes the global Physics2D layer matrix, so contacts between layers 9 and 10 are off
    // for every object on those layers, not just this enemy.
    Physics2D.IgnoreLayerCollision(9, 10, true);
    // MaxHP must be computed here before actualHP copies it on the next line.
    PLD = PlayerScript.PlayerLevel;  EnemyMaxHP();
    actualHP = MaxHP;
    // Replaces any Rigidbody2D assigned in the Inspector with the one on this object.
    rb2D = GetComponent<Rigidbody2D>();
    transform.position = new Vector2(transform.position.x, transform.position.y);
    enemyDefeated = false;  EnemyOnKnockBack = false;  EnemyKnockBack = false;  CanMove = true;  Attack = false;
    // FindGameObjectWithTag returns null when no object has the tag, and reading .transform then
    // throws, so a Player-tagged object must exist when this enemy starts.
    player = GameObject.FindGameObjectWithTag("Player").transform;
    //EnemyHPBarr---
    actualState = EnemyHPBarr.fillAmount;   EnemyHPBarr.fillAmount = (Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed));   EnemyHPBarr.fillAmount = 1;  EnemyHPBarr.fillAmount = (actualHP / MaxHP);
    // Setting the target to the same ratio keeps EnemyHPController from moving the bar on the
    // first step.
    RefreshHP(actualHP / MaxHP);
  }

  void FixedUpdate() {  animator.SetBool("Move", true);
    // The bar steps toward actualState here. With a fixed step of 0.02 s the step size is 0.02 ×
    // 100 = 2, larger than the whole 0–1 range, so the bar reaches its target in one call.
    EnemyMaxHPtext.text = MaxHP.ToString();  EnemyHPController();
    CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
    playerPos = Vector2.Distance(player.position, rb2D.position);
    if (EnemyOnKnockBack == true) {  enemySpeed = 0f;  }
    else if (EnemyOnKnockBack == false) {  enemySpeed = 4.5f;  }
    // The enemy chases only within rangePersecution, outside knockback, outside the 3 s attack
    // window and while PlayerScript.ToEvent is 0. Each step moves it at most enemySpeed × step,
    // for example 4.5 × 0.02 = 0.09 units.
    if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0) {
      Vector2 player = new Vector2(this.player.position.x, this.player.position.y );
      Vector2 nuevoVector = Vector2.MoveTowards(rb2D.position, player, enemySpeed * Time.deltaTime);
      rb2D.MovePosition(nuevoVector);
    }
    if (playerPos <= rangeClose) {  enemySpeed = 0;  }  else {  enemySpeed = 4.5f;  }
    // OnRange is true inside rangeAttack and false beyond it. The last branch runs only when
    // ToEvent is nonzero and the player is closer than rangeClose. At exactly 2.5, or with ToEvent
    // nonzero at a distance of 1.5, OnRange keeps its previous value.
    if (playerPos < rangeAttack && PlayerScript.ToEvent == 0) {  OnRange = true;  }
    else if (playerPos > rangeAttack) {  OnRange = false;  }
    else if (playerPos < rangeClose) {  OnRange = false;  }
    // The sprite is flipped by the sign of scale x: 1 when the player is to the left, −1 when to
    // the right, and the canvas gets the opposite sign. If both x positions are equal, neither
    // branch runs and the facing is kept.
    if(player.position.x < transform.position.x) {  transform.localScale = new Vector3(1f, 1f, 1f);  faceLeft = true;  CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);  }
    else if (player.position.x > transform.position.x) {  transform.localScale = new Vector3(-1f, 1f, 1f);  faceLeft = false;  CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);  }
    //ENEMY SHOOTING---
     Attacking();
  // A new RandomizeDrop coroutine starts on every step; those started while i is not 0 end at
  // once.
  StartCoroutine(RandomizeDrop());       ;
  Random.Range(0, RandomDrop.Length);
  }
  
//ENEMY SHOOTING---
void Attacking() {
  // Firing holds Attack true for 3 s through CanAttack, which blocks both the chase above and
  // another volley.
  if(OnRange == true && Attack == false && PlayerScript.ToEvent == 0) {  Attack = true;  CanMove = false;
    // One projectile spawns now and a second 0.5 s later through Invoke by method name, so
    // renaming SpawnProjectil would stop the second shot without a compile error.
    Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);   Invoke("SpawnProjectil", 0.5f);
    StartCoroutine(CanAttack());
  }
}

void SpawnProjectil() {  Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);  }

//ENEMY SHOOTING---
IEnumerator CanAttack() {
  // CanMove returns after 0.5 s, when the second shot has just been fired; Attack clears 2.5 s
  // later, 3 s after the volley began.
  yield return new WaitForSeconds(0.5f);  CanMove = true;  yield return new WaitForSeconds(2.5f);  Attack = false;
}

  /// <summary>
  /// A run that finds i at 0 waits 1 s and sets it to 1, waits 1 s and sets 2, then waits 2 s and
  /// sets 0. Each nested check reads i right after it was set with no yield in between, so it
  /// passes.
  /// </summary>
  IEnumerator RandomizeDrop() {
    if (i == 0) {
      yield return new WaitForSeconds(1);  i = 1;       if (i == 1) {
        yield return new WaitForSeconds(1);  i = 2;         if (i == 2) {
          yield return new WaitForSeconds(2);  i = 0;        }      }    }
  }
  /// <summary>
  /// A collider has one tag, so at most one branch runs per trigger. The gatling branch is gated by
  /// the 0.3 s EnemyKnockBack and spawns its particles at the bullet. Every other branch uses the
  /// 0.1 s EnemyOnKnockBack and spawns them at PointImpact.
  /// </summary>
  void OnTriggerEnter2D(Collider2D col) {
    //if statment col.tag is for identify it.---
    if (col.tag == "BulletGatlingun" && EnemyKnockBack == false) {
      colPos = col.transform;  Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
      DownHP();  CheckHP();
      StartCoroutine(OutOfKnockBack());
      StartCoroutine(ChangeColorEnemy());
    }
    if (col.tag == "Bullet" && EnemyOnKnockBack == false) {
      Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
      DownHP();  CheckHP();
      StartCoroutine(OutOfKnockBack());
      StartCoroutine(ChangeColorEnemy());
    }
    if (col.tag == "BulletB" && EnemyOnKnockBack == false) {
      Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
      DownHPb();  CheckHP();
      StartCoroutine(OutOfKnockBack());
      StartCoroutine(ChangeColorEnemy());
    }
    if (col.tag == "BulletC" && EnemyOnKnockBack == false) {
      Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
      DownHPc();  CheckHP();
      StartCoroutine(OutOfKnockBack());
      StartCoroutine(ChangeColorEnemy());
    }
    if (col.tag == "BulletD" && EnemyOnKnockBack == false) {
      Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
      DownHPd();  CheckHP();
      StartCoroutine(OutOfKnockBack());
      StartCoroutine(ChangeColorEnemy());
    }
    if (col.tag == "BulletE" && EnemyOnKnockBack == false) {
      Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
      DownHPe();  CheckHP();
      StartCoroutine(OutOfKnockBack());
      StartCoroutine(ChangeColorEnemy());
    }
    if (col.tag == "Grenade" && EnemyOnKnockBack == false) {
      Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
      DownHPG();  CheckHP();
      StartCoroutine(OutOfKnockBack());
      StartCoroutine(ChangeColorEnemy());
    }
    if (col.tag == "Splash" && EnemyOnKnockBack == false) {
      Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
      DownHPS();  CheckHP();
      StartCoroutine(OutOfKnockBack());
      StartCoroutine(ChangeColorEnemy());
    }
  }
  //FINAL DAMAGE
  public void DownHP() {  actualHP -= PLDamage;  RefreshHP(actualHP / MaxHP);  }
  /// <summary>
  /// Grenade and Splash deal a fixed 40 and 30, while the lettered bullets add a flat bonus to
  /// PLDamage. For example, at level 5 BulletB deals 10.5 + 12 = 22.5. Each method stores the new,
  /// unclamped ratio as the bar's target.
  /// </summary>
  public void DownHPG() {  actualHP -= 40;  RefreshHP(actualHP / MaxHP);  }
  public void DownHPS() {  actualHP -= 30;  RefreshHP(actualHP / MaxHP);  }
  public void DownHPb() {  actualHP -= PLDamage + 12;  RefreshHP(actualHP / MaxHP);  }
  public void DownHPc() {  actualHP -= PLDamage + 10;  RefreshHP(actualHP / MaxHP);  }
  public void DownHPd() {  actualHP -= PLDamage + 9;  RefreshHP(actualHP / MaxHP);  }
  public void DownHPe() {  actualHP -= PLDamage + 7;  RefreshHP(actualHP / MaxHP);  }

  /// <summary>
  /// A lethal hit schedules EnemyDefeat 0.1 s later by name through Invoke; a hit that leaves
  /// health above zero plays the damage clip instead.
  /// </summary>
  public void CheckHP() {  enemyDefeated = false;
    if(actualHP <= 0) {  Invoke("EnemyDefeat", 0.1f);  }
    else {  audioSource.clip = soundDamage;  audioSource.Play();  }
  }
  /// <summary>
  /// Only the target is stored here; the bar moves toward it in EnemyHPController.
  /// </summary>
  public void RefreshHP(float healthPercentage) {  actualState = healthPercentage;  }
  void EnemyHPController() {
    if (EnemyHPBarr.fillAmount != actualState) {
      EnemyHPBarr.fillAmount = (Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed));
    }
    // Clamping runs after damage has already set the target, so a killing hit can leave a negative
    // ratio in actualState; Image.fillAmount itself clamps to 0..1.
    if (actualHP >= MaxHP) {  actualHP = MaxHP;  }  if (actualHP < 0) {  actualHP = 0;  }
  }
  //ENEMY DEATH---
  public void EnemyDefeat() {
    // Destroy takes effect at the end of the frame, so the spawns and the score update below still
    // run.
    Destroy(gameObject);
    Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
    if(i == 2) {  Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);  }
    if (DropRecovery == 1) {  Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);    }
    // Adds 18 experience and 22 score to the static totals in PlayerScript.
    PlayerScript.PlayerExp += 18; PlayerScript.Score += 22;
  }

  void EnemyMaxHP() {
    // PLDamage is level × 2 + 0.5, for example 10.5 at level 5. MaxHP is set only at levels 5, 10,
    // 15, 20 and 25; at any other level it keeps its Inspector value. Every listed level adds 30
    // here: level 5 gives (10.5 + 0.5) × 3 + 30 = 63, and level 25 gives 51 × 3 + 30 = 183.
    PLD = PlayerScript.PlayerLevel;   PLDamage = PLD * 2 + 1 - 0.5f;
    if(PlayerScript.PlayerLevel == 5) {  MaxHP = (PLDamage + 0.5f) * 3 + 30;  }
     if (PlayerScript.PlayerLevel == 10) {   MaxHP = (PLDamage + 0.5f) * 3 + 30;  }
      if (PlayerScript.PlayerLevel == 15) {   MaxHP = (PLDamage + 0.5f) * 3 + 30;  }
       if (PlayerScript.PlayerLevel == 20) {  MaxHP = (PLDamage + 0.5f) * 3 + 30;  }
        if (PlayerScript.PlayerLevel == 25) {  MaxHP = (PLDamage + 0.5f) * 3 + 30;  }
  }
  
  /// <summary>
  /// The two flags open separate windows: 0.1 s for chasing and most hit types, and 0.3 s for
  /// gatling hits.
  /// </summary>
  IEnumerator OutOfKnockBack() {
    EnemyOnKnockBack = true;   EnemyKnockBack = true;
    yield return new WaitForSeconds(0.1f);
    EnemyOnKnockBack = false;
    yield return new WaitForSeconds(0.2f);
    EnemyKnockBack = false;
  }
  
  IEnumerator ChangeColorEnemy() {
    // The sprite gets reduced blue for 0.1 s, then white at alpha 180/255 for 0.1 s, then returns
    // to opaque white.
    spriteRenderer.color = new Color(1f, 1f, 170/255f, 1);
    yield return new WaitForSeconds(0.1f);
    spriteRenderer.color = new Color(1f, 1f, 1f, 180/255f);
    yield return new WaitForSeconds(0.1f);
    spriteRenderer.color = new Color(1f, 1f, 1f, 1);
  }

  /// <summary>
  /// Only the vision, close and attack radii are drawn; rangePersecution, which limits chasing, is
  /// not.
  /// </summary>
  private void OnDrawGizmos() {
    Gizmos.color = Color.green;    Gizmos.DrawWireSphere(transform.position, rangeVision);    Gizmos.DrawWireSphere(transform.position, rangeClose);
    Gizmos.DrawWireSphere(transform.position, rangeAttack);
  }
}
