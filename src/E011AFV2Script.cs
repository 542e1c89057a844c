/*
 * Runs a ranged enemy with the same logic, member for member, as E011AEV2Script. Start derives
 * health and base damage from PlayerScript.PlayerLevel and fills the health bar. FixedUpdate eases
 * the bar, chases the player within rangePersecution, decides OnRange, mirrors the sprite toward
 * the player and starts two-shot volleys through Attacking. Trigger hits are routed by tag to the
 * DownHP methods and CheckHP, and health at zero leads to EnemyDefeat, which spawns drops and
 * credits PlayerScript. While PlayerScript.ToEvent is nonzero, this enemy neither chases nor
 * starts volleys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;

public class E011AFV2Script : MonoBehaviour
{
    /// <summary>
    /// Inspector default, kept unless EnemyMaxHP finds the player at level 5, 10, 15, 20 or 25.
    /// </summary>
    public float MaxHP = 7f;
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    /// <summary>
    /// Drop-cycle phase stepped by RandomizeDrop; the orb drops only when a defeat happens while it
    /// is 2.
    /// </summary>
    int i = 0;
    /// <summary>
    /// Only the exact value 1 makes EnemyDefeat spawn the recovery drop.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    public float enemySpeed = 3f;
    /// <summary>
    /// Read only by OnDrawGizmos.
    /// </summary>
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    /// <summary>
    /// OnRange becomes true below this distance while ToEvent is 0.
    /// </summary>
    public float rangeAttack = 3f;
    /// <summary>
    /// Movement toward the player happens only within this distance.
    /// </summary>
    public float rangePersecution = 5f;
    /// <summary>
    /// faceLeft and enemyDefeated are static and shared by all instances; the others are per enemy.
    /// All are separate from the flags in E011AEV2Script.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Bar easing rate. Multiplied by the 0.02 s default fixed step it gives 2 per call, beyond the
    /// whole 0..1 fill range, so each change lands in a single step.
    /// </summary>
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
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;
    public float PLD;
    /// <summary>
    /// Level-derived base damage from EnemyMaxHP; most projectile handlers add a fixed amount on
    /// top.
    /// </summary>
    public float PLDamage;
    
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fill fraction the bar eases toward; RefreshHP sets it.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // A global physics setting: collisions between layers 9 and 10 are ignored for all
        // objects, not just this one.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Has to come before actualHP = MaxHP so the starting health uses the scaled value.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // The lookup returns null when no active object is tagged Player, and this line then
        // throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // The net result of these lines is a full bar and an actualState of 1, since actualHP
        // equals MaxHP here.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = (actualHP / MaxHP);
        RefreshHP(actualHP / MaxHP);
    }
    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();

        // Moves the bar toward actualState and keeps actualHP within 0..MaxHP.
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Zero speed while knocked back, so MoveTowards below leaves the enemy in place.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3f;
        }
        // Steps toward the player by enemySpeed * deltaTime, which at 3 and 0.02 s is 0.06 units.
        // It needs the player inside rangePersecution, no knockback, no running volley and ToEvent
        // 0, and MoveTowards stops exactly at the target.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && (PlayerScript.ToEvent == 0))
        {
            Vector2 targetPos = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.
                MoveTowards(rb2D.position, targetPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }
        
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3f;
        }
        // Closer than rangeAttack with ToEvent 0 gives true, and beyond rangeAttack gives false.
        // During an event, the flag is cleared only inside rangeClose, so between rangeClose and
        // rangeAttack it keeps its last value. Example: distance 0.5, rangeClose 1 and ToEvent 1
        // give false.
        if (playerPos < rangeAttack && (PlayerScript.ToEvent == 0))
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
        // Sets the body's x scale to 1 when the player is to the left and -1 when to the right,
        // and gives the canvas x scale the same sign. Equal x values leave both unchanged.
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
        }Attacking();

        StartCoroutine(RandomizeDrop());
        UnityEngine.Random.Range(0, RandomDrop.Length);
 
    }
    /// <summary>
    /// Fires one projectile at once and a second after 0.5 s. Attack then blocks further volleys
    /// and chasing until CanAttack clears it 3 s later.
    /// </summary>
    void Attacking()
    {
        if (OnRange && !Attack && (PlayerScript.ToEvent == 0))
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }        
    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// CanMove returns after 0.5 s and Attack clears after 3 s in total.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// Holds i at 0 for 1 s, then at 1 for 1 s, then at 2 for 2 s, before setting it back to 0. A
    /// run that starts while i is not 0 exits immediately.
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
                if(i == 2)
                {
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
            }
        }
    }
    /// <summary>
    /// Checks the collider's tag against each projectile type. A matching hit spawns particles,
    /// subtracts health, checks for defeat, starts knockback and flashes the sprite. Gatling
    /// bullets use the longer EnemyKnockBack gate and the bullet's own position for particles,
    /// while the rest use EnemyOnKnockBack and PointImpact.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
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
    /// Bullet and BulletGatlingun deal PLDamage, BulletB through BulletE add 12, 9, 7 and 5, and
    /// Grenade and Splash deal a fixed 25 and 22. At level 10, PLDamage is 20.5, so BulletE deals
    /// 25.5 against 73 HP, leaving a fill of about 0.65.
    /// </summary>
    public void DownHP()
    {
        actualHP -= (PLDamage);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= (25f);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= (22f);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= (PLDamage + 12f);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= (PLDamage + 9f);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= (PLDamage + 7f);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= (PLDamage + 5f);
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// At zero or below the defeat is delayed by 0.1 s through Invoke; otherwise the damage sound
    /// plays.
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
    /// <summary>
    /// Only stores the fraction, which may be negative after an overkill hit; the bar catches up in
    /// EnemyHPController.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    /// <summary>
    /// Clamping here happens after RefreshHP has already received the unclamped ratio.
    /// </summary>
    void EnemyHPController()
    {
        if(EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        if(actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if(actualHP < 0)
        {
            actualHP = 0;
        }
    }
    /// <summary>
    /// The object is removed at the end of the frame, so the particle, drop and score lines below
    /// still run. Each defeat grants 15 LevelExp and 12 LevelPoints.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
            
        } 
        PlayerScript.LevelExp = PlayerScript.LevelExp + 15;
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 12;
    }
    /// <summary>
    /// PLDamage is 2 * level + 0.5, and MaxHP at the listed levels is 3 * (PLDamage + 0.5) plus a
    /// bonus that shrinks with level. Level 20: PLDamage 40.5, MaxHP 3 * 41 + 7 = 130. Level 25:
    /// PLDamage 50.5, MaxHP 3 * 51 + 6 = 159.
    /// </summary>
    void EnemyMaxHP()
    {
         PLD = PlayerScript.PlayerLevel;
         PLDamage = (((PLD * 2) + 1) - 0.5f);
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (((PLDamage + 0.5f) * 3f) + 12f);
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (((PLDamage + 0.5f) * 3f) + 10f);
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (((PLDamage + 0.5f) * 3f) + 9f);
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (((PLDamage + 0.5f) * 3f) + 7f);
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (((PLDamage + 0.5f) * 3f) + 6f);
        }
    }
    /// <summary>
    /// Each hit restarts both flags. EnemyOnKnockBack clears after 0.1 s and EnemyKnockBack after
    /// 0.3 s, so gatling bullets wait longer between hits than the other tags. A run still pending
    /// from an earlier hit can clear the flags before the newest window ends.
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
    /// Yellow tint, then partly transparent, then plain white, switching every 0.1 s.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }
    /// <summary>
    /// Draws the vision, close and attack radii in the editor; the chase and shoot ranges are not
    /// shown.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
