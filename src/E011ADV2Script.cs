/*
 * Runs a chase, volley, hit and defeat cycle in which both health and most damage grow with the
 * player's level. Start derives MaxHP from PlayerScript.PlayerLevel through EnemyMaxHP. Each
 * physics step, FixedUpdate eases the HP bar, pursues, sets OnRange, flips and may fire.
 * OnTriggerEnter2D routes each hit tag to a damage method, CheckHP and the knockback and flash
 * coroutines, which share the flags that gate movement and further hits. Damage for bullet tags is
 * PLDamage plus a fixed bonus, while Grenade and Splash stay fixed. Defeat is scheduled by name,
 * spawns effects and pickups, and pays experience and points.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E011ADV2Script : MonoBehaviour
{
    /// <summary>
    /// Found in Start by the Player tag and read every physics step for distance and facing.
    /// </summary>
    private Transform player;
    public float MaxHP = 7f;
    public float enemySpeed = 3f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 3f;
    public float rangePersecution = 5f;
    [SerializeField]
    public SpriteRenderer spriteRenderer;

    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// Lowered by the damage methods and clamped to 0..MaxHP on the following physics step by
    /// EnemyHPController.
    /// </summary>
    public float actualHP;

    private float inicialSpeed = 2f;
    /// <summary>
    /// Multiplied by the step time this gives 2 per 0.02 s step, larger than the bar's 0..1 span,
    /// so the bar snaps to its target in one step.
    /// </summary>
    private float speed = 100f;

    /// <summary>
    /// Cycled 0, 1, 2 by RandomizeDrop; the orb drops on defeat only while it equals 2.
    /// </summary>
    int i = 0;

    public float DropRecovery;

    public float[] RandomDrop;

    public float playerPos;

    public bool Attack;

    public static bool faceLeft;

    public bool OnRange;

    /// <summary>
    /// Static, so shared by all instances of this class and reset in each instance's Start. The
    /// knockback and CanMove flags below are per enemy.
    /// </summary>
    public static bool enemyDefeated = false;
    /// <summary>
    /// Set for 0.1 s per hit; it pauses pursuit and blocks every hit tag but BulletGatlingun.
    /// </summary>
    public bool EnemyOnKnockBack = false;
    /// <summary>
    /// Set for 0.3 s per hit and checked only by the BulletGatlingun branch.
    /// </summary>
    public bool EnemyKnockBack = false;
    public bool CanMove = true;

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
    /// <summary>
    /// Per-hit base damage, 2 × level + 0.5; the bullet damage methods and the MaxHP formula both
    /// build on it.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fraction of MaxHP that the bar eases toward, written only through RefreshHP.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;


    /// <summary>
    /// EnemyMaxHP must run before actualHP is set, since it also computes the PLDamage that the
    /// damage methods use.
    /// </summary>
    private void Start()
    {

        // The layer setting applies to the whole 2D physics world, not to this object alone.
        Physics2D.IgnoreLayerCollision(9, 10, true); //Ignore the collision in X axis between the player and enemy

        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Throws if no object tagged Player exists when Start runs, because FindGameObjectWithTag
        // then returns null.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // Here actualHP equals MaxHP, so the bar starts at 1 and the target matches it.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);

    }

    /// <summary>
    /// Runs every physics step, so Time.deltaTime is the fixed step. OnRange is decided before
    /// Attacking reads it.
    /// </summary>
    void FixedUpdate()
    {

        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);


        //PURSUE PLAYER
        playerPos = Vector2.Distance(player.position, rb2D.position);
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3;
        }
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            // Pursues only inside rangePersecution, outside knockback, with no volley running and
            // PlayerScript.ToEvent at 0. Each step moves at most 3 × step time, 0.06 units at 0.02
            // s, and never past the player.
            Vector2 targetPostion = new Vector2(player.position.x, player.position.y);
            Vector2 enemyMovement = Vector2.MoveTowards(rb2D.position, targetPostion, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(enemyMovement);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 3f;
        }

        //ON RANGE WEAPON AREA TO SHOOT
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // Any distance under rangeAttack counts as in range while ToEvent is 0, inside
            // rangeClose too; at exactly rangeAttack the previous value stays.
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

        //TURN FACE IF PLAYER FACE LEFT ANIMATION
        if (player.position.x < transform.position.x)
        {
            // Scale x is 1 with the player to the left and -1 to the right, and the canvas sign
            // follows. Equal x keeps the last facing, and the static faceLeft is shared by every
            // instance.
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }
        Attacking();
        // Starts a fresh RandomizeDrop each step; only runs begun while i is 0 change it.
        StartCoroutine(RandomizeDrop());
        int RandomNumber = UnityEngine.Random.Range(0, RandomDrop.Length);

    }

    /// <summary>
    /// One projectile at once and one 0.5 s later, then a 3 s lock through CanAttack during which
    /// the enemy does not pursue or fire again.
    /// </summary>
    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Called by string name, so the name must match SpawnProjectil exactly.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());

        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Sets CanMove after 0.5 s, then clears Attack 2.5 s later.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f); //Time to stop the enemy movement when attack
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// A qualifying run moves i to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s
    /// more.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {

            yield return new WaitForSeconds(1);
            i = 1;
            if (i == 1)
            {
                yield return new WaitForSeconds(1);
                i = 2;
                if (i == 2)
                {
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }

    /// <summary>
    /// Every matching tag spawns particles, applies its damage, runs CheckHP, and starts the
    /// knockback and flash coroutines. The knockback flags are set before this method returns,
    /// because a coroutine runs up to its first yield immediately.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {

        // DETECT IF HAS BEEN SHOT BY MACHINEGUN
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            // Particles appear at the bullet itself for this tag; the other tags use PointImpact.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // DETECT IF HAS BEEN SHOT BY HANDGUN
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // DETECT IF HAS BEEN SHOT BY GATLING
        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // DETECT IF HAS BEEN SHOT BY SHOTGUN
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // DETECT IF HAS BEEN SHOT BY METHAMPHETAMINE
        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // DETECT IF HAS BEEN SHOT BY SNIPER RIFLE
        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // DETECT IF HAS BEEN SHOT BY GRENADE
        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // DETECT IF HAS BEEN SHOT BY GRENADE
        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }


        if (col.tag == "Player" && PlayerScript.OnHG != 0)
        {

        }
    }

    public void DownHP()
    {
        // Scales with level: at level 5 PLDamage is 10.5 against a MaxHP of 45, so a Bullet or
        // BulletGatlingun kill takes five hits (45, 34.5, 24, 13.5, 3, then -7.5).
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        // Grenade and Splash ignore level: 25 and 22 at every level, so at level 25 (MaxHP 159) a
        // Grenade needs seven hits.
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 22;
        RefreshHP(actualHP / MaxHP);

    }

    public void DownHPb()
    {
        // PLDamage plus 12: 22.5 at level 5, so two hits bring 45 to exactly 0, which CheckHP
        // counts as defeat.
        actualHP -= PLDamage + 12;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        // PLDamage plus 9; at level 5 that is 19.5.
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        // PLDamage plus 7; at level 5 that is 17.5.
        actualHP -= PLDamage + 7;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        // PLDamage plus 5: 25.5 at level 10, so three hits take MaxHP 73 to -3.5.
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// HP at or below zero schedules EnemyDefeat by name 0.1 s later, so renaming that method
    /// breaks the call silently. Otherwise the damage sound plays.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0f)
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
    /// Stores the bar's target only; EnemyHPController does the easing.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// Moves the bar toward actualState, then clamps actualHP into 0..MaxHP, so the -7.5 left after
    /// a fifth Bullet hit at level 5 is stored as 0.
    /// </summary>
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

    public void EnemyDefeat()
    {
        // Destroy is deferred to the end of the frame, so everything after it in this method still
        // runs.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb spawns only while RandomizeDrop's counter is 2.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // The recovery pickup needs DropRecovery to equal 1 exactly.
        if (DropRecovery == 1f)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Adds 15 experience and 12 points to the player's static totals.
        PlayerScript.LevelExp += 15f;
        PlayerScript.LevelPoints += 12f;
        
    }

    void EnemyMaxHP()
    {

        PLD = PlayerScript.PlayerLevel;

        // Level 5 gives 10.5 and level 10 gives 20.5.
        PLDamage = (PLD * 2) + 1 - 0.5f;


        if (PlayerScript.PlayerLevel == 5f)
        {
            // MaxHP = (PLDamage + 0.5) × 3 + bonus, giving 45, 73, 102, 130 and 159 for levels 5
            // to 25. Only exact matches of those levels change MaxHP; any other level keeps the
            // serialized value, 7 by default.
            MaxHP = ((PLDamage + 0.5f) * 3 ) + 12f;
        }

        if (PlayerScript.PlayerLevel == 10f)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 10f;
        }

        if (PlayerScript.PlayerLevel == 15f)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 9f;
        }

        if (PlayerScript.PlayerLevel == 20f)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 7f;
        }

        if (PlayerScript.PlayerLevel == 25f)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 6f;
        }
    }

    /// <summary>
    /// EnemyOnKnockBack stays true for 0.1 s and EnemyKnockBack for 0.3 s, both starting at the
    /// hit.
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
    /// A 0.2 s yellow then translucent flash that always finishes on opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f); //yellow
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f); //transparent
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f); //white
    }

    /// <summary>
    /// Editor-only circles showing rangeVision, rangeClose and rangeAttack.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }

}
