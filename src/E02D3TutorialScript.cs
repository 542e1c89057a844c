/*
 * Runs a ranged enemy with a floating health bar. Each physics step redraws the bar, turns the
 * enemy toward the player and fires a projectile when the player is within rangeAttack. A trigger
 * hit from a BulletGatlingun object takes PLDamage off actualHP and sets a new bar target in
 * actualState, which EnemyHPController eases toward. At zero health EnemyDefeat spawns effects and
 * optional drops, awards experience and points by player level, and lowers the E02DInStage counter
 * that Start raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class E02D3TutorialScript : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    public Animator animator;

    public Rigidbody2D rb2D;

    public Collider2D colaider;

    private Transform player;

    /// <summary>
    /// Phase counter that RandomizeDrop moves through 0, 1 and 2; EnemyDefeat spawns an orb only
    /// when it reads 2.
    /// </summary>
    private int i;

    public float rangeVision = 6f;

    public float rangeClose = 1f;

    public float rangeAttack = 2f;

    public float DropRecovery;

    public float[] RandomDrop;

    public float playerPos;

    /// <summary>
    /// Static, so every instance writes the same flag and it holds the facing of whichever enemy
    /// updated last.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;

    public bool Attack;

    public float actualHP;

    public float MaxHP;

    private float inicialSpeed = 2f;

    private float speed = 100f;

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
    /// Target bar fill as a fraction of MaxHP; RefreshHP writes it and EnemyHPController moves the
    /// bar toward it.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;

    public GameObject CanvasE;

    /// <summary>
    /// Random index redrawn on every physics step; EnemyDefeat spawns the recovery drop only when
    /// it equals 1.
    /// </summary>
    public float test;

    private void Start()
    {
        // PLD must be set before EnemyMaxHP runs, because PLDamage is derived from it.
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        // Raised here and lowered in EnemyDefeat, so it counts the instances of this enemy still
        // alive.
        Stage0Script.E02DInStage = Stage0Script.E02DInStage + 1;
        Physics2D.IgnoreLayerCollision(9, 10, ignore: true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 to position keeps x and y and sets z to 0.
        base.transform.position = new Vector2(base.transform.position.x, base.transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        // Needs an object tagged Player in the scene, otherwise this line throws and the rest of
        // Start does not run.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // With actualHP equal to MaxHP the bar starts full, and RefreshHP sets the same target, so
        // nothing animates on the first step.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", value: true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Firing needs three things: the player in range, this enemy's Attack cooldown clear, and
        // PlayerScript.ToEvent equal to 0.
        if (playerPos <= rangeAttack && !Attack && PlayerScript.ToEvent == 0f)
        {
            Attacking();
        }

        // If both x positions are equal, neither branch runs and the previous facing stays.
        if (player.position.x < base.transform.position.x)
        {
            base.transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > base.transform.position.x)
        {
            base.transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        // A coroutine starts here on every physics step; each one that finds i at 0 runs the timed
        // cycle, so several can be moving i at once.
        StartCoroutine(RandomizeDrop());
        // Random.Range with int arguments excludes the upper bound, so test runs from 0 to
        // RandomDrop.Length − 1 and can never be 1 with fewer than two entries.
        test = UnityEngine.Random.Range(0, RandomDrop.Length);
    }

    private void Attacking()
    {
        // Setting Attack before anything else keeps FixedUpdate from firing again until CanAttack
        // clears it two seconds later.
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        UnityEngine.Object.Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }

    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }

    private IEnumerator RandomizeDrop()
    {
        // Holds i at 0 for one second, then at 1 for one second, then at 2 for two seconds before
        // returning it to 0.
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

    private void OnTriggerEnter2D(Collider2D col)
    {
        // OutOfKnockBack keeps EnemyOnKnockBack raised for 0.1 s, so at most one hit counts in
        // that window.
        if (col.tag == "BulletGatlingun" && !EnemyOnKnockBack)
        {
            colPos = col.transform;
            UnityEngine.Object.Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
            // DownHP must come before CheckHP so the defeat test sees the reduced health.
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }


    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0f)
        {
            // Invoke finds EnemyDefeat by its name, so renaming that method breaks defeat; the
            // killing hit also skips the damage sound.
            Invoke("EnemyDefeat", 0.1f);
            return;
        }

        audioSource.clip = soundDamage;
        audioSource.Play();
    }

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // The step Time.deltaTime * 100 covers the whole 0–1 fill range when a physics step
            // lasts 0.01 s or longer, so the bar effectively jumps to its target.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }

        if (actualHP < 0f)
        {
            actualHP = 0f;
        }
    }

    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        UnityEngine.Object.Destroy(base.gameObject);
        UnityEngine.Object.Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            UnityEngine.Object.Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (test == 1f)
        {
            UnityEngine.Object.Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // A level of 25 or above takes the higher award.
        if (PlayerScript.PlayerLevel >= 25f)
        {
            PlayerScript.LevelExp += 25f;
            PlayerScript.LevelPoints += 29f;
        }

        if (PlayerScript.PlayerLevel < 25f)
        {
            PlayerScript.LevelExp += 18f;
            PlayerScript.LevelPoints += 15f;
        }

        Stage0Script.E02DInStage = Stage0Script.E02DInStage - 1;
    }

    private void EnemyMaxHP()
    {
        // Example: at player level 10, PLDamage = 10 × 2 + 1 − 0.5 = 20.5, so two hits take 32 HP
        // to −9; at level 5, 10.5 per hit leaves 0.5 after three hits and needs a fourth.
        PLDamage = PLD * 2f + 1f - 0.5f;
        MaxHP = 32f;
    }

    private IEnumerator OutOfKnockBack()
    {
        // EnemyOnKnockBack clears after 0.1 s and EnemyKnockBack after 0.3 s in total.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    private IEnumerator ChangeColorEnemy()
    {
        // Flashes a yellow tint, then leaves the sprite partly transparent, then restores plain
        // white, with 0.1 s between steps.
        Color color = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = color;
        yield return new WaitForSeconds(0.1f);
        Color color2 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = color2;
        yield return new WaitForSeconds(0.1f);
        Color color3 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = color3;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(base.transform.position, rangeVision);
        Gizmos.DrawWireSphere(base.transform.position, rangeClose);
        Gizmos.DrawWireSphere(base.transform.position, rangeAttack);
    }
}
