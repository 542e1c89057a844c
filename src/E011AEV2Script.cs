/*
 * Drives one ranged enemy. It chases the player, fires two-shot projectile volleys, loses health
 * to tagged player projectiles and shows that health on a bar. Start scales MaxHP and the per-hit
 * damage from PlayerScript.PlayerLevel and fills the bar. Each FixedUpdate eases the bar toward
 * actualState, measures the distance to the player, chases, sets OnRange, turns toward the player
 * and calls Attacking. OnTriggerEnter2D applies damage through the DownHP methods and then
 * CheckHP, which schedules EnemyDefeat once health reaches zero. A nonzero PlayerScript.ToEvent
 * stops chasing and new attacks, and a defeat writes experience and points back to PlayerScript.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;

public class E011AEV2Script : MonoBehaviour
{
    /// <summary>
    /// Default health. EnemyMaxHP replaces it in Start only when PlayerScript.PlayerLevel is 5, 10,
    /// 15, 20 or 25; at any other level this inspector value stays.
    /// </summary>
    public float MaxHP = 7f;
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    /// <summary>
    /// Phase of the drop cycle run by RandomizeDrop (0, then 1, then 2). EnemyDefeat spawns the orb
    /// only when it is 2.
    /// </summary>
    int i = 0;
    /// <summary>
    /// EnemyDefeat spawns the recovery drop only when this equals exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    public float enemySpeed = 3f;
    /// <summary>
    /// Only OnDrawGizmos reads this; no movement or attack check uses it.
    /// </summary>
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    /// <summary>
    /// Below this distance, and while ToEvent is 0, OnRange turns true and Attacking may fire.
    /// </summary>
    public float rangeAttack = 3f;
    /// <summary>
    /// Chase radius: FixedUpdate moves toward the player only within this distance.
    /// </summary>
    public float rangePersecution = 5f;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every live instance of this class shares them;
    /// the hit, range and attack flags belong to each enemy.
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
    /// Rate for the bar's MoveTowards. With the default 0.02 s fixed step it gives 2 per call,
    /// which is wider than the 0..1 fill range, so the bar reaches its target in one step.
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
    /// Base damage per hit, set in EnemyMaxHP from the player level. Most bullet handlers add a
    /// fixed bonus to it.
    /// </summary>
    public float PLDamage;
    
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction for EnemyHPBarr. RefreshHP writes it and EnemyHPController eases the
    /// bar toward it.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
   
    void Start()
    {
        // Turns off collisions between layers 9 and 10 in the global 2D physics settings, so the
        // change covers every object on those layers, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP is set, so the enemy starts at the level-scaled MaxHP.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // If no active object carries the Player tag, the lookup returns null and this line
        // throws, so the player must exist when the enemy starts.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // After these steps both the fill and actualState equal actualHP / MaxHP, which is 1
        // because actualHP was just set to MaxHP.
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

        // Eases the bar and clamps actualHP into 0..MaxHP on every physics step.
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Knockback freezes the chase: with speed 0, the MoveTowards call below leaves the
        // position unchanged.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3f;
        }
        // Chases only inside rangePersecution, outside knockback and outside an attack volley, and
        // while PlayerScript.ToEvent is 0. At speed 3 and a 0.02 s step the enemy moves 0.06 units
        // per step, and MoveTowards never overshoots the player's position.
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
        // Closer than rangeAttack with ToEvent 0 gives true, and farther gives false. When closer
        // but ToEvent is not 0, the result is false only inside rangeClose. At exactly rangeAttack
        // the old value stays. Example: distance 2, rangeAttack 3 and ToEvent 0 give true.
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
        // Flips the body toward the player and gives the health canvas an x scale of the same
        // sign. When the x positions are equal, neither branch runs and the facing stays as it
        // was.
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
    /// Starts a volley when the player is in range and no volley is running: one projectile now and
    /// a second after 0.5 s through SpawnProjectil. Attack stays true for 3 s through CanAttack and
    /// also halts chasing, so volleys come at most every 3 s.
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
    /// Sets CanMove back after 0.5 s and clears Attack 2.5 s later; the 3 s total is the volley
    /// cooldown.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// Moves i from 0 to 1 after one second, to 2 after another second, and back to 0 two seconds
    /// later. If i is not 0 when a run starts, that run ends at once.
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
    /// Routes each player projectile by tag to its damage method, then calls CheckHP, starts a
    /// knockback window and starts a color flash. Gatling bullets are gated by the 0.3 s
    /// EnemyKnockBack window and spawn hit particles at the bullet. Every other tag listed uses the
    /// 0.1 s EnemyOnKnockBack window and spawns particles at PointImpact. Tags outside this list do
    /// nothing.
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
    /// Damage table: Bullet and BulletGatlingun deal PLDamage, BulletB adds 12, BulletC adds 9,
    /// BulletD adds 7, BulletE adds 5, Grenade deals a flat 25 and Splash a flat 22. At player
    /// level 5, PLDamage is 10.5, so BulletB deals 22.5 and halves a 45 HP enemy.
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
    /// A hit that drops health to zero or below schedules the defeat 0.1 s later through Invoke; a
    /// hit the enemy survives plays the damage sound instead.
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
    /// Stores the target only; the bar moves on the next EnemyHPController call. The value is not
    /// clamped, so an overkill hit passes a negative fraction.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    /// <summary>
    /// The clamps fix actualHP for later reads, but the ratio already passed to RefreshHP is not
    /// recalculated.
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
    /// Destroy takes effect at the end of the frame, so the spawns and score updates after it still
    /// run. Every defeat adds 15 to PlayerScript.LevelExp and 12 to LevelPoints.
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
    /// Derives PLDamage = 2 * level + 0.5. At levels 5, 10, 15, 20 and 25 it also sets MaxHP = 3 *
    /// (PLDamage + 0.5) + bonus. Level 5: PLDamage 10.5, MaxHP 3 * 11 + 12 = 45. Level 10: PLDamage
    /// 20.5, MaxHP 3 * 21 + 10 = 73.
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
    /// Each hit restarts both timers. An overlapping run from an earlier hit on this enemy can
    /// clear them early.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        // EnemyOnKnockBack lasts 0.1 s and EnemyKnockBack 0.3 s in all, so every tag except
        // gatling bullets can hit again sooner.
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }
    /// <summary>
    /// Flashes a yellow tint, then a partly transparent frame, then plain white, 0.1 s each.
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
    /// Editor-only circles for the vision, close and attack ranges; rangePersecution and rangeShoot
    /// are not drawn.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
