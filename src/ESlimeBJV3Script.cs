/*
 * Each physics step the slime measures its distance to the Player-tagged object, moves toward it
 * inside rangePersecution, turns to face it, keeps its HP canvas in place and starts an attack
 * once OnRange is set. A trigger hit is matched by tag to one DownHP variant, which lowers
 * actualHP and passes the new fraction to RefreshHP. EnemyHPController then moves the bar toward
 * that target on later steps. CheckHP either plays the damage clip or schedules EnemyDefeat, which
 * spawns effects and drops and adds to PlayerScript's counters. Maximum HP and base damage come
 * once from PlayerScript.PlayerLevel in Start, and every hit uses those values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Tilemaps;
using UnityEngine.SceneManagement;

/// <summary>
/// Chasing slime that fires two projectiles when the player is within attack range, takes damage by
/// trigger tag, and on death spawns effects and drops and awards experience and points. The static
/// flags are shared by every instance of this class; each slime keeps its own knockback and attack
/// state.
/// </summary>
public class ESlimeBJV3Script : MonoBehaviour {

    /// <summary>
    /// Found by tag in Start, and every later step reads its position, so an object tagged Player
    /// must exist when the slime starts.
    /// </summary>
    Transform player;
    /// <summary>
    /// The inspector value stays in use unless EnemyMaxHP replaces it at player level 5, 10, 15, 20
    /// or 25.
    /// </summary>
    public float MaxHP = 7;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float enemySpeed = 3f;
    /// <summary>
    /// Drawn as a gizmo circle; the chase is bounded by rangePersecution instead.
    /// </summary>
    public float rangeVision = 7f;
    /// <summary>
    /// At the default 2 it is larger than rangeAttack at 1.5, which decides how the last OnRange
    /// branch in FixedUpdate behaves.
    /// </summary>
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;

    /// <summary>
    /// EnemyHPController clamps it to the range 0 to MaxHP on each physics step.
    /// </summary>
    public float actualHP;
    /// <summary>
    /// Drop cycle counter that RandomizeDrop moves through 0, 1 and 2; EnemyDefeat spawns the orb
    /// only while it is 2.
    /// </summary>
    int i;
    /// <summary>
    /// EnemyDefeat compares it with 1 to decide the recovery drop; this class never changes it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Distance from the player to the rigidbody, recomputed each physics step; every range check
    /// reads it.
    /// </summary>
    public float playerPos;

    /// <summary>
    /// faceLeft and enemyDefeated are static and shared class-wide; the other flags belong to each
    /// slime, and its Start resets them.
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
    /// <summary>
    /// Gatling hits set it so their particles appear at the bullet rather than at PointImpact.
    /// </summary>
    Transform colPos;

    /// <summary>
    /// Player level copied as a float by EnemyMaxHP.
    /// </summary>
    public float PLD;
    /// <summary>
    /// Base damage per hit, level times 2 plus 0.5; the lettered bullets add fixed bonuses to it.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public UnityEngine.UI.Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction for the HP bar, set by RefreshHP and approached by EnemyHPController.
    /// </summary>
    float actualState;
    private float inicialSpeed = 2;
    /// <summary>
    /// Fill rate per second for the bar; multiplied by the fixed step it lets the bar cover a large
    /// distance in one step.
    /// </summary>
    private float speed = 100;

    public Transform CanvasPos;
    public GameObject CanvasE;

    //------------------------------------------
    [SerializeField]
    private Vector2 enemyPosition;

    // Start is called before the first frame update
    void Start() {

        // The layer setting is global to Physics2D, so it applies to every object on layers 9 and
        // 10, not only to this slime.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // This call must come before the next line so that actualHP starts at the level-scaled
        // maximum.
        EnemyMaxHP();

        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // enemyDefeated is static, so each new slime clears it for all of them.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        //-------------------------------------

        actualState = EnemyHPBarr.fillAmount;
        // The target was just read from the bar itself, so this step leaves the fill as it was;
        // the assignments below settle the starting fill at actualHP / MaxHP, which is 1 at full
        // health.
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;

        //------------------------------------
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        //------------------------------------

        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Order matters here: OnRange is set before Attacking reads it in the same step, and the speed
    /// set at the end of one step is carried into the next.
    /// </summary>
    private void FixedUpdate() {

        // A point one unit toward the player along x, or along y when the x values match; when
        // both coordinates match it is the slime's own position. The field is serialized, so it
        // shows in the inspector.
        if (player.position.x < transform.position.x) {
            enemyPosition = new Vector2(transform.position.x - 1.0f, transform.position.y);
        } else
       if (player.position.x > transform.position.x) {
            enemyPosition = new Vector2(transform.position.x + 1.0f, transform.position.y);
        } else
       if (player.position.y < transform.position.y) {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1.0f);
        } else
       if (player.position.y > transform.position.y) {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1.0f);
        } else
       if (player.position.x == transform.position.x) {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        } else
       if (player.position.y == transform.position.y) {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);
        //------------------------------------------------------
        if (EnemyOnKnockBack == true) {
            // Speed is zero while knocked back. The chase below also requires EnemyOnKnockBack to
            // be false, so it always runs at 3 units per second.
            enemySpeed = 0.0f;
        } else
        if (EnemyOnKnockBack == false) {
            enemySpeed = 3.0f;
        }

        //------------------------------------------------------

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // The chase runs only within rangePersecution, outside knockback and attack, and while
        // PlayerScript.ToEvent is 0; MovePosition keeps the move inside the physics step.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && (PlayerScript.ToEvent == 0)) {

            Vector2 target = new Vector2(player.position.x, player.position.y);
            // Example: at a 0.02 fixed step and speed 3, each step moves at most 0.06 units, and
            // MoveTowards never passes the target.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(newPos);
        }

        //-------------------------------------------------------

        //Temporal
        if (playerPos < rangeClose) {
            // The last of these assignments wins, so the value carried into the next step is 0
            // while Attack is true and 3 otherwise.
            enemySpeed = 0;
        } else {
            enemySpeed = 3;
        }

        if (Attack == true) {
            enemySpeed = 0;
        }

        if (Attack == false) {
            enemySpeed = 3;
        }
        //------------------------------------------

        animator.SetBool("Move", true);
        // The label and the bar are refreshed every step, so changes to MaxHP or actualHP show
        // without a separate call.
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        // Keeps the HP canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1.0f);

        //-------------------Ataques-----------------------

        if (playerPos < rangeAttack && (PlayerScript.ToEvent == 0))
        {
            // Example with the default ranges: at distance 1.0 with ToEvent 0 the flag is true. At
            // 1.0 with ToEvent not 0, the second test fails and the third sets it false. At
            // exactly 1.5 the third test also sets it false. With other range values a case can
            // match no branch and keep its last value.
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose) {
            OnRange = false;
        }

        //--------------Cambio de Sprite-------------

        if (player.position.x < transform.position.x)
        {
            // Flipping the x scale mirrors the slime, and the canvas x scale flips with it. When
            // the x values are equal neither branch runs and the facing stays. faceLeft is static,
            // so it holds the facing of whichever slime ran last.
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f); //Mira a la izquierda
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1.0f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f); //Mira a la derecha
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1.0f);
        }


        // Runs after OnRange has been updated for this step.
        Attacking();

        //------------Drop-----------------

        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
        //--------------------------------
    }

    //------------------------------------------------------------------------
    private void Attacking()
    {

        // A volley starts only when none is running; CanAttack keeps Attack true for three
        // seconds, and that also halts the chase.
        if (OnRange == true && Attack == false && (PlayerScript.ToEvent == 0)) {
            Attack = true;
            CanMove = false;
            // The first projectile fires now and the second 0.5 seconds later. Invoke finds
            // SpawnProjectil by its name string, so renaming that method means changing the string
            // too.
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack());
        }
    }
    /// <summary>
    /// Second shot of a volley, fired from wherever ProjectilSpawn is at that later moment.
    /// </summary>
    void SpawnProjectil() {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// CanMove returns after 0.5 seconds and Attack clears at 3 seconds, so a volley can start at
    /// most once every 3 seconds.
    /// </summary>
    IEnumerator CanAttack() {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    //----------------------------------------------------------------------
    //-----------------------Drop-------------------------
    IEnumerator RandomizeDrop() {
        // A run that starts while i is 0 sets it to 1 after one second, to 2 a second later and
        // back to 0 two seconds after that; a run that starts while i is nonzero ends at once.
        // Each inner check follows the assignment it tests, so it passes. FixedUpdate starts a run
        // every step, so several can wait at once, and the last one to resume sets the value.
        if (i == 0) {
            yield return new WaitForSeconds(1f);
            i = 1;

            if (i == 1) {
                yield return new WaitForSeconds(1f);
                i = 2;

                if (i == 2) {
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
            }
        }
    }
    //---------------------------------------------------
    private void OnTriggerEnter2D(Collider2D col) {

        //--------------------Gatling------------------------------
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false) {
            // Gatling hits test EnemyKnockBack, which stays set for 0.3 seconds after a hit, so
            // they land about three times a second at most; the other tags test EnemyOnKnockBack,
            // which clears after 0.1 seconds.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //----------------------- Disparo normal --------------------------

        if (col.tag == "Bullet" && EnemyOnKnockBack == false) {
            // Every tagged hit follows the same order: particles, HP loss, CheckHP, then knockback
            // and flash. Plain bullets deal PLDamage, which is 10.5 at level 5.
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        // ------------------- Disparo B -------------------------
        
        if (col.tag == "BulletB" && EnemyOnKnockBack == false) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            // Deals PLDamage plus 12, which is 22.5 at level 5.
            DownHPb();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //-------------------- Disparo C --------------------------
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            // Deals PLDamage plus 10.
            DownHPc();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //-------------------- Disparo D --------------------------
        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            // Deals PLDamage plus 9.
            DownHPd();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //-------------------- Disparo E --------------------------
        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            // Deals PLDamage plus 12, the same as BulletB.
            DownHPe();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //--------------------Granada------------------------------
        if (col.tag == "Grenade" && EnemyOnKnockBack == false) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Fixed 25 damage, whatever the player level.
            DownHPG();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //--------------------Splash------------------------------
        if (col.tag == "Splash" && EnemyOnKnockBack == false) {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Fixed 20 damage.
            DownHPS();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //--------------------Player-------------------------------
        if (col.tag == "Player") {
            if (PlayerScript.OnHG != 0) {
            }
        }
    }

    //-------------------------HP------------------------
    public void DownHP() {
        // Each DownHP variant subtracts its amount and sends the new fraction to RefreshHP.
        // actualHP can drop below zero here and is clamped only on the next physics step. Example:
        // 37 max HP and 10.5 damage give 26.5 / 37, about 0.72.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG() {
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS() {
        actualHP -= 20;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb() {
        actualHP -= PLDamage + 12;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc() {
        actualHP -= PLDamage + 10;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe() {
        actualHP -= PLDamage + 12;
        RefreshHP(actualHP / MaxHP);
    }
    //-----------------------------------------
    public void CheckHP() {
        // At zero or below, EnemyDefeat runs 0.1 seconds later through Invoke by name; otherwise
        // the damage clip plays.
        enemyDefeated = false;
        if (actualHP <= 0) {
            Invoke("EnemyDefeat", 0.1f);
        } else {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    /// <summary>
    /// Only sets the target; EnemyHPController moves the bar.
    /// </summary>
    public void RefreshHP(float healthPercentage) {
        actualState = healthPercentage;
    }
    void EnemyHPController() {
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so at speed 100 and a 0.02 step
        // the fill can move 2 per step, enough to reach any target between 0 and 1 at once.
        if (EnemyHPBarr.fillAmount != actualState) {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // The clamp runs after the bar update, so a target set by a hit still reflects the
        // unclamped value.
        if (actualHP >= MaxHP) {
            actualHP = MaxHP;
        }
        if (actualHP < 0) {
            actualHP = 0;
        }
    }
    /// <summary>
    /// Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
    /// </summary>
    public void EnemyDefeat() {
        Destroy(this.gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2) {
            // The orb drops only when the drop cycle is at 2 at this moment.
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (DropRecovery == 1) {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Fixed rewards for each kill: 28 to LevelExp and 22 to LevelPoints.
        PlayerScript.LevelExp += 28;
        PlayerScript.LevelPoints += 22;

    }
    /// <summary>
    /// Example: level 5 gives PLDamage 5 * 2 + 0.5 = 10.5 and MaxHP (10.5 + 0.5) * 2 + 15 = 37;
    /// level 10 gives 20.5 and 57. At any other level, such as 3, PLDamage is 6.5 and MaxHP keeps
    /// its inspector value.
    /// </summary>
    private void EnemyMaxHP() {

        //---------------HPMax------------------------
        PLD = PlayerScript.PlayerLevel;
        PLDamage = ((PLD * 2) + 1 - 0.5f);

        if (PlayerScript.PlayerLevel == 5) {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
        if (PlayerScript.PlayerLevel == 10) {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
        if (PlayerScript.PlayerLevel == 15) {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
        if (PlayerScript.PlayerLevel == 20) {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
    }

    /// <summary>
    /// Both flags are set together; EnemyOnKnockBack clears after 0.1 seconds and EnemyKnockBack
    /// after 0.3 seconds in total.
    /// </summary>
    IEnumerator OutOfKnockBack() {

        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    /// <summary>
    /// Hit flash: a tint with reduced blue for 0.1 seconds, then partly transparent white for 0.1
    /// seconds, then opaque white again.
    /// </summary>
    IEnumerator ChangeColorEnemy() {

        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);

        yield return new WaitForSeconds(0.1f);

        spriteRenderer.color = new Color(1, 1, 1, 0.7058824f);

        yield return new WaitForSeconds(0.1f);

        spriteRenderer.color = new Color(1, 1, 1, 1f);

    }

    /// <summary>
    /// Editor circles for the four ranges, all centred on the slime.
    /// </summary>
    private void OnDrawGizmos() {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
