/*
 * A chasing slime moves toward the Player-tagged object inside rangePersecution and fires two
 * projectiles half a second apart when the player is within attack range. Trigger hits are matched
 * by tag to a damage amount, and EnemyHPController eases the HP bar toward the new fraction on
 * later physics steps. At zero HP it spawns effects and drops and adds experience and score to
 * PlayerScript. Maximum HP and base damage are derived once in Start from the player level. The
 * static flags are shared by every slime of this class, while knockback, attack and drop state
 * belong to each one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Tilemaps;
using UnityEngine.SceneManagement;

public class ESlimeBKV3Script : MonoBehaviour
{

    /// <summary>
    /// Looked up by tag in Start; every physics step reads its position, so a Player-tagged object
    /// must exist when the slime starts.
    /// </summary>
    Transform player;
    /// <summary>
    /// The inspector value stays in use except at player levels 5, 10, 15, 20 and 25, where
    /// EnemyMaxHP replaces it.
    /// </summary>
    public float MaxHP = 7;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float enemySpeed = 3f;
    /// <summary>
    /// Only drawn as a gizmo; the chase distance is rangePersecution.
    /// </summary>
    public float rangeVision = 7f;
    /// <summary>
    /// At the default 2 it exceeds rangeAttack at 1.5, which shapes how the OnRange branches in
    /// FixedUpdate resolve.
    /// </summary>
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;

    /// <summary>
    /// Kept between 0 and MaxHP by EnemyHPController each physics step.
    /// </summary>
    public float actualHP;
    /// <summary>
    /// Drop cycle counter that RandomizeDrop moves through 0, 1 and 2; the orb drops only while it
    /// is 2.
    /// </summary>
    int i;
    /// <summary>
    /// EnemyDefeat spawns the recovery drop only when this equals 1; this class never sets it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Player-to-rigidbody distance, recomputed each physics step and read by every range test.
    /// </summary>
    public float playerPos;

    /// <summary>
    /// Static, so it holds the facing of whichever slime updated last.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    /// <summary>
    /// Static and shared; each slime's Start and each CheckHP call clear it.
    /// </summary>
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
    /// Set by Gatling hits so their particles spawn at the bullet instead of at PointImpact.
    /// </summary>
    Transform colPos;

    /// <summary>
    /// Player level as a float, copied by EnemyMaxHP.
    /// </summary>
    public float PLD;
    /// <summary>
    /// Base hit damage, level times 2 plus 0.5, to which the lettered bullets add bonuses.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public UnityEngine.UI.Text EnemyMaxHPtext;
    /// <summary>
    /// The fill fraction the bar is moving toward, set by RefreshHP.
    /// </summary>
    float actualState;
    private float inicialSpeed = 2;
    /// <summary>
    /// Fill rate per second used by EnemyHPController.
    /// </summary>
    private float speed = 100;

    public Transform CanvasPos;
    public GameObject CanvasE;

    //------------------------------------------
    [SerializeField]
    private Vector2 enemyPosition;

    // Start is called before the first frame update
    void Start()
    {

        // Physics2D layer settings are global, so this affects every object on layers 9 and 10.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP is set so the slime starts at the level-scaled maximum.
        EnemyMaxHP();

        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // enemyDefeated is static, so each new slime clears it for every slime.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        //-------------------------------------

        actualState = EnemyHPBarr.fillAmount;
        // The target was just copied from the bar, so this step keeps the fill as it is; the
        // following assignments leave it at actualHP / MaxHP, which is 1 at full health.
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;

        //------------------------------------
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        //------------------------------------

        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Within one step OnRange is set before Attacking reads it, and the speed chosen at the end
    /// carries into the next step.
    /// </summary>
    private void FixedUpdate()
    {

        // A point one unit toward the player on x, falling back to y when x matches, and the
        // slime's own position when both match; serialized so it shows in the inspector.
        if (player.position.x < transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x - 1.0f, transform.position.y);
        }
        else
       if (player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1.0f, transform.position.y);
        }
        else
       if (player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1.0f);
        }
        else
       if (player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1.0f);
        }
        else
       if (player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else
       if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);
        //------------------------------------------------------
        if (EnemyOnKnockBack == true)
        {
            // Zero while knocked back; since the chase also requires no knockback, it moves at 3
            // units per second.
            enemySpeed = 0.0f;
        }
        else
        if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3.0f;
        }

        //------------------------------------------------------

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // The chase needs the player within rangePersecution, no knockback, no attack running and
        // PlayerScript.ToEvent at 0.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && (PlayerScript.ToEvent == 0))
        {

            Vector2 target = new Vector2(player.position.x, player.position.y);
            // Example: speed 3 and a 0.02 fixed step give at most 0.06 units per step, and
            // MoveTowards stops at the target instead of overshooting.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(newPos);
        }

        //-------------------------------------------------------

        //Temporal
        if (playerPos < rangeClose)
        {
            // The Attack tests below run last, so the speed carried forward is 0 while attacking
            // and 3 otherwise.
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3;
        }

        if (Attack == true)
        {
            enemySpeed = 0;
        }

        if (Attack == false)
        {
            enemySpeed = 3;
        }
        //------------------------------------------

        animator.SetBool("Move", true);
        // Refreshed each step so changes to MaxHP or actualHP show without a separate call.
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        // Holds the HP canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1.0f);

        //-------------------Ataques-----------------------

        if (playerPos < rangeAttack && (PlayerScript.ToEvent == 0))
        {
            // With the default ranges, distance 1.0 and ToEvent 0 give true, while distance 1.0
            // with ToEvent not 0 or distance exactly 1.5 fall to the third branch and give false.
            // Other range values can leave a case unmatched, keeping the previous value.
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

        //--------------Cambio de Sprite-------------

        if (player.position.x < transform.position.x)
        {                   
            // This slime uses a 0.35 scale, and the sign of x mirrors it; the canvas x sign flips
            // with it. When the x values are equal neither branch runs and the facing is kept.
            transform.localScale = new Vector3(0.35f, 0.35f, 1.0f); //Mira a la izquierda
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1.0f);
        }
        else if (player.position.x > transform.position.x)
        {           
            transform.localScale = new Vector3(-0.35f, 0.35f, 1.0f); //Mira a la derecha
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1.0f);
        }


        // Reads the OnRange value set just above.
        Attacking();

        //------------Drop-----------------

        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
        //--------------------------------
    }

    //------------------------------------------------------------------------
    private void Attacking()
    {

        // A volley starts only when none is running; Attack stays true for three seconds through
        // CanAttack and holds back the chase meanwhile.
        if (OnRange == true && Attack == false && (PlayerScript.ToEvent == 0))
        {
            Attack = true;
            CanMove = false;
            // The first shot fires now and the second 0.5 seconds later via Invoke, which looks
            // SpawnProjectil up by its name string.
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack());
        }
    }
    /// <summary>
    /// Fires the delayed second shot from ProjectilSpawn's position at that moment.
    /// </summary>
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// Movement is allowed again after 0.5 seconds and Attack clears at 3 seconds, so volleys start
    /// at most every 3 seconds.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    //----------------------------------------------------------------------

    //-----------------------Drop-------------------------
    IEnumerator RandomizeDrop()
    {
        // A run that begins while i is 0 advances it to 1 after one second, to 2 after another and
        // back to 0 two seconds later; a run that begins while i is nonzero finishes at once. Each
        // inner check follows the assignment it tests, so it holds. A new run starts every physics
        // step, so several can be pending, and the last to resume sets i.
        if (i == 0)
        {
            yield return new WaitForSeconds(1f);
            i = 1;

            if (i == 1)
            {
                yield return new WaitForSeconds(1f);
                i = 2;

                if (i == 2)
                {
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
            }
        }
    }
    //---------------------------------------------------

    private void OnTriggerEnter2D(Collider2D col)
    {
        
        //--------------------Gatling------------------------------
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            // Gatling hits check EnemyKnockBack, set for 0.3 seconds per hit, so they register
            // about three times a second at most; the other tags check EnemyOnKnockBack, which
            // lasts 0.1 seconds.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //----------------------- Disparo normal --------------------------
 
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            // Every tag runs the same sequence: particles, damage, CheckHP, knockback and flash.
            // Plain bullets deal PLDamage, 10.5 at level 5.
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
 
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        
        // ------------------- Disparo B -------------------------

        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            // PLDamage plus 12, which is 22.5 at level 5.
            DownHPb();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //-------------------- Disparo C --------------------------
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            // PLDamage plus 10.
            DownHPc();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //-------------------- Disparo D --------------------------
        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            // PLDamage plus 9.
            DownHPd();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //-------------------- Disparo E --------------------------
        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            // PLDamage plus 12, equal to BulletB.
            DownHPe();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //--------------------Granada------------------------------
        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // A flat 25 damage, independent of the player level.
            DownHPG();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //--------------------Splash------------------------------
        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // A flat 20 damage.
            DownHPS();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //--------------------Player-------------------------------
        if (col.tag == "Player")
        {
            if (PlayerScript.OnHG != 0)
            {
            }
        }
    }

    //-------------------------HP------------------------
    public void DownHP()
    {
        // Each damage method subtracts its amount and passes the new fraction to RefreshHP;
        // negative HP is clamped only on the next physics step. Example: 57 max HP minus 20.5
        // leaves 36.5, a fraction of about 0.64.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 20;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= PLDamage + 12;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 10;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 12;
        RefreshHP(actualHP / MaxHP);
    }
    //-----------------------------------------
    public void CheckHP()
    {
        // At zero or below, EnemyDefeat is invoked by name after 0.1 seconds; otherwise the damage
        // clip plays.
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    /// <summary>
    /// Stores the target only; the bar moves in EnemyHPController.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    void EnemyHPController()
    {
        // Inside FixedUpdate, Time.deltaTime equals the fixed step, so at speed 100 a 0.02 step
        // allows a change of 2, reaching any target between 0 and 1 in one step.
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // Clamping happens after the bar update, so the bar target from a hit keeps the unclamped
        // fraction.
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
    /// Destroy is deferred to the end of the frame, so the spawns and rewards below still run.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(this.gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            // Spawned only if the drop cycle is at 2 at the moment of defeat.
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Fixed rewards for each kill: 28 to PlayerExp and 22 to Score.
        PlayerScript.PlayerExp += 28;
        PlayerScript.Score += 22;

    }
    /// <summary>
    /// Example: level 10 gives PLDamage 10 * 2 + 0.5 = 20.5 and MaxHP (20.5 + 0.5) * 2 + 15 = 57;
    /// level 5 gives 10.5 and 37. At other levels MaxHP keeps its inspector value.
    /// </summary>
    private void EnemyMaxHP()
    {

        //---------------HPMax------------------------
        PLD = PlayerScript.PlayerLevel;
        PLDamage = ((PLD * 2) + 1 - 0.5f);

        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
    }

    /// <summary>
    /// Both flags are raised at once; EnemyOnKnockBack drops after 0.1 seconds and EnemyKnockBack
    /// after 0.3 seconds in total.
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
    /// Hit flash: a tint with reduced blue, then partly transparent white, 0.1 seconds each, then
    /// opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {

        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);

        yield return new WaitForSeconds(0.1f);

        spriteRenderer.color = new Color(1, 1, 1, 0.7058824f);

        yield return new WaitForSeconds(0.1f);

        spriteRenderer.color = new Color(1, 1, 1, 1f);

    }

    /// <summary>
    /// Draws the four ranges as editor circles centred on the slime.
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
