/*
 * Drives one enemy that walks toward negative x at a fixed pace, turns to face the player, shows a
 * world-space HP bar, and takes damage from trigger hits by objects tagged BulletGatlingun. Start
 * sizes MaxHP and the per-hit damage from PlayerScript.PlayerLevel, fills the bar, and schedules
 * the object's own destruction after 25 seconds. Each physics step, FixedUpdate moves the body
 * unless a knockback is running or PlayerScript.ToEvent is nonzero, and eases the bar toward
 * actualState. A hit goes through DownHP, which lowers actualHP and sets actualState, and then
 * CheckHP, which either plays the damage sound or schedules EnemyDefeat, while knockback and flash
 * coroutines run alongside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E016HScript : MonoBehaviour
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
    /// faceLeft and enemyDefeated are static and shared by every instance; the other flags belong to
    /// each enemy, so a hit freezes movement and blocks hits on that enemy only until its knockback ends.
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
        // Turns off collisions between physics layers 9 and 10 for the whole scene, not just for
        // this object.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // And instantiate actualHP like the same number like MaxHP
        EnemyMaxHP();
        // EnemyMaxHP must run before this line, because it replaces the inspector MaxHP before
        // actualHP copies it.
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
        // An object tagged Player must exist when this enemy starts, because player is read every
        // physics step after this.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;

        // A fresh enemy has actualHP equal to MaxHP, so the bar starts at 1 and actualState
        // matches it, leaving EnemyHPController nothing to animate.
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

        // During the first 0.1 s of a knockback the speed drops to 0; otherwise it is reset to 5
        // every step, overriding the inspector value.
        if (EnemyOnKnockBack == true) {
            enemySpeed = 0;
        } else if (EnemyOnKnockBack == false) {
            enemySpeed = 5;
        }

        if (EnemyOnKnockBack == false && PlayerScript.ToEvent == 0)
        {
            // The target is always one unit to the left of the current position, so MoveTowards
            // advances enemySpeed × deltaTime along negative x. At speed 5 and a 0.02 s step, that
            // is 0.1 units.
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

        // A positive x scale is used when the player is to the left. If both x positions are
        // exactly equal, neither branch runs and the last facing stays. faceLeft is static, so
        // whichever enemy updates last sets it.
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

        // A new RandomizeDrop coroutine starts every physics step, but only the ones that begin
        // while i is 0 change i.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    void Attacking()
    {
        // An attack starts only when OnRange is set, no attack is running, and
        // PlayerScript.ToEvent is 0. CanMove stays false until CanAttack restores it.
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
    /// After 0.5 s movement is allowed again; after 3 s total this enemy's Attack flag clears so
    /// another attack may start.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Moves the counter i from 0 to 1 after one second, to 2 after two seconds, and back to 0
    /// after four. EnemyDefeat drops the orb only if i is 2 at that moment, which is the window
    /// between two and four seconds into a cycle.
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
        // OutOfKnockBack sets EnemyKnockBack before its first yield, so as soon as this handler
        // returns, further bullets are ignored for 0.3 s.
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
        // PLDamage comes from EnemyMaxHP. At player level 1 it is 1.5, so a 19 HP enemy needs 13
        // hits.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;
        // Defeat is delayed by 0.1 s. The 0.3 s hit block outlasts that delay, so a second hit
        // cannot schedule the defeat again.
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
        // speed is 100, so any deltaTime of 0.01 s or more gives a step of at least 1, which
        // covers the whole 0 to 1 bar range in one call.
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // Clamps actualHP into the range 0 to MaxHP after the fact; between clamps, DownHP can
        // push it below zero.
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
        // The two level checks cover complementary ranges, so exactly one reward applies: 20 exp
        // and 15 points from level 25, and 15 exp and 12 points below it.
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
        // PLDamage is 2 × level − 0.5, so PLDamage + 0.5 is twice the level. At level 1 that gives
        // 1.5 damage and MaxHP 2 × 9 + 1 = 19; at level 10 it gives 19.5 damage and MaxHP 20 × 6 +
        // 1 = 121.
        PLDamage = 0.5f + ((PLD * 2) - 1);
        // The level bands do not overlap and leave no gaps, so exactly one factor applies: 9, 7,
        // 6, 5, 3, then 2 from level 25 up.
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
        // EnemyOnKnockBack halts walking for 0.1 s, while EnemyKnockBack keeps further hits out
        // for 0.3 s in total.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()
    {
        // Flashes a yellow tint (blue cut to 170/255) for 0.1 s, then becomes translucent at alpha
        // 180/255 for 0.1 s, then returns to opaque white.
        spriteRenderer.color = new Color(1f, 1f, 170f/255f, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 180f/255f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Draws the four ranges around the enemy as wire spheres in the editor Scene view.
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
