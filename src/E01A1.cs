/*
 * Runs one 2D enemy that chases, shoots at and takes damage from the object tagged Player. Start
 * must run first: it scales MaxHP and PLDamage to PlayerScript.PlayerLevel, fills the health bar
 * and finds the player. Each physics step then eases the bar toward actualState, measures
 * playerPos, chases inside rangePersecution, sets OnRange and turns to face the player. A trigger
 * hit from a BulletGatlingun removes PLDamage, starts a 0.3 s window in which further hits are
 * ignored and flashes the sprite. At zero HP, EnemyDefeat runs 0.1 s later to spawn drops, credit
 * PlayerScript and destroy the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E01A1 : MonoBehaviour
{
    /// <summary>
    /// Replaced in Start by EnemyMaxHP, so this inspector value only holds until then.
    /// </summary>
    public float MaxHP = 10;
    /// <summary>
    /// Rewritten to 0 or 2.5 on every physics step, so an inspector value here does not last.
    /// </summary>
    public float enemySpeed = 3;
    public float rangeVision = 5;
    public float rangeClose = 1;
    public float rangeShoot = 1;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 2.5f;
    float inicialSpeed = 2;
    /// <summary>
    /// Rate per second at which the bar fill moves toward actualState; at 100 and a 0.02 s step it
    /// moves 2 per step, so any gap in the 0 to 1 range closes in one step.
    /// </summary>
    float speed = 100;
    Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    /// <summary>
    /// Phase of the drop cycle advanced by RandomizeDrop (0, 1 or 2); EnemyDefeat spawns an orb
    /// only when it is 2.
    /// </summary>
    int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated belong to the class, not the object; the other flags belong to
    /// each enemy, so one enemy being hit or attacking changes only its own.
    /// </summary>
    public static bool faceLeft = false;
    public bool OnRange = false;
    public bool Attack = false;
    public static bool enemyDefeated = false;
    public bool EnemyOnKnockBack = false;
    public bool EnemyKnockBack = false;
    public bool CanMove = false;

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

    public float PLD; //Nivel Jugador
    /// <summary>
    /// HP taken off per bullet hit, derived from the player level in EnemyMaxHP.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fill fraction (actualHP over MaxHP) that EnemyHPController moves the bar toward.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;
    void Start()
    {
        // Physics2D layer settings are global, so this affects every object on layers 9 and 10,
        // not just this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Runs before actualHP is set so the enemy starts at the level-scaled maximum.
        EnemyMaxHP();

        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // If no object carries the Player tag, the lookup gives null and the .transform access
        // throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;
        // Start leaves the bar full and actualState at 1, so EnemyHPController has nothing to
        // animate until the first hit.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;

        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Speed is set here so that the chase below uses 2.5 whenever knockback is off.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if(EnemyOnKnockBack == false)
        {
            enemySpeed = 2.5f;
        }

        // At 2.5 units per second and a 0.02 s step the enemy moves 0.05 units per step toward the
        // player's exact position; ToEvent being nonzero freezes the chase.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 2.5f;
        }

        // With the defaults, 1.2 units away gives true and 1.6 gives false; exactly 1.5, or inside
        // 1.5 while ToEvent is nonzero, falls through to the last branch and leaves OnRange
        // unchanged unless the distance is under rangeClose.
        if (playerPos <rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;
        }
        else if(playerPos >rangeAttack)
        {
            OnRange = false;
        }
        else if(playerPos < rangeClose)
        {
            OnRange = false;
        }

        // Equal x positions match neither branch, so the previous facing is kept; faceLeft is
        // static, so it ends up holding whichever enemy updated last.
        if (player.position.x < transform.position.x)
        {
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
        // A new coroutine starts every step; one that starts while i is not 0 ends at once.
        StartCoroutine(RandomizeDrop());
        int g = UnityEngine.Random.Range(0, RandomDrop.Length);
    }
    /// <summary>
    /// Fires one projectile now and a second after 0.5 s, then blocks movement and repeat attacks
    /// until CanAttack clears them.
    /// </summary>
    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke finds the method by its string name, so renaming SpawnProjectil requires
            // changing this string.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }
    void SpawnProjectil()
    {
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation); 
    }
    /// <summary>
    /// Movement is blocked for 0.5 s, and Attack stays true for 3 s in all, which is both the
    /// attack cooldown and the time the chase in FixedUpdate is paused.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;

    }
    /// <summary>
    /// When i starts at 0, it becomes 1 after 1 s, 2 after another 1 s and 0 after 2 more, so a
    /// kill lands in the orb phase for part of each cycle.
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
    void OnTriggerEnter2D(Collider2D col)
    {
        // The EnemyKnockBack check ignores bullets during the 0.3 s after a hit.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // HP is lowered before CheckHP so the check sees the new value.
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    /// <summary>
    /// At player level 3, 61 HP minus 5.5 leaves 55.5, and the bar target becomes 55.5 / 61, about
    /// 0.91.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);

    }
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            // A 0.1 s delay is shorter than the 0.3 s hit block, so later bullets cannot schedule
            // a second EnemyDefeat.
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
    /// Eases the bar each step and clamps actualHP to the range 0 to MaxHP; the clamp happens after
    /// DownHP has already sent its fraction to RefreshHP.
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

    /// <summary>
    /// Spawns effects and drops at their anchor transforms, credits 15 experience and 12 points to
    /// the static PlayerScript totals, then destroys the object.
    /// </summary>
    public void EnemyDefeat()
    {
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // Compared exactly with 1; any other value gives no recovery drop.
        if (DropRecovery ==1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation); 
        }
        PlayerScript.LevelExp += 15f;
        PlayerScript.LevelPoints += 12;
        UnityEngine.Object.Destroy(gameObject);
    }

    void EnemyMaxHP()
    {
        //Formula vida del enemigo*************************************
        PLD = PlayerScript.PlayerLevel;
        // PLDamage works out to 2 times the level minus 0.5; at level 3 that is 5.5, so MaxHP = 6
        // * 10 + 1 = 61, which takes 12 hits; at level 25 it is 49.5 and 50 * 2 + 1 = 101, which
        // takes 3 hits.
        PLDamage = 0.5f + (PLD * 2) - 1;

        if(PlayerScript.PlayerLevel <5)
        {
            MaxHP = (PLDamage + 0.5f) * (20 - 10)+ 1;

        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (PLDamage + 0.5f) * (20-13) + 1;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = (PLDamage + 0.5f) * (20 -14) + 1;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = (PLDamage + 0.5f) * (20 - 15) + 1;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = (PLDamage + 0.5f) * (20 -17) + 1;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage + 0.5f) * (20 - 18) + 1;
        }
        //*************************************************************
    }
    /// <summary>
    /// Movement resumes after 0.1 s, while hits stay blocked until 0.3 s after the hit.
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
    /// Tints, fades, then restores the sprite over 0.2 s, which fits inside the 0.3 s hit block, so
    /// flashes never overlap.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        //up to Yellow
        Color toRedColor = new Color(1, 1, 0.6666667f, 1);
        spriteRenderer.color = toRedColor;
        yield return new WaitForSeconds(0.1f);
        //to transparent
        Color toWhiteColor = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = toWhiteColor;
        yield return new WaitForSeconds(0.1f);
        //to Normal
        Color toNormalColor = new Color(1, 1, 1, 1);
        spriteRenderer.color = toNormalColor;
    }

    /// <summary>
    /// Editor-only drawing of the ranges around the enemy; it has no effect on gameplay.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }

}
