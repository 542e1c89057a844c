/*
 * Runs an enemy that chases the player, shoots at them and takes damage from the player's
 * projectiles. Start sets HP and per-hit damage from the static player level. Each physics step,
 * FixedUpdate then measures the distance to the player, moves toward them, sets OnRange, turns to
 * face them and calls Attacking, which fires two projectiles and blocks the next attack for three
 * seconds. OnTriggerEnter2D maps a projectile tag to one DownHP variant, calls CheckHP, and starts
 * the knockback and colour-flash coroutines. The HP bar eases toward actualState, which RefreshHP
 * sets. Defeat destroys the object, may spawn drops and adds to the static PlayerScript experience
 * and point counters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E02A9Script : MonoBehaviour
{
    /// <summary>
    /// Looked up by tag in Start and read every FixedUpdate, so a Player-tagged object must exist
    /// when this enemy starts.
    /// </summary>
    private Transform player;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float MaxHP = 7;
    public float actualHP;

    public float enemyStandardSpeed = 2.5f;
    public float enemySpeed;
    public float closeSpeed;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 3f;
    public float rangePersecution = 6.5f;

    /// <summary>
    /// Cycle counter driven by RandomizeDrop; EnemyDefeat spawns the orb only if it is 2 when the
    /// enemy dies.
    /// </summary>
    private int i;

    public float DropRecovery;
    public float[] RandomDrop;

    private float inicialSpeed = 2f;
    public float playerPos;
    /// <summary>
    /// Static, so every instance shares it and it holds whatever facing the last updated enemy
    /// wrote.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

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

    /// <summary>
    /// Static and shared by all instances; Start and CheckHP reset it to false.
    /// </summary>
    public static bool enemyDefeated;
    /// <summary>
    /// True for 0.1 s after a hit; it blocks chasing and hits from most projectile tags.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// True for 0.3 s after a hit; only the BulletGatlingun tag checks this longer window.
    /// </summary>
    public bool EnemyKnockBack;
    public bool CanMove;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;
    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target fill fraction that EnemyHPController moves the bar toward.
    /// </summary>
    private float actualState;
    /// <summary>
    /// Bar fill change allowed per second; with a 0.02 s step that is 2 per step, more than the
    /// whole 0–1 range, so the bar reaches its target in one step.
    /// </summary>
    float speed = 100f;

    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
            // A purchase flag of 1 lowers the chase speed by one unit, e.g. from 2.5 to 1.5.
            if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed--;
        }

        // Turns off collisions between physics layers 9 and 10 for the whole scene, not just this
        // object.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP is copied from MaxHP below, because it overwrites the inspector
        // MaxHP.
        EnemyMaxHP();

        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        // These steps leave the bar full and actualState at 1, because RefreshHP receives actualHP
        // / MaxHP, which is 1 right after the copy.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP/MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = "" + MaxHP;
        
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        // Distance to the player; it drives chasing, the speed choice and OnRange this step.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Knockback switches to closeSpeed; the chase below is skipped during knockback anyway.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = enemyStandardSpeed;
        }

        //If the player is detected when the player is far...the enemy will persecute him.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            // Chases only while within rangePersecution, not knocked back, not in an attack cycle
            // and with PlayerScript.ToEvent at 0. MoveTowards limits each step to enemySpeed ×
            // deltaTime.
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPosition);
        }
        if (playerPos <= rangeClose)
        {
            // This speed choice comes after the move, so the top of the next step resets
            // enemySpeed before any movement reads it.
            enemySpeed = closeSpeed;
        }
        else
        {
            enemySpeed = enemyStandardSpeed;
        }

        //If the player is highly detected, then attacks.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // With the defaults (attack 3, close 1), a player 2 units away and ToEvent 0 sets
            // OnRange.
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)
        {
            // Reached only when the player is within rangeAttack while ToEvent is nonzero, or
            // exactly at rangeAttack. Inside rangeClose this clears OnRange; between rangeClose
            // and rangeAttack OnRange keeps its previous value.
            OnRange = false;
        }

        // Equal x counts as left, so some facing is always chosen. The sprite flips through the x
        // scale and the canvas x scale flips sign with it.
        if (player.position.x <= transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        Attacking();

        // Starts a new coroutine each physics step; only those that begin while i is 0 do
        // anything.
        StartCoroutine(RandomizeDrop());
    }
    
    void Attacking()
    {
        // Attack stays true until CanAttack clears it, so only one attack cycle runs at a time.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Second shot of the pair, 0.5 s after the first.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// Restores CanMove after 0.5 s and allows the next attack 2.5 s later, 3 s after the attack
    /// began.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Moves i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s more. The orb
    /// drops only if defeat lands in that last 2 s window.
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
        // Gated on the 0.3 s EnemyKnockBack window rather than the 0.1 s one. Hit particles appear
        // at the bullet's own position instead of PointImpact.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // Each tag gives different damage: Bullet, BulletB–E, Grenade and Splash use DownHP,
        // DownHPb–e, DownHPG and DownHPS respectively.
        if(col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());            
        }
        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());            
        }
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());            
        }
        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());            
        }
        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());            
        }
        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());            
        }
        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());            
        }
    }

    /// <summary>
    /// Base hit; it subtracts PLDamage, e.g. 6.5 at player level 3, and sends the new ratio to the
    /// bar.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        // Flat damage that does not depend on player level.
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 15;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// The lettered variants add a fixed bonus to PLDamage: +2, +3, +5 and +6 for B, C, D and E.
    /// </summary>
    public void DownHPb()
    {
        actualHP -= PLDamage + 2;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 3;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 6;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// PLDamage is 2 × level + 0.5. Below level 20 the multiplier is 3, at 20–24 it is 2, and from
    /// 25 it is 1. Examples: level 3 gives 6.5 damage and (7 × 3) + 1 = 22 HP; level 22 gives 44.5
    /// and 91; level 30 gives 60.5 and 62.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (((PLD * 2) + 1) - 0.5f);

        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 1;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 1;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 1;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 1;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 1;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 1) + 1;
        }
    }

    public void CheckHP()
    {
        enemyDefeated = false;
        // At zero or below, defeat is delayed 0.1 s via Invoke; otherwise the damage sound plays.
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
    /// Only stores the target; the bar moves later in EnemyHPController.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    /// <summary>
    /// The ratio can go negative before actualHP is clamped here, e.g. 5 HP hit for 6.5 gives −1.5
    /// / 22. Image.fillAmount itself stays within 0–1.
    /// </summary>
    private void EnemyHPController()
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
    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // DropRecovery is never assigned in this class, so its value comes from the inspector.
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Adds fixed experience and points to static player counters on every defeat.
        PlayerScript.LevelExp += 15;
        PlayerScript.LevelPoints += 12;
    }

    /// <summary>
    /// Two overlapping windows: 0.1 s that block chasing and most hits, and 0.3 s that block
    /// gatling hits.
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
    /// Flashes a yellow tint, then partly transparent white, for 0.1 s each, then restores opaque
    /// white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color Yellow = new Color(1, 1, 0.6666667f, 1);
        spriteRenderer.color = Yellow;
        yield return new WaitForSeconds(0.1f);
        Color HalfTransparent = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = HalfTransparent;
        yield return new WaitForSeconds(0.1f);
        Color Normal = new Color(1, 1, 1, 1);
        spriteRenderer.color = Normal;
    }
    /// <summary>
    /// Editor-only wire circles for the four ranges, all drawn in green.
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
