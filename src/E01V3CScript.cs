/*
 * A drone enemy that follows the player within rangePersecution, turns to face them and keeps a
 * world-space HP bar above a CanvasPos anchor. Start counts it into
 * StageTimeScript.NoEnemiesOnField, picks MaxHP from the player's level and fills HP; FixedUpdate
 * then moves, flips and eases the bar on each physics step. Tagged bullet, grenade and splash
 * triggers subtract fixed damage, and CheckHP either plays a hit sound or schedules EnemyDefeat,
 * which grants experience and score, may drop an orb or a recovery pickup, and removes the drone
 * from the count. Knockback and attack flags belong to each instance, while faceLeft and
 * enemyDefeated are static and shared by all drones of this class.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class E01V3CScript : MonoBehaviour
{
    private Transform player;
    private float inicialSpeed = 2f;
    public float enemySpeed = 2.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// Fill-bar rate: EnemyHPController moves fillAmount at most speed times Time.deltaTime per
    /// call. In FixedUpdate that is the fixed step, so a 0.02 s step allows 2, more than the full 0
    /// to 1 range, and the bar lands on its target at once.
    /// </summary>
    private float speed = 100f;
    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// Counter cycled by RandomizeDrop; an orb drops on defeat only if it is 2 at that moment.
    /// </summary>
    private int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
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
    /// Last Gatling bullet transform, giving the spot and rotation for its hit particles.
    /// </summary>
    private Transform colPos;
    /// <summary>
    /// Player level copied once in Start.
    /// </summary>
    public float PLD;
    public float PLDamage;

    // Implement HP UI
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target ratio actualHP / MaxHP set by RefreshHP and chased by the bar's fillAmount.
    /// </summary>
    private float actualState;

    /// <summary>
    /// CanvasE is placed one unit above CanvasPos on every physics step.
    /// </summary>
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // Raised here and lowered in EnemyDefeat, so the shared count includes this drone while it
        // lives.
        StageTimeScript.NoEnemiesOnField=StageTimeScript.NoEnemiesOnField+1;
        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP copies MaxHP and before the ratio divides by it; every branch
        // of EnemyMaxHP gives at least 42, so the division is never by zero.
        EnemyMaxHP();

        // A global 2D physics setting, so each instance makes the same call with the same effect.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        // Overrides any Inspector-assigned Rigidbody2D with this object's own component.
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // Needs an object tagged Player in the scene at Start; with none, the lookup returns null
        // and .transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // The bar is set straight to the start ratio of 1, and the RefreshHP below makes 1 the
        // target as well, so no easing happens on the first step.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Order on each step: HP text and bar, canvas position, distance, chase, OnRange, facing, then
    /// another drop-cycle coroutine.
    /// </summary>
    private void FixedUpdate()
    {
         animator.SetBool("Move",true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // Distance is taken from the rigidbody position, and all the range tests below use it.
        playerPos = Vector2.Distance(player.position, rb2D.position);
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 2.5f;
        }

        // Movement needs all of: distance within rangePersecution, no knockback, no attack, and
        // ToEvent equal to 0.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent==0) // punya kemampuan melacak  player
        {

            Vector2 playerpos = new Vector2(player.position.x, player.position.y);
            // MoveTowards stops on the target rather than passing it; at 2.5 units per second and
            // a 0.02 s step the drone moves at most 0.05 units.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, playerpos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);//Decerital when player is found

        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 2.5f;
        }

        // With ToEvent at 0, OnRange is true below rangeAttack and false above it. At exactly
        // rangeAttack, or with ToEvent nonzero between rangeClose and rangeAttack, no branch
        // matches and the old value stays.
        if (playerPos < rangeAttack && PlayerScript.ToEvent==0)//Indentify player and Shoot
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

        // Player on the left gives x scale 1 and faceLeft true; on the right gives -1 and faceLeft
        // false, and the canvas x scale follows the same sign. Equal x positions leave the facing
        // unchanged.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }
        // Started on every physics step; runs that begin while i is not 0 finish immediately.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    private void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent==0)
        {

            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack());

        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    IEnumerator CanAttack()
    {


        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Starting from 0, i becomes 1 after 1 s, 2 after another 1 s, and 0 again after 2 s more;
    /// each inner check passes because it tests the value just written.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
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

    /// <summary>
    /// Every damaging tag does the same steps in order: particles, HP loss with RefreshHP, CheckHP,
    /// knockback and color flash. Only BulletGatlingun checks EnemyKnockBack and spawns at the
    /// bullet itself; the rest check EnemyOnKnockBack and spawn at PointImpact.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;

            // Create(Hit Effect)
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            // Enemy Damage
            DownHP();


            CheckHP();
            // Knockback begins after the damage, so the opening hit counts and later hits are
            // refused until the matching flag clears.
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            //Create(Hit Effect)
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Enemy Damage
            DownHP();


            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            //Create(Hit Effect)
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Enemy Damage
            DownHPb();


            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            //Create(Hit Effect)
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Enemy Damage
            DownHPc();


            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            //Create(Hit Effect)
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Enemy Damage
            DownHPd();


            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            //Create(Hit Effect)
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Enemy Damage
            DownHPe();


            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            //Create(Hit Effect)
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Enemy Damage
            DownHPG();


            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Splash" && !EnemyOnKnockBack)
        {
            //Create(Hit Effect)
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // Enemy Damage
            DownHPS();


            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Player")
        {
            if (PlayerScript.OnHG != 0)
            {

            }
        }
    }

 // Enemy Damage
    public void DownHP()
    {
        // Amounts per tag: Bullet and BulletGatlingun 22, Grenade 28, Splash 25, BulletB 31,
        // BulletC 40, BulletD 47, BulletE 52. HP may go negative before the next clamp, so from 20
        // HP a BulletE hit gives -32 and a ratio of about -0.76 with MaxHP 42.
        actualHP = actualHP - 22;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP = actualHP - 28;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - 25;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP = actualHP - 31;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP = actualHP - 40;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - 47;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - 52;
        RefreshHP(actualHP / MaxHP);
    }
    public void CheckHP()
    {
        enemyDefeated = false;
        // An HP of exactly 0 also counts as defeat; EnemyDefeat is invoked 0.1 s later, and
        // otherwise the damage clip plays.
        if (actualHP <= 0)//Decide if you survive or not

        {
            Invoke("EnemyDefeat", 0.1f);



        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    public void RefreshHP(float healthPercentage)
    {
        // Only records the target ratio; the bar moves toward it in EnemyHPController.
        actualState = healthPercentage;
    }

    void EnemyHPController()
    {
        // Clamping of actualHP into the range 0 to MaxHP happens here on each physics step, after
        // any damage ratio has been taken.
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // controlling hp bar state
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        if (actualHP >= MaxHP)
        {
            // if HP is larger than your maximum HP
            actualHP = MaxHP;
        }

        if (actualHP < 0)
        {
            // if HP is lower than 0
            actualHP = 0;
        }
    }

    /// <summary>
    /// Destroy defers removal until after the current frame's update, so the spawns and score
    /// changes below still run.
    /// </summary>
    public void EnemyDefeat()
    {
        //Delete Enemy
        Destroy(gameObject);

        //Instantiate PS
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        //Spawn Orbe
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // DropRecovery must equal exactly 1 for the recovery pickup to spawn.
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Adds 15 experience and 10 score, then lowers the enemy count raised in Start.
        PlayerScript.PlayerExp += 15;
        PlayerScript.Score += 10;
        StageTimeScript.NoEnemiesOnField=StageTimeScript.NoEnemiesOnField-1;
    }

    private void EnemyMaxHP()
    {
        // MaxHP rises only at exactly level 5, 10, 15, 20 or 25 (42, 47, 52, 57, 62); levels in
        // between or above, such as 12 or 40, use the else value 42.
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 42;
        }
        else if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 47;
        }
        else if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 52;
        }
        else if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 57;
        }
        else if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 62;
        }
        else
        {
            MaxHP = 42;
        }
    }

    /// <summary>
    /// EnemyOnKnockBack lasts 0.1 s and EnemyKnockBack 0.3 s. Both belong to this drone, so they
    /// affect no other drone of this class.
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
    /// Flashes the sprite pale yellow, then white at about 71% alpha, then opaque white, each of
    /// the first two held for 0.1 s.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        //Effect Damage
        Color yellowColor = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = yellowColor;
        yield return new WaitForSeconds(0.1f);
        Color transparentColor = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = transparentColor;
        yield return new WaitForSeconds(0.1f);
        Color whiteColor = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = whiteColor;
    }

    /// <summary>
    /// Draws green wire circles for rangeVision, rangeClose, rangeAttack and rangePersecution in
    /// the Scene view; rangeShoot has no circle.
    /// </summary>
    void OnDrawGizmos()//Edit scenes detail, limited off chase and shoot
    {

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
