/*
 * Controls one enemy that walks steadily left, faces the player and takes damage from bullets,
 * with a health bar on its own canvas. Start derives health from the player's level, fills the bar
 * and gives the object a 25-second lifetime. Each physics step moves the body, eases the bar
 * toward its target ratio and starts the drop timer. A bullet trigger calls DownHP and CheckHP and
 * then starts the knockback and colour coroutines. A hit that brings health to zero runs
 * EnemyDefeat 0.1 s later to spawn drops, award experience and destroy the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E016CScript : MonoBehaviour
{
    public float MaxHP = 10f;
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public float enemySpeed = 3.5f;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    /// <summary>
    /// Drop timer phase that RandomizeDrop cycles through 0, 1 and 2; the orb spawns on defeat only
    /// at 2.
    /// </summary>
    int i = 0;
    /// <summary>
    /// EnemyDefeat spawns the recovery drop only when this is exactly 1; this class never writes
    /// it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;

    //States
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    /// <summary>
    /// Static, as is faceLeft, so all instances of this class share one value; Start and CheckHP
    /// reset it to false.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;
    //States Actions
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject DropRecoveryPrefab;
    //Music
    public AudioSource audioSource;
    public AudioClip soundDamage;
    //Collision
    private Transform colPos;
    //Level
    public float PLD;
    //Damage
    public float PLDamage;
    //Range
    public float rangeVision = 9f;
    public float rangeClose = 1f;
    public float rangeShoot = 2f;
    public float rangeAttack = 6f;
    public float rangePersecution = 3.5f;
    //Bar
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target bar fill set by RefreshHP, which EnemyHPController approaches every physics step.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
    //MOB Controller
    private float inicialSpeed = 2f;
    /// <summary>
    /// Bar easing rate per second; with a 0.02 s step it moves up to 2 fill units, more than the
    /// full 0 to 1 range, so each change lands in one step.
    /// </summary>
    private float speed = 100f;
    /// <summary>
    /// EnemyMaxHP has to run before actualHP is set, or health and the bar would start from the
    /// default MaxHP of 10.
    /// </summary>
    void Start()
    {
        // Disables collisions between layers 9 and 10 for the entire physics scene.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        //Level
        EnemyMaxHP();
        //Barr
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Throws when no object carries the Player tag, because transform is read from a null
        // result.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        //Bar
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, (Time.deltaTime * speed));
        EnemyHPBarr.fillAmount = 1;
        // actualHP equals MaxHP at this point, so the bar starts full and RefreshHP sets the same
        // ratio as the easing target.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);

        //Vida
        Destroy(gameObject, 25f);
    }
    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        
        //Barr
        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();
        // Places the health canvas one unit above CanvasPos every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Movement is frozen at speed 0 for the 0.1 s knockback after a hit and runs at 5
        // otherwise.
        if(EnemyOnKnockBack == true)
        {
            enemySpeed = 0f;
        }else if(EnemyOnKnockBack == false)
        {
            enemySpeed = 5f;
        }

        if (EnemyOnKnockBack != true && PlayerScript.ToEvent == 0)
        {
            // The target is one unit left of the current position, so the enemy always heads left;
            // 5 units per second over a 0.02 s step gives a 0.1-unit move, below the 1-unit cap of
            // MoveTowards.
            Vector2 targetX = new Vector2(rb2D.position.x -1, rb2D.position.y);
            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, targetX, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPosition);
            animator.SetBool("Move", true);
        }

        if (playerPos < rangeClose)
        {
            enemySpeed = 0f;
        }else
        {
            enemySpeed = 5f;
        }

        // The sign of the x scale turns the sprite toward the player and is copied to the canvas;
        // equal x positions leave both unchanged.
        if(player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }
        // A timer run starts each physics step, and only runs that see i at 0 on entry change it.
        StartCoroutine(RandomizeDrop());

        Random.Range(0, RandomDrop.Length);
    }
    #region "Attacking"
    /// <summary>
    /// Sets Attack and clears CanMove only when OnRange is true, Attack is false and
    /// PlayerScript.ToEvent is 0.
    /// </summary>
    void Attacking()
    {
        if(OnRange == true && Attack == false)
        {
            if(PlayerScript.ToEvent == 0)
            {
                Attack = true;
                CanMove = false;
            }
        }
    }

    /// <summary>
    /// Re-enables movement after 0.5 s and clears Attack after 3 s in total.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    #endregion

    /// <summary>
    /// Steps i from 0 to 1 after 1 s, to 2 after 1 s more and back to 0 after a further 2 s, for a
    /// 4 s cycle; if i is not 0 on entry the run does nothing.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if(i == 0)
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

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun")
        {
            // Hits are ignored for 0.3 s after each accepted hit while EnemyKnockBack is true.
            if (EnemyKnockBack == false)
            {
                colPos = col.transform;
                Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
                DownHP();
                CheckHP();
                // The coroutine runs up to its first wait within this call, so the hit lock is set
                // before the next trigger can arrive.
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
    }

    #region "Bars"
    /// <summary>
    /// Applies the per-hit damage from EnemyMaxHP; the ratio can go negative here because actualHP
    /// is clamped only in EnemyHPController.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// A kill schedules EnemyDefeat by its method name after 0.1 s, and the 0.3 s hit lock prevents
    /// a second schedule in that gap; a hit that does not kill plays the damage sound instead.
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
    /// Called every physics step; it eases the bar toward actualState and keeps actualHP between 0
    /// and MaxHP.
    /// </summary>
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, (Time.deltaTime * speed));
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
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // The orb appears only when death falls in the i == 2 phase of the drop timer.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // The two level checks are mutually exclusive: level 25 or more gives 20 experience and 15
        // points, below that 15 and 12.
        if(PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.LevelExp += 20f;
            PlayerScript.LevelPoints += 15f;
        }
        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.LevelExp += 15f;
            PlayerScript.LevelPoints += 12f;
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Damage per hit is 2 × level − 0.5, so PLDamage + 0.5 is 2 × level, and MaxHP is that times a
    /// band factor (9, 7, 6, 5, 3, 2 for each five-level band up to 25) plus 1. At level 10, damage
    /// is 19.5 and MaxHP is 121, so seven hits kill.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = 0.5f + (PLD * 2) - 1;
        if(PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + 0.5f) * 9 + 1;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (PLDamage + 0.5f) * 7 + 1;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 6) + 1;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = (PLDamage + 0.5f) * 5 + 1;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 1;
        }
    }
    #endregion

    #region "KnockBacks"
    /// <summary>
    /// Holds the enemy still for 0.1 s and keeps it immune to hits for 0.3 s altogether.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(.1f);
        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(.2f);
        EnemyKnockBack = false;
    }

    /// <summary>
    /// Shows a pale yellow tint, then translucent white, each for 0.1 s, before returning to opaque
    /// white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color yel = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = yel;
        yield return new WaitForSeconds(.1f);
        Color white = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = white;
        yield return new WaitForSeconds(.1f);
        Color white2 = new Color(1,1,1,1);
        spriteRenderer.color = (white2);
    }
    #endregion

    /// <summary>
    /// Editor wire circles for four of the ranges around the enemy.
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
