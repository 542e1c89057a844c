/*
 * Controls a single enemy on every physics step: it finds the Player-tagged object, closes in
 * within rangePersecution while not firing, turns toward it and, inside rangeAttack, shoots two
 * projectiles half a second apart, then cannot shoot again until 3 s have passed. Incoming trigger
 * contacts are matched by tag to a damage amount, and each hit starts a brief knockback that stops
 * movement and ignores further hits. Health changes update a target fraction that the HP bar fill
 * follows each tick. Start prepares MaxHP, damage and the player reference that FixedUpdate uses.
 * Reaching zero health destroys the enemy, may spawn drops and grants experience and points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Enemy that chases the player, fires projectiles at it and takes damage by weapon tag. Each
/// instance keeps its own state flags; only faceLeft and enemyDefeated are static and shared.
/// </summary>
public class E011AHV2Script : MonoBehaviour
{
    /// <summary>
    /// Overwritten in Start by the Player-tagged object, so an Inspector value here has no effect.
    /// </summary>
    [SerializeField] private Transform player;

    [SerializeField] public SpriteRenderer spriteRenderer;
    
    [Header("Animaciones")]
    [SerializeField] public Animator animator;

    [SerializeField] public Rigidbody2D rb2D;

    [SerializeField] public Collider2D colaider;

    /// <summary>
    /// EnemyMaxHP replaces this default for player levels 5, 10, 15, 20 and 25; any other level
    /// keeps 7 or the Inspector value.
    /// </summary>
    [Header("Vida")]
    [SerializeField] public float MaxHP = 7;

    /// <summary>
    /// Lowered by each hit. EnemyHPController keeps it within 0..MaxHP on every tick.
    /// </summary>
    [SerializeField] public float actualHP;

    [Header("Movilidad de Enemigo")]
    public float enemySpeed = 3f;

    [Header("Rango del Enemigo")]
    public float rangeVision = 6.0f;

    public float rangeClose = 1.0f;

    public float rangeShoot = 1f;
    
    public float rangeAttack = 3f;

    public float rangePersecution = 5f;

    [SerializeField] private float inicialSpeed = 2f;

    /// <summary>
    /// Phase counter for the drop cycle. EnemyDefeat spawns an orb only while it reads 2.
    /// </summary>
    private int i;

    /// <summary>
    /// Checked for exactly 1 when the enemy dies. Nothing in this class sets it, so it comes from
    /// the Inspector.
    /// </summary>
    [Header("Recovery Drop")]
    public float DropRecovery;
    public float[] RandomDrop;

    /// <summary>
    /// The distance from this body to the player, refreshed every FixedUpdate.
    /// </summary>
    [Header("OnRange")]
    public float playerPos;
    /// <summary>
    /// Shared by all instances, so the last enemy to update decides its value.
    /// </summary>
    public static bool faceLeft;
    
    public bool OnRange;

    /// <summary>
    /// Set on the first shot and cleared by CanAttack after 3 s. While it is true, the enemy stands
    /// still and fires no new volley.
    /// </summary>
    public bool Attack;

    public static bool enemyDefeated;

    /// <summary>
    /// Holds for 0.1 s after a hit, zeroing speed, stopping the chase and blocking hits other than
    /// BulletGatlingun.
    /// </summary>
    public bool EnemyOnKnockBack = false;

    /// <summary>
    /// Holds for 0.3 s after a hit and is the only gate on BulletGatlingun hits.
    /// </summary>
    public bool EnemyKnockBack = false;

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
    /// <summary>
    /// Per-hit base damage, player level × 2 + 0.5. For example, level 10 gives 20.5.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fraction between 0 and 1 that the bar fill is moved toward.
    /// </summary>
    private float actualState;
    private float speed = 100f;

    public Transform CanvasPos;
    public GameObject CanvasE;

    /// <summary>
    /// EnemyMaxHP runs first so that MaxHP is final before actualHP and the bar ratio are derived
    /// from it.
    /// </summary>
    void Start()
    {
        // Changes a global layer-collision rule for layers 9 and 10, and every enemy that starts
        // sets it again.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

        // Apart from the static enemyDefeated, these flags belong to each instance, so this
        // resets them for this enemy only.
        enemyDefeated = false;

        EnemyOnKnockBack = false;

        EnemyKnockBack = false;

        CanMove = true;

        Attack = false;

        // Fails at .transform when no object is tagged Player.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed); 

        EnemyHPBarr.fillAmount = 1f;
        // The ratio is 1 here because actualHP was just set to MaxHP.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Runs on the physics clock, where Time.deltaTime reports the fixed step.
    /// </summary>
    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Keeps the canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y+1f);

        playerPos = Vector2.Distance(player.position, rb2D.position);

       // The chase below moves at this speed: 3, or 0 while the 0.1 s knockback lasts.
       if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3;
        }

        // Pasivo
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            // Chasing needs the player within rangePersecution, no knockback, no volley in
            // progress, and PlayerScript.ToEvent at 0. With a 0.02 s step, it advances 0.06 units
            // per tick straight at the player.
            Vector2 targetPos = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, targetPos, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(newPos);
        }

        // Agresivo
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3f;
        }
        
        // Onrange
        
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // Below 3 units with ToEvent 0, OnRange becomes true, and above 3 it becomes false. In
            // the remaining cases it turns false only below rangeClose: 0.5 units with ToEvent 1
            // clears it, while 2 units with ToEvent 1 leaves it unchanged.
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

        if (player.position.x < transform.position.x)
        {
            // A positive x scale means facing left. Equal x positions leave the facing as it was.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;

            // Gives the canvas an x scale of the same sign as the body's.
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;

            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        // Must follow the range checks, because it acts on the OnRange just computed.
        Attacking();
        // A coroutine starts every tick, but any that sees i other than 0 finishes immediately.
        StartCoroutine(RandomizeDrop());
        float index = Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Starts a volley only when in range, idle and with ToEvent at 0. The second shot comes 0.5 s
    /// later through Invoke, which looks the method up by its name string.
    /// </summary>
    private void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack());
        }
    }

    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Movement is allowed again after 0.5 s, and the next volley after 3 s in total.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Steps i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s. Several
    /// coroutines started during the 0 phase interleave their writes, so the orb chance depends on
    /// timing.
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
    /// Only the branch matching the collider's tag runs. Each one applies its damage, calls
    /// CheckHP, and starts knockback and the color flash.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            // Only the Gatling branch spawns particles at the bullet's position rather than at
            // PointImpact.
            colPos = col.transform;

            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            DownHP();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // These two weapons use flat damage, 25 for Grenade and 22 for Splash, independent of
        // level.
        if (col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Splash" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    /// <summary>
    /// For example, at level 10 with MaxHP 73, one hit leaves 52.5 and a target fraction of about
    /// 0.72.
    /// </summary>
    public void DownHP()
    {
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
        actualHP -= 22;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// The lettered bullets add 12, 9, 7 or 5 to the level damage. BulletE at level 10 deals 25.5.
    /// </summary>
    public void DownHPb()
    {
        actualHP -= PLDamage + 12;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= PLDamage + 7;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        // The static flag is shared by every enemy of this class.
        enemyDefeated = false;

        // Defeat is scheduled 0.1 s later through Invoke by name; any surviving hit plays
        // soundDamage instead.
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

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// A step of 100 × 0.02 = 2 per tick exceeds the full fill range, so the bar snaps to its
    /// target. The clamps after it keep actualHP within 0..MaxHP.
    /// </summary>
    private void EnemyHPController()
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
    /// The object is removed only at the end of the frame, so every line after Destroy still
    /// executes.
    /// </summary>
    public void EnemyDefeat()
    {
        //  Destroy particules activator
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // Spawns an orb only when the drop cycle happens to be at phase 2.
        if (i == 2)
        {
        Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Grants 15 experience and 12 points through PlayerScript's static fields.
        PlayerScript.LevelExp += 15;
        PlayerScript.LevelPoints += 12;
    }

    /// <summary>
    /// Shows the vision, close and attack radii in the editor, but not rangePersecution.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }

    /// <summary>
    /// Level 15 gives PLDamage 30.5 and MaxHP (31 × 3) + 9 = 102. Level 25 gives 50.5 and 159.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;

        PLDamage = PLD * 2f + 1f - 0.5f; 

        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f)*3) + 12;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
        MaxHP = ((PLDamage + 0.5f)*3) + 10;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
        MaxHP = ((PLDamage + 0.5f)*3) + 9;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
        MaxHP = ((PLDamage + 0.5f)*3) + 7;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
        MaxHP = ((PLDamage + 0.5f)*3) + 6;
        } 

    }

    /// <summary>
    /// Every hit starts another run, and each run resets the two flags on its own schedule.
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
    /// Flashes the sprite for 0.2 s, first with a blue-reduced tint, then partly transparent white,
    /// finally fully opaque white.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {
        Color etiqueta = new Color(1, 1, 0.6666667f);
        spriteRenderer.color = etiqueta;

        yield return new WaitForSeconds(0.1f);

        Color etiqueta2 = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = etiqueta2;

        yield return new WaitForSeconds(0.1f);

        Color etiqueta3 = new Color(1, 1, 1, 1);
        spriteRenderer.color = etiqueta3;
    }

}
