/*
 * Controls one enemy that advances along negative x, mirrors itself toward the player, and keeps
 * an HP bar on a canvas one unit above CanvasPos. Start derives MaxHP and per-hit damage from
 * PlayerScript.PlayerLevel, sets all per-enemy flags, and arranges for the object to be destroyed
 * after 25 seconds even if it is never hit. FixedUpdate handles movement, facing, and easing the
 * bar. A trigger from a BulletGatlingun object runs DownHP and then CheckHP, which plays a damage
 * sound or schedules EnemyDefeat, and starts the knockback and color-flash coroutines. EnemyDefeat
 * spawns drops depending on i and DropRecovery, adds rewards to PlayerScript, and destroys the
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E016Script : MonoBehaviour
{
    public float MaxHP = 10;
    public float enemySpeed = 3.5f;
    public float rangeVision = 9f;
    public float rangeClose = 1f;

    public float rangeShoot = 2f;
    public float rangeAttack = 6f;
    public float rangePersecution = 3.5f;
    private float inicialSpeed = 2f;
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP = 0f;
    private float speed = 100;
    int i;
    public float playerPos, DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// faceLeft and enemyDefeated are static and shared by every live instance; the other flags
    /// belong to each enemy, so knockback stops only the enemy that was hit.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange, Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack, EnemyKnockBack;
    public bool CanMove;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject DropRecoveryPrefab;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;
    public float PLD, PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;
    // Start is called before the first frame update
    void Start()
    {
        // Makes layers 9 and 10 ignore each other globally in 2D physics; the setting outlives
        // this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // And instantiate actualHP like the same number like MaxHP
        EnemyMaxHP();
        // Order matters here: EnemyMaxHP has already overwritten MaxHP, so actualHP starts at the
        // level-scaled value.
        actualHP = MaxHP;
        // Take the rb2d float
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // enemyDefeated value is false because enemy is living, he need a for HP for be defeated
        enemyDefeated = false;
        // The enemy can't have the knock back when he spawned
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // player is looked up once by tag, so an object tagged Player must be present at spawn
        // time.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;

        // actualHP equals MaxHP at this point, so the bar ends full and actualState is set to the
        // same value of 1.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
        // Destroy this gameObject for dont count in the HUD
        Destroy(gameObject, 25);

    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = this.MaxHP.ToString();

        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // This resets enemySpeed every step: 0 during the 0.1 s knockback phase, otherwise 5.
        if (EnemyOnKnockBack == true) {
            enemySpeed = 0;
        } else if (EnemyOnKnockBack == false) {
            enemySpeed = 5;
        }

        if (EnemyOnKnockBack == false && PlayerScript.ToEvent == 0)
        {
            // The walk target sits one unit further along negative x each step, so the enemy keeps
            // moving left regardless of where the player is, about 0.1 units per 0.02 s step at
            // speed 5.
            Vector2 walk = new Vector2(rb2D.position.x - 1f, rb2D.position.y);

            Vector2 newPostion = Vector2.MoveTowards(rb2D.position, walk, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPostion);
            animator.SetBool("Move", true);
        }

        if (playerPos < rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 5f;
        }

        // The player being to the left gives x scale 1, and being to the right gives −1. With
        // equal x positions nothing changes. The canvas x scale changes sign with the body.
        if (player.position.x < this.transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > this.transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        // Starts another RandomizeDrop every physics step; coroutines that begin while i is not 0
        // end at once without waiting.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    void Attacking()
    {
        // An attack requires OnRange, no attack already running, and PlayerScript.ToEvent equal to
        // 0. It sets Attack and clears CanMove.
        if (OnRange == true && Attack == false)
        {
            if (PlayerScript.ToEvent == 0)
            {
                Attack = true;
                CanMove = false;
            }
        }
    }

    /// <summary>
    /// Restores CanMove after 0.5 s and clears Attack 3 s after the start, so another attack cannot
    /// begin sooner.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// i goes 0 → 1 after 1 s, 1 → 2 after another 1 s, and 2 → 0 after 2 s more. If the enemy dies
    /// while i is 2, the orb is dropped.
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

    private void OnTriggerEnter2D(Collider2D col) // If he get hit by the player, he get knock back and receive damage
    {
        // Each accepted hit sets EnemyKnockBack for 0.3 s, so overlapping bullets in that window
        // deal no damage.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }
    }
    public void DownHP()
    {
        // Damage per hit is PLDamage from EnemyMaxHP. For example, at level 10 it is 19.5 against
        // 121 MaxHP, so 7 hits are needed.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;
        // Uses a 0.1 s Invoke delay. Because hits are blocked for 0.3 s after each one, this
        // branch cannot run twice before EnemyDefeat fires.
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

    public void RefreshHP(float healthPercentage) { actualState = healthPercentage; }
    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // With speed 100 the MoveTowards step is at least 1 for deltaTime ≥ 0.01 s, so the
            // fill reaches actualState in a single call.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // Keeps actualHP within 0 to MaxHP; DownHP alone can leave it negative until this runs on
        // the next step.
        if(actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if(actualHP < 0)
        {
            actualHP = 0;
        }
    }

    public void EnemyDefeat()
    {
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Exactly one of these two blocks applies: level 25 and up earns 20 exp and 15 points, and
        // lower levels earn 15 exp and 12 points.
        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.LevelExp += 20;
            PlayerScript.LevelPoints += 15;
        }
        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.LevelExp += 15;
            PlayerScript.LevelPoints += 12;
        }
        Destroy(gameObject);
    }

    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // PLDamage = 2 × level − 0.5, so MaxHP = 2 × level × factor + 1. For example, level 1
        // gives 1.5 damage and 19 HP.
        PLDamage = 0.5f + ((PLD * 2) - 1);
        // The bands split the level range without overlap, giving the factors 9, 7, 6, 5, 3, and 2
        // as the level rises.
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + 0.5f) * 9 + 1;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (PLDamage + 0.5f) * 7 + 1;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = (PLDamage + 0.5f) * 6 + 1;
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
    IEnumerator OutOfKnockBack()
    {
        // Walking stops for 0.1 s, and incoming hits are ignored for 0.3 s in total.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()
    {
        // Briefly tints the sprite with a reduced blue channel, then dims it to alpha 180/255,
        // then restores the normal color, at 0.1 s per stage.
        spriteRenderer.color = new Color(1f, 1f, 170f/255f, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 180f/255f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Draws the four range radii as green wire spheres in the Scene view.
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
