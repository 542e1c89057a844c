/*
 * Runs a melee-range shooter enemy on each physics step. It chases the player within a 6.5-unit
 * radius, drives the "Move" animator flag from distance, and fires one projectile with an
 * animation trigger on a 2 s cooldown when the player comes close. Tagged shots entering its
 * trigger lower HP, open a brief immunity window and flash the sprite, then either play a damage
 * sound or schedule defeat. Start scales HP and per-shot damage from PlayerScript.PlayerLevel, and
 * RefreshHP feeds the fraction that the HP bar moves toward. On defeat it spawns particles, may
 * drop an orb or recovery item, and adds to PlayerScript's experience and points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E012A4Script : MonoBehaviour
{
    //ENEMY STATS
    public float enemySpeed = 3f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    /// <summary>
    /// Distance at or under which FixedUpdate moves toward the player; beyond it the "Move" flag is
    /// cleared.
    /// </summary>
    public float rangePersecution = 6.5f;

    //private variables
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    private Transform player;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Phase counter cycled by RandomizeDrop; an orb drops on defeat only while it is 2.
    /// </summary>
    private int i = 0;
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Distance to the player in units, recomputed every physics step.
    /// </summary>
    public float playerPos;

    //ATTACK [BOOL]
    public static bool faceLeft;
    public bool OnRange;
    /// <summary>
    /// Set by Attacking and cleared by CanAttack 2 s later; while true, no new attack starts, but
    /// chasing continues.
    /// </summary>
    public bool Attack;

    /// <summary>
    /// Replaced by EnemyMaxHP only at player levels 5, 10, 15, 20 and 25; otherwise the enemy
    /// starts with 40.
    /// </summary>
    public float MaxHP = 40;
    public float actualHP;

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

    public static bool enemyDefeated;
    /// <summary>
    /// Both flags are raised on each hit. EnemyOnKnockBack drops after 0.1 s and EnemyKnockBack
    /// after 0.3 s.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;

    private float speed = 100;

    //dano recebido de cada tiro
    public float PLD;
    /// <summary>
    /// HP lost to a normal shot, from EnemyMaxHP; at player level 1 it is (1*2+1) - 0.5 = 2.5.
    /// </summary>
    public float PLDamage;

    //referente ao enemyhp
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fraction actualHP / MaxHP that EnemyHPController moves the bar toward.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // Runs before actualHP = MaxHP so the starting HP uses the level-scaled maximum.
        EnemyMaxHP();
        // Global layer setting: collisions between layers 9 and 10 are disabled for the whole
        // scene.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // Since actualHP equals MaxHP here, these steps leave both the fill and its target at 1.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        // "Move" is set true first each step; the checks below can only turn it false. It ends
        // false only when the player is farther than rangePersecution or nearer than rangeClose.
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if(!EnemyOnKnockBack)
        {
            enemySpeed = 3;
        }
        //Range to Persuation Player
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 positPlayer = new Vector2(player.position.x, player.position.y);
            // Step length is enemySpeed * Time.deltaTime, for example 3 * 0.02 = 0.06 units. The
            // chase pauses during knockback or while PlayerScript.ToEvent is not 0.
            Vector2 targetPos = Vector2.MoveTowards(rb2D.position, positPlayer, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(targetPos);
            animator.SetBool("Move", true);
        }
        if (playerPos > rangePersecution)
        {
            animator.SetBool("Move", false);
        }
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
            animator.SetBool("Move", false);
        }
        else
        {
            enemySpeed = 3;
        }
        // Unlike the OnRange approach, the attack fires directly here once the distance is 2 units
        // or less; the Attack flag limits it to one shot per 2 s.
        if (playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }

        // Equal x positions leave the facing as it was. faceLeft is static and therefore shared by
        // all instances.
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

        // One coroutine is started per step; those that see i at 0 advance it, so several may
        // overlap.
        StartCoroutine(RandomizeDrop());

        //randomiza a chance de um item ser spawnado ao matar o inimigo
        Random.Range(0, RandomDrop.Length);
    }

    private void Attacking()
    {
        Attack = true;
        // The animation trigger and the projectile are fired on the same step.
        animator.SetTrigger("E07ATrigger");
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }

    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2);
        Attack = false;
    }

    void CheckMoving()
    {
        if (i == 0 || i == 1)
        {
        }
    }

    /// <summary>
    /// Moves i from 0 to 1 after 1 s, to 2 after another second, and back to 0 after 2 s; a
    /// coroutine that starts with i not 0 ends at once.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if(i == 0)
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
    /// Each contact matches at most one tag. HP drops before CheckHP runs, so the defeat check sees
    /// the new value.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        //SE ATINGIR UMA BALA GATLINGUN
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            // Gatling particles appear where the bullet is, and gatling hits wait for the longer
            // 0.3 s flag.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //SE ATINGIR UMA BALA COMUM
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //SE ATINGIR UMA BALAB PLASMA UZI
        if (col.tag == "BulletB"&& !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //SE ATINGIR UMA BALA BICORE BASICA
        if (col.tag == "BulletC"&& !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //SE ATINGIR UMA BALA BICORE NORMAL B
        if (col.tag == "BulletD"&& !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //SE ATINGIR UMA BALA BICORE FIREBALL
        if (col.tag == "BulletE"&& !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //SE ATINGIR GRANADA NORMAL
        if (col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //SE ATINGIR SPLACHMACHINE
        if (col.tag == "Splash"&& !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Player")
        {
            _ = PlayerScript.OnHG;
        }
    }

    /// <summary>
    /// Each variant subtracts its amount and passes the new fraction to RefreshHP. At level 10,
    /// PLDamage is 20.5, so BulletC removes 29.5 and Splash a flat 22.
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
    /// <summary>
    /// HP at or below 0 schedules EnemyDefeat by string name after 0.1 s; any other hit plays the
    /// damage clip.
    /// </summary>
    public void CheckHP()
    {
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

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// At speed 100, a 0.02 s step allows a fill change of 2, so the bar snaps to its target in one
    /// step. actualHP is then clamped to the range 0 to MaxHP.
    /// </summary>
    private void EnemyHPController()
    {
        //lerp
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        //prevents the HP bar from going beyond the maximum and below the minimum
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
    /// Destroy takes effect at the end of the frame, so the spawns and static score changes after
    /// it still happen.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(this.gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        //exp received
        PlayerScript.LevelExp += 25;
        PlayerScript.LevelPoints += 30;
    }

    //método que determina o HP e dano do enemy escalada com o level do player
    void EnemyMaxHP()
    {
        //pega o level do player e submete na fórmula
        PLD = PlayerScript.PlayerLevel;
        // Example: level 15 gives PLDamage 30.5 and MaxHP (31 * 3) + 9 = 102; level 25 gives 50.5
        // and 51 * 3 + 6 = 159.
        PLDamage = (PLD * 2 + 1) - 0.5f;
        if(PlayerScript.PlayerLevel == 5)       { MaxHP = ((PLDamage + 0.5f) * 3) + 12;}
        if(PlayerScript.PlayerLevel == 10)      { MaxHP = ((PLDamage + 0.5f) * 3) + 10;}
        if(PlayerScript.PlayerLevel == 15)      { MaxHP = ((PLDamage + 0.5f) * 3) + 9;}
        if(PlayerScript.PlayerLevel == 20)      { MaxHP = ((PLDamage + 0.5f) * 3) + 7;}
        if(PlayerScript.PlayerLevel == 25)      { MaxHP = ((PLDamage + 0.5f) * 3) + 6;}
    }

    /// <summary>
    /// Overlapping hits each run their own copy, and whichever finishes first clears the flags.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    /// <summary>
    /// Flash sequence: a reduced-blue tint for 0.1 s, then about 71% opacity for 0.1 s, then plain
    /// opaque white.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>
    /// Editor-only circles for the vision, close and attack radii, drawn around the current
    /// position.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
