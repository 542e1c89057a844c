/*
 * Runs a tutorial enemy that does not move, has a fixed 32 HP, shoots when the player is within
 * rangeAttack and is hurt only by projectiles tagged BulletGatlingun. Start sets
 * Stage0Script.E02AInStage to 0 and EnemyDefeat sets it to 1, so that static value reports whether
 * the enemy has been beaten. Each FixedUpdate eases the HP bar, faces the player and may attack.
 * It also refreshes two values that EnemyDefeat reads: the i cycle that gates the orb drop and a
 * random RandomDrop index that gates the recovery drop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class E02ATutorialScript : MonoBehaviour
{
    private Transform player;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;

    /// <summary>
    /// Cycle counter from RandomizeDrop; the orb drops only if it is 2 at defeat.
    /// </summary>
    private int i;

    public float DropRecovery;
    public float[] RandomDrop;

    private float inicialSpeed = 2f;
    public float playerPos;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    public float actualHP;
    public float MaxHP;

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
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target fill fraction for the bar. Start leaves it at the bar's inspector fill, not 1, until
    /// the first hit calls RefreshHP.
    /// </summary>
    private float actualState;
    float speed = 100f;

    public Transform CanvasPos;
    public GameObject CanvasE;

    /// <summary>
    /// Random index into RandomDrop, redrawn every physics step; the recovery drop spawns only when
    /// it is 1 at defeat.
    /// </summary>
    public float test;

    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // Sets a fixed MaxHP of 32 before actualHP copies it.
        EnemyMaxHP();
        // Marks the enemy as present; EnemyDefeat sets the value to 1.
        Stage0Script.E02AInStage = 0;

        // Turns off collisions between layers 9 and 10 for the whole scene.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        // Bar ends full; actualState keeps the bar's starting fill, so EnemyHPController eases
        // toward it if that differs from 1.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = "" + MaxHP;

        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);


        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Fires only within rangeAttack (2 by default), outside an attack cycle and while
        // PlayerScript.ToEvent is 0.
        if (playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }

        //When the player go to the right...the enemies will face right.
        //And when the player go to the left...the enemies will face left.
        if (player.position.x < transform.position.x)
        {
            // Equal x matches neither branch, so the enemy keeps its previous facing.
            transform.localScale = new Vector3(1f, 1f, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        // Starts a coroutine every step; only those that begin while i is 0 advance the cycle.
        StartCoroutine(RandomizeDrop());

        // Integer Random.Range excludes the upper bound, so a three-element array yields 0, 1 or
        // 2.
        int indx = Random.Range(0, RandomDrop.Length);
        test = indx;
    }

    /// <summary>
    /// Sets the animator trigger and fires one projectile; Attack blocks repeats until CanAttack
    /// clears it 2 s later.
    /// </summary>
    void Attacking()
    {
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }

    /// <summary>
    /// Moves i from 0 to 1 to 2 over 2 s and holds 2 for a further 2 s before resetting.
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

    void OnTriggerEnter2D(Collider2D col)
    {
        // Only the gatling tag hurts this enemy, and only outside the 0.1 s EnemyOnKnockBack
        // window.
        if (col.tag == "BulletGatlingun" && EnemyOnKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    /// <summary>
    /// Each hit removes PLDamage, e.g. 6.5 at player level 3, so 32 HP takes five hits.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;
        // At zero or below, defeat is delayed 0.1 s; otherwise the damage sound plays.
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
    /// Eases the fill toward actualState and clamps actualHP to 0–MaxHP after the fact.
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
    public void EnemyDefeat()
    {
        // Destroy is deferred to the end of the frame, so everything below still runs.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (test == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Rewards: 25 experience and 29 points from level 25, otherwise 18 and 15.
        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.LevelExp += 25;
            PlayerScript.LevelPoints += 29;
        }
        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.LevelExp += 18;
            PlayerScript.LevelPoints += 15;
        }
        Stage0Script.E02AInStage = 1;
    }
    void EnemyMaxHP()
    {
        // PLDamage is 2 × level + 0.5, e.g. level 3 gives 6.5.
        PLDamage = (((PLD * 2) + 1) - 0.5f);
        MaxHP = 32;
    }
    /// <summary>
    /// 0.1 s window that blocks hits, nested in a 0.3 s EnemyKnockBack window that nothing here
    /// reads.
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
    /// Yellow tint, then partly transparent white, for 0.1 s each, then back to opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color Yellow = new Color(1, 1, 0.6666667f, 1);
        spriteRenderer.color = Yellow;
        yield return new WaitForSeconds(0.1f);
        Color HalfTransparent = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = HalfTransparent;
        yield return new WaitForSeconds(0.1f);
        Color Normal = new Color(1, 1, 1, 1);
        spriteRenderer.color = Normal;
    }
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
