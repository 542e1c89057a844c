/*
 * Runs one 2D enemy that chases the object tagged Player, fires projectiles at it and can be shot
 * down. Start scales MaxHP and PLDamage to PlayerScript.PlayerLevel, finds the player and fills
 * the health bar; it must run before FixedUpdate uses them. Each physics step updates the bar,
 * measures playerPos, chases within rangePersecution, sets OnRange and faces the player, then
 * calls Attacking, which fires whenever OnRange holds and the 3 s cooldown has passed. A trigger
 * hit from a BulletGatlingun removes PLDamage and ignores further hits for 0.3 s; at zero HP,
 * EnemyDefeat runs 0.1 s later to spawn drops and credit PlayerScript.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E01AAV2Script : MonoBehaviour
{
    /// <summary>
    /// Overwritten in Start by EnemyMaxHP, so this default only matters before then.
    /// </summary>
    public float MaxHP = 7;
    /// <summary>
    /// FixedUpdate resets this to 0 or 2.5 on every step, so the inspector value does not persist.
    /// </summary>
    public float enemySpeed = 2.5f;
    public float rangeVision = 5;
    public float rangeClose = 1;
    public float rangeShoot = 1;
    public float rangeAttack = 1.5f;
    /// <summary>
    /// Chase radius, compared with playerPos; with the defaults, the order is rangeClose 1, then
    /// rangeAttack 1.5, then this 3.5.
    /// </summary>
    public float rangePersecution = 3.5f;
    float inicialSpeed = 2;
    /// <summary>
    /// Units per second for the bar fill; at 100 and a 0.02 s step it moves 2 per step, enough to
    /// cover the whole 0 to 1 range at once.
    /// </summary>
    float speed = 100;
    Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    /// <summary>
    /// Drop phase (0, 1 or 2) cycled by RandomizeDrop; the orb drops only when it is 2 at the
    /// moment of defeat.
    /// </summary>
    int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are shared by all instances of this class; the other flags are
    /// per instance, so a hit or attack on one does not affect the others.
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
    /// Damage taken per bullet, set from the player level by EnemyMaxHP.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction for the health bar, written by RefreshHP.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;
    void Start()
    {
        // Changes a global Physics2D setting, so it affects every object on layers 9 and 10.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        EnemyMaxHP();

        // Comes after EnemyMaxHP so the enemy starts at the scaled maximum.
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // The .transform access throws if no object has the Player tag.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;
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

        // Restores 2.5 whenever knockback ends, so the chase below always runs at that speed.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if(EnemyOnKnockBack == false)
        {
            enemySpeed = 2.5f;
        }

        // The enemy moves 0.05 units per 0.02 s step toward the player's exact position, and stops
        // while it is knocked back, while Attack is true or while ToEvent is nonzero.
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

        // Defaults: 1.2 units gives true and 1.6 gives false; exactly 1.5, or a nonzero ToEvent
        // inside range, reaches the last branch, which only clears OnRange under rangeClose and
        // otherwise keeps its old value.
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

        // Facing is left alone when the x positions match; faceLeft is static and reflects the
        // last enemy to update.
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
        // Attacking runs after OnRange has been updated in this step, so a shot uses this step's
        // distance.
        Attacking();
        // Starts a coroutine every step; those begun while i is nonzero finish immediately.
        StartCoroutine(RandomizeDrop());
        int g = UnityEngine.Random.Range(0, RandomDrop.Length);
    }
    /// <summary>
    /// Shoots twice, 0.5 s apart, and sets Attack so that neither this method nor the chase runs
    /// again until CanAttack resets it.
    /// </summary>
    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The method is looked up by this string, so it must match the name SpawnProjectil.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }
    void SpawnProjectil()
    {
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation); 
    }
    /// <summary>
    /// CanMove returns after 0.5 s; Attack clears after 3 s in all, which sets the firing interval.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;

    }
    /// <summary>
    /// Starting from 0, i moves to 1 after 1 s, to 2 after 2 s and back to 0 after 4 s.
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
        // While EnemyKnockBack is true, bullets pass without effect.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // DownHP comes first so CheckHP tests the reduced HP.
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    /// <summary>
    /// At level 3, a hit takes 6.5 from 106, leaving 99.5, and the bar target becomes about 0.94.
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
            // The 0.1 s delay falls inside the 0.3 s hit block, so only one EnemyDefeat is queued
            // per kill by bullets.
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
    /// Moves the bar toward actualState and clamps actualHP to the range 0 to MaxHP; RefreshHP
    /// received its fraction before this clamp ran.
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
    /// Unity destroys the object at the end of the frame, so the spawns and rewards after this call
    /// still run.
    /// </summary>
    public void EnemyDefeat()
    {
        UnityEngine.Object.Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // Needs exactly 1; any other value skips the recovery drop.
        if (DropRecovery ==1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Adds to static totals on PlayerScript, so the gain is the same for every instance.
        PlayerScript.LevelExp += 15f;
        PlayerScript.LevelPoints += 12;
    }

    void EnemyMaxHP()
    {
        //Formula vida del enemigo*************************************
        PLD = PlayerScript.PlayerLevel;
        // PLDamage works out to 2 times the level plus 0.5; at level 3 that is 6.5, and MaxHP = 7
        // * 15 + 1 = 106, which takes 17 hits; at level 25 it is 50.5, and 51 * 2 + 1 = 103, which
        // takes 3 hits.
        PLDamage = (PLD * 2) + 1 - 0.5f;

        if(PlayerScript.PlayerLevel <5)
        {
            MaxHP = (PLDamage + 0.5f) * (22 - 7)+ 1;


        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (PLDamage + 0.5f) * (22 - 12) + 1;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = (PLDamage + 0.5f) * (22 - 13) + 1;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = (PLDamage + 0.5f) * (22 - 15) + 1;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = (PLDamage + 0.5f) * (22 - 17) + 1;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage + 0.5f) * (22 - 20) + 1;
        }
        //*************************************************************
    }
    /// <summary>
    /// The enemy is held still for 0.1 s, and hits are ignored for 0.3 s.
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
    /// The three colour steps take 0.2 s in all, inside the 0.3 s hit block, so two flashes cannot
    /// run at once.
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
    /// Shown only in the editor; it draws the ranges around the enemy's position.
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
