/*
 * Drives one ranged enemy: each physics step it chases the player within the pursuit radius, turns
 * to face them and, once they are inside the attack radius, fires two projectiles half a second
 * apart, then neither attacks nor chases for three seconds. Tagged player shots arriving as
 * triggers subtract damage scaled from the player's level, open short knockback windows, flash the
 * sprite and, at zero HP, schedule the defeat that spawns particles and drops and pays experience
 * and score. Damage does not set the HP bar directly; it stores a target fraction that each step
 * eases the fill toward. Start must run first, since it computes MaxHP and finds the player that
 * every later step reads; faceLeft and enemyDefeated are static, so all instances share them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class E011V3GScript : MonoBehaviour
{
    /// <summary>
    /// Found by the Player tag in Start; with no tagged object, Start throws on the null result and
    /// every FixedUpdate throws when it reads the position.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// Damage methods can push this below zero; EnemyHPController clamps it back into 0..MaxHP on
    /// the next physics step.
    /// </summary>
    public float actualHP;
    public float MaxHP;

    /// <summary>
    /// Phase counter cycled 0, 1, 2 by RandomizeDrop; EnemyDefeat drops an orb only when it is 2 at
    /// the moment of defeat.
    /// </summary>
    int i;
    /// <summary>
    /// The recovery item drops on defeat only when this is exactly 1; nothing in this class sets
    /// it.
    /// </summary>
    public float DropRecovery;

    public float[] RandomDrop;
    public float playerPos;

    /// <summary>
    /// Static, so it holds the facing of whichever instance ran FixedUpdate last.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;

    public bool Attack;

    public static bool enemyDefeated;
    /// <summary>
    /// True for 0.1 s after a hit: the chase stops, and every shot except gatling rounds is
    /// ignored.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// True for 0.3 s after a hit; only gatling rounds check it, so they stay blocked three times
    /// as long as other shots.
    /// </summary>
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

    private Transform colPos;

    float inicialSpeed = 2f;

    /// <summary>
    /// The largest change in bar fill per second; over a 0.02 s step that is 2, more than the whole
    /// 0..1 range, so the bar reaches its target in a single step.
    /// </summary>
    float speed = 100f;

    public float PLD;
    /// <summary>
    /// Damage of a basic shot, set by EnemyMaxHP to twice the player level plus 0.5; level 10 gives
    /// 20.5.
    /// </summary>
    public float PLDamage;

    /// <summary>
    /// FixedUpdate resets this every step to 0 during knockback and to 3 otherwise, so inspector
    /// edits do not last.
    /// </summary>
    public float enemySpeed = 3f;

    /// <summary>
    /// Only OnDrawGizmos uses rangeVision; rangeClose, rangeAttack and rangePersecution steer
    /// FixedUpdate.
    /// </summary>
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target fill fraction written by RefreshHP and approached by the bar in EnemyHPController.
    /// </summary>
    float actualState; // 0=0hp 1=100hp

    public Transform CanvasPos;
    public GameObject CanvasE;

    /// <summary>
    /// EnemyMaxHP must run before actualHP copies MaxHP. MaxHP must not be zero, because every fill
    /// fraction divides by it.
    /// </summary>
    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        // Turns off collisions between layers 9 and 10 for the whole physics world, not only for
        // this enemy; each spawned enemy sets the same flag again.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        // Together these lines leave the fill at actualHP / MaxHP, which is 1 at this point, and
        // RefreshHP sets the same target, so the bar starts full with no easing.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// The order matters: knockback picks the speed before the chase move, and OnRange is updated
    /// before Attacking reads it.
    /// </summary>
    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // Straight-line distance to the player, used by every range test below.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        //Enemy Move

        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3f;
        }

        // Chases only inside rangePersecution, outside knockback, with no attack cycle running and
        // while PlayerScript.ToEvent is 0. MoveTowards advances enemySpeed * deltaTime, 3 * 0.02 =
        // 0.06 units per step, and never overshoots the player.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 3f;
        }

        // Below rangeAttack, OnRange is set unless ToEvent is non-zero; in that case only the
        // third branch can clear it, and only inside rangeClose. At exactly rangeAttack, or during
        // an event between the two radii, OnRange keeps its last value: with the default radii, a
        // player 2 units away during an event leaves it unchanged, while one 0.5 units away clears
        // it.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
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

        // An x scale of 1 faces left and -1 faces right; the canvas takes the opposite sign on its
        // 0.2 scale. When both x values are equal, neither branch runs and the facing stays as it
        // was.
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
        Attacking();

        // Starts a new RandomizeDrop every step. A run that starts while i is 0 sets i to 1 after
        // 1 s, to 2 after 2 s and back to 0 after 4 s; a run that starts while i is 1 or 2 ends at
        // once. Runs started within the same second overlap, so the value of i at defeat depends
        // on all of them.
        StartCoroutine(RandomizeDrop());
        int r = Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Starts a cycle only when OnRange is set, no cycle is running and ToEvent is 0: one
    /// projectile now, a second 0.5 s later, and CanAttack ends the cycle 3 s after it began.
    /// </summary>
    void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke looks the method up by this string, so renaming SpawnProjectil silently
            // removes the second shot.
            Invoke("SpawnProjectil", 0.5f);


            StartCoroutine(CanAttack());
        }
    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Sets CanMove back after 0.5 s and clears Attack 3 s after the start; Attack is the flag that
    /// gates both new attacks and the chase.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;

    }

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
    /// Every tag runs the same steps: particles, damage, death check, knockback and flash. A hit
    /// that arrives inside its knockback window is dropped and deals no damage. Gatling rounds
    /// check the 0.3 s flag and place particles at the round itself; all other tags check the 0.1 s
    /// flag and use PointImpact.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // Damage must be applied before CheckHP so the check sees the new HP.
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
    /// At player level 10, MaxHP is 176 and PLDamage is 20.5, so eight basic shots leave 12 HP and
    /// the ninth defeats the enemy.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Grenade (12) and splash (9) damage is fixed and does not grow with the player's level.
    /// </summary>
    public void DownHPG()
    {
        actualHP -= 12f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 9f;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Lettered shots deal PLDamage plus a bonus: 3 for B and D, 2 for C, 6 for E.
    /// </summary>
    public void DownHPb()
    {
        actualHP -= PLDamage + 3;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= PLDamage + 2;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= PLDamage + 3;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= PLDamage + 6;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At zero or below, the defeat runs 0.1 s later through Invoke rather than at once; otherwise
    /// the damage sound plays.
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
    /// Only stores the fraction. After an overkill it can be negative, but Unity's Image clamps
    /// fillAmount to 0..1.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// Eases the fill toward actualState, then clamps actualHP. The damage methods have already
    /// passed their unclamped fraction to RefreshHP by the time this runs.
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
            actualHP = 0f;
        }
    }

    /// <summary>
    /// Unity removes a destroyed object only at the end of the frame, so the Instantiate calls
    /// below can still read the spawn transforms. Pays 20 experience and 36 score.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        PlayerScript.PlayerExp += 20f;
        PlayerScript.Score += 36f;
    }

    /// <summary>
    /// PLDamage is set for every level, but MaxHP only at levels 5, 10, 15, 20 and 25; any other
    /// level keeps the inspector value. MaxHP = (PLDamage + 0.5) * k + 50: level 5 gives 11 * 7 +
    /// 50 = 127, level 15 gives 31 * 5 + 50 = 205, and level 25 gives 51 * 2 + 50 = 152.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2f) + 1f - 0.5f;
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 7f) + 50f;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 6f) + 50f;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 5f) + 50f;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 50f;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2f) + 50f;
        }
    }

    /// <summary>
    /// Opens both windows together and clears the 0.1 s one first. Runs from earlier hits keep
    /// their own timing, so one can clear a flag that a later hit has just set.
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
    /// Tints the sprite toward yellow with blue at 170/255 for 0.1 s, then shows white at alpha
    /// 180/255 for 0.1 s, then plain white, overwriting any earlier colour.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color colorDamage = new Color(1f, 1f, 170f / 255f, 1f);
        spriteRenderer.color = colorDamage;
        yield return new WaitForSeconds(0.1f);
        Color colorDamage2 = new Color(1f, 1f, 1f, 180f / 255f);
        spriteRenderer.color = colorDamage2;
        yield return new WaitForSeconds(0.1f);
        Color colorNormal = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = colorNormal;
    }

    /// <summary>
    /// Editor-only radius circles; rangeShoot is not drawn.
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
