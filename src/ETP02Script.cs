/*
 * Drives one enemy that tracks its distance to the Player-tagged object, turns to face it, raises
 * a 2-second Attack flag when close, and takes damage from BulletGatlingun triggers. Start
 * computes both its maximum HP and its per-hit damage from PlayerScript.PlayerLevel. A world-space
 * bar eases toward actualHP / MaxHP through RefreshHP and EnemyHPController. A hit ignores further
 * hits for a short knockback window, flashes the sprite, and either plays the damage sound or
 * schedules EnemyDefeat. Defeat spawns particles, optional orb and recovery drops, and adds exp
 * and points to static PlayerScript fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ETP02Script : MonoBehaviour
{
    /// <summary>
    /// rangeVision is only drawn as a gizmo; the other three ranges are compared against playerPos
    /// each physics step, and enemySpeed is reassigned every step to 0 or 2.5.
    /// </summary>
    public float enemySpeed = 2.5f, rangeVision = 6f, rangeClose = 1f, rangeAttack = 2f, rangePersecution = 7f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Collider2D colaider;
    private Transform player;
    /// <summary>
    /// Drop counter that RandomizeDrop cycles through 0, 1 and 2; EnemyDefeat spawns an orb only
    /// when it reads 2.
    /// </summary>
    private int i = 0;
    /// <summary>
    /// DropRecovery must be exactly 1 for EnemyDefeat to spawn the recovery drop; the MaxHP
    /// initializer is replaced in Start by EnemyMaxHP.
    /// </summary>
    public float DropRecovery, MaxHP = 16f;
    public float[] RandomDrop;
    public float playerPos;
    /// <summary>
    /// faceLeft is static, so every ETP02Script instance shares it; the attack and knockback flags
    /// belong to each enemy, so one enemy's attack cooldown or knockback affects only that enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange, Attack;
    public float actualHP;
    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, DropRecoveryPrefab;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack, EnemyKnockBack;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;
    /// <summary>
    /// speed limits how far the bar's fillAmount moves per step: 100 * deltaTime, e.g. 2 at a
    /// 0.02-second step, which exceeds the whole 0 to 1 range, so the bar reaches its target in one
    /// step.
    /// </summary>
    float inicialSpeed = 2f, speed = 100f;
    public float PLD, PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction for the HP bar, written by RefreshHP and chased by EnemyHPController.
    /// </summary>
    float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // Must run before actualHP is set, because it replaces MaxHP from the player's level; it
        // also sets PLDamage, which DownHP subtracts.
        EnemyMaxHP();
        // Layer collision settings are global to the 2D physics engine, so this affects every
        // object on these two layers, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        // An object tagged Player must exist when Start runs; its Transform is cached here and
        // read every physics step.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // actualHP was just set to MaxHP, so the bar starts full, and RefreshHP sets the same
        // fraction as the easing target.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Keeps the canvas 1 unit above CanvasPos every step, positioned apart from the enemy's
        // own transform.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        playerPos = Vector2.Distance(player.position, transform.position);

        //enemy move
        if (EnemyOnKnockBack) { enemySpeed = 0f; }
        else if (!EnemyOnKnockBack) { enemySpeed = 2.5f; }

        if (playerPos <= rangePersecution && !EnemyOnKnockBack)
        {
            if (PlayerScript.ToEvent == 0)
            {
            }
        }

        // This runs after the knockback check, so by the end of each step enemySpeed reflects only
        // whether the player is inside rangeClose.
        if (playerPos < rangeClose) { enemySpeed = 0f; }
        else {
            enemySpeed = 2.5f;
        }

        //attack
        if (playerPos <= rangeAttack && !Attack)
        {
            // PlayerScript.ToEvent must be 0 to start an attack; Attack then stays true for 2
            // seconds, so at most one attack starts per 2 seconds.
            if (PlayerScript.ToEvent == 0)
            {
                Attacking();
            }
        }

        //turn enemy
        if (player.position.x < transform.position.x) { transform.localScale = new Vector3(1f, 1f, 1f); faceLeft = true; CanvasE.transform.localScale = new Vector3(0.2f,0.2f,1f); }
            else if (player.position.x > transform.position.x) { transform.localScale = new Vector3(-1f, 1f, 1f); faceLeft = false; CanvasE.transform.localScale = new Vector3(-0.2f,0.2f,1f); }

        // EnemyDefeat reads i, so whether an orb drops depends on where this cycle stands at the
        // moment of defeat.
        StartCoroutine(RandomizeDrop());
        UnityEngine.Random.Range(0, RandomDrop.Length);
    }

    void Attacking()
    {
        Attack = true;
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }

    void CheckMoving()
    {
        if (i == 0) { } else if (i == 1) { } else if (i == 2) { }
    }

    /// <summary>
    /// A new coroutine is started every physics step, but one started while i is not 0 ends at
    /// once; one started while i is 0 moves i to 1, 2 and back to 0 after 1, 2 and 4 seconds.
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
        // While EnemyOnKnockBack is true, during the first 0.1 seconds of OutOfKnockBack, further
        // gatling hits take no HP at all.
        if (col.tag == "BulletGatlingun" && !EnemyOnKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
            // DownHP must run before CheckHP so the defeat test sees the reduced HP.
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Player")
        {
            if (PlayerScript.OnHG == 0) { }
        }
    }

    public void DownHP()
    {
        // PLDamage is fixed in Start from the player level, so a later level change does not alter
        // the damage each hit does to an existing enemy.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);

    }

    public void CheckHP()
    {
        enemyDefeated = false;
        // At zero or below, EnemyDefeat is scheduled 0.1 seconds later by name through Invoke; any
        // positive HP plays soundDamage instead.
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
        }
        else { audioSource.clip = soundDamage; audioSource.Play(); }
    }

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // MoveTowards does not overshoot, so the fill lands exactly on actualState.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // Keeps actualHP within 0 to MaxHP; this runs every physics step, after any damage taken
        // in a trigger.
        if (actualHP >= MaxHP) { actualHP = MaxHP; }
        if (actualHP < 0) { actualHP = 0; }
    }

    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns below can still read this
        // object's spawn-point transforms.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2) { Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation); }
        if (DropRecovery == 1) { Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation); }

        //dar exp
        if (PlayerScript.PlayerLevel >= 25) { PlayerScript.LevelExp += 29; PlayerScript.LevelPoints += 32; }
        // Level 25 and above gives 29 LevelExp and 32 LevelPoints; below 25 gives 19 and 15.
        if (PlayerScript.PlayerLevel < 25) { PlayerScript.LevelExp += 19; PlayerScript.LevelPoints += 15; }
    }

    void EnemyMaxHP()
    {
        //max hp
        PLD = PlayerScript.PlayerLevel;
        // PLDamage + 0.5 equals 2 * level + 1. At level 3, PLDamage = 6.5 and MaxHP = 7 * 9 - 1 =
        // 62, so ten hits defeat it; at level 12, PLDamage = 24.5 and MaxHP = 25 * 5 - 1 = 124, so
        // six hits.
        PLDamage = (PLD * 2) + 1 - 0.5f;

        // The multiplier falls with each 5-level band (9, 7, 5, 3, 2, 1); at level 25, MaxHP = 51
        // - 1 = 50, below a single hit of 50.5.
        if (PlayerScript.PlayerLevel < 5) { MaxHP = ((PLDamage + 0.5f) * 9) - 1; }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10) { MaxHP = ((PLDamage + 0.5f) * 7) - 1; }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15) { MaxHP = ((PLDamage + 0.5f) * 5) - 1; }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) { MaxHP = ((PLDamage + 0.5f) * 3) - 1; }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25) { MaxHP = ((PLDamage + 0.5f) * 2) - 1; }
        if (PlayerScript.PlayerLevel >= 25) { MaxHP = ((PLDamage + 0.5f) * 1) - 1; }
    }

    IEnumerator OutOfKnockBack()
    {
            // EnemyOnKnockBack lasts 0.1 seconds and gates both hits and speed; EnemyKnockBack
            // stays set 0.2 seconds longer and is only written in this class.
            EnemyOnKnockBack = true;
            EnemyKnockBack = true;
            yield return new WaitForSeconds(0.1f);
            EnemyOnKnockBack = false;
            yield return new WaitForSeconds(.2f);
            EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()
    {
        // Blue at 170/255 gives a yellow tint for 0.1 seconds, then the sprite turns partly
        // transparent at alpha 180/255 for 0.1 seconds, then returns to opaque white.
        Color Color1 = new Color(1f, 1f, (170f / 255f), 1f);
        spriteRenderer.color = Color1;
        yield return new WaitForSeconds(0.1f);
        Color Color2 = new Color(1f, 1f, 1f, (180f / 255f));
        spriteRenderer.color = Color2;
        yield return new WaitForSeconds(0.1f);
        Color Color3 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = Color3;
    }

    void OnDrawGizmos ()
    {
        // Editor-only drawing of the four ranges around the enemy.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
