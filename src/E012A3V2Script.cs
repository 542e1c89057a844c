/*
 * Runs one ranged enemy on each physics step. It chases the player inside a set radius, turns to
 * face them, and fires a pair of projectiles on a cooldown while they are in attack range. Trigger
 * contacts with tagged player shots lower HP, open a short hit-immunity window and a tint flash,
 * and then either play a damage sound or schedule defeat. In Start, HP and per-shot damage are
 * scaled from PlayerScript.PlayerLevel, and the HP bar eases toward a target fraction that every
 * damage method updates through RefreshHP. Defeat spawns particles and optional drops, then adds
 * experience and points to PlayerScript's static totals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E012A3V2Script : MonoBehaviour
{
    //ENEMY STATS
    public float MaxHP = 7;
    public float enemySpeed = 3.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 2.5f;
    /// <summary>
    /// Distance in units at or under which FixedUpdate moves the body toward the player.
    /// </summary>
    public float rangePersecution = 5;

    //private variables
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    private float inicialSpeed = 2f;
    public float actualHP;
    /// <summary>
    /// Phase counter that RandomizeDrop steps through 0, 1 and 2; EnemyDefeat spawns the orb only
    /// if it reads 2 at that moment.
    /// </summary>
    private int i = 0;
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Distance to the player, recomputed every physics step; despite the name it is not a
    /// position.
    /// </summary>
    public float playerPos;

    //ATTACK [BOOL]
    public static bool faceLeft;
    /// <summary>
    /// OnRange is written by the distance checks in FixedUpdate and read by Attacking. Attack stays
    /// true for the full 3 s attack cycle, which blocks both chasing and new attacks.
    /// </summary>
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
    /// enemyDefeated is static too, shared by every instance; the other flags belong to each enemy.
    /// CanMove is set here but not read in this class.
    /// </summary>
    public static bool enemyDefeated;
    /// <summary>
    /// OutOfKnockBack sets both flags on each hit. EnemyOnKnockBack clears after 0.1 s and
    /// EnemyKnockBack after 0.3 s, so the two flags give different immunity windows.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;

    /// <summary>
    /// Maximum change in HP bar fill per second, used with Time.deltaTime in EnemyHPController.
    /// </summary>
    private float speed = 100;

    //dano do tiro
    public float PLD;
    /// <summary>
    /// Base HP lost to an ordinary shot, derived from the player level in EnemyMaxHP; the other
    /// damage methods add fixed bonuses on top of it.
    /// </summary>
    public float PLDamage;

    //referente ao enemyhp
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction, actualHP / MaxHP, that the bar moves toward.
    /// </summary>
    private float actualState;

    //referente a hpbar do tankenemy
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // This Physics2D setting is global: it stops collisions between layers 9 and 10 for every
        // object in the scene, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // Must run before actualHP is set, so HP starts from the level-scaled MaxHP rather than
        // the inspector value.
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

        // actualHP was just set to MaxHP, so after these steps both the fill and the target end at
        // 1.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", true);
        // The label is rewritten every step, so a change to MaxHP shows without any other call.
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        // Keeps the bar's canvas one unit above the CanvasPos anchor while the body moves.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3;
        }
        //Range to Persuation Player
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 positPlayer = new Vector2(player.position.x, player.position.y);
            // Moves at most enemySpeed * Time.deltaTime per step; at speed 3 with a 0.02 s step
            // that is 0.06 units. Chasing is skipped during knockback, during the attack cycle, or
            // while PlayerScript.ToEvent is not 0.
            Vector2 targetPos = Vector2.MoveTowards(rb2D.position, positPlayer, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(targetPos);
        }
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 2.5f;
        }
        // With the defaults (close 1, attack 2.5), a distance under 2.5 with ToEvent 0 sets
        // OnRange true, and a distance over 2.5 clears it. When ToEvent is not 0, only a distance
        // under 1 clears it; between 1 and 2.5, or exactly 2.5, the previous value is kept.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;
        }
        else if(playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if(playerPos < rangeClose)
        {
            OnRange = false;
        }

        // If the x positions are equal, scale and faceLeft keep their last values. faceLeft is
        // static, so the last enemy to run this decides it for all instances.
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

        // A new RandomizeDrop coroutine starts every physics step; only the ones that find i at 0
        // do anything.
        StartCoroutine(RandomizeDrop());

        //randomiza a chance de um item ser spawnado ao matar o inimigo
        Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Fires only once per cycle. Attack goes true at once, so later steps skip this block until
    /// CanAttack clears it.
    /// </summary>
    private void Attacking()
    {
        if (OnRange && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The second shot comes 0.5 s after the first. Invoke finds the method by its string
            // name, so renaming SpawnProjectil stops the second shot without a compile error.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove returns after 0.5 s, matching the second shot. Attack clears after a further 2.5 s,
    /// so a full cycle lasts 3 s.
    /// </summary>
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// A coroutine that finds i at 0 moves it to 1 after 1 s, to 2 after another 1 s, and back to 0
    /// after 2 s more. Because one is started each step, several can run at once, and each writes i
    /// on its own schedule.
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

    /// <summary>
    /// A collider has one tag, so at most one damage branch runs per contact. Each branch damages
    /// first and then calls CheckHP, which must see the reduced HP.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        //SE ATINGIR UMA BALA GATLINGUN
        if (col.tag == "BulletGatlingun"&& EnemyKnockBack == false)
        {
            // Gatling hits spawn particles at the bullet's own transform instead of PointImpact.
            // They are gated on the 0.3 s EnemyKnockBack flag, so they land at most once per 0.3
            // s, where other shots can land every 0.1 s.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //SE ATINGIR UMA BALA COMUM
        if (col.tag == "Bullet"&& !EnemyOnKnockBack)
        {
            //creates the particles when the enemy gets hit
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        ////SE ATINGIR UMA BALAB PLASMA UZI
        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //SE ATINGIR UMA BALA BICORE BASICA
        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //SE ATINGIR UMA BALA BICORE NORMAL B
        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //SE ATINGIR UMA BALA BICORE FIREBALL
        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //SE ATINGIR GRANADA NORMAL
        if (col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        //SE ATINGIR SPLACHMACHINE
        if (col.tag == "Splash"&& !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        
        if (col.tag == "Player")
        {
            _ = PlayerScript.OnHG;
        }
    }

    /// <summary>
    /// Each damage method subtracts its amount and stores the new fraction for the bar. At player
    /// level 5, PLDamage is 10.5, so a BulletB hit removes 22.5 and a grenade a flat 25.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 22;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= PLDamage + 12;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 7;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// At zero or below, defeat is scheduled 0.1 s later through Invoke by string name; otherwise
    /// the damage clip plays.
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
    /// With a 0.02 s step and speed 100, one step can change the fill by 2, more than the bar's 0–1
    /// span, so the bar reaches its target in a single step. HP is then clamped to the range 0 to
    /// MaxHP.
    /// </summary>
    private void EnemyHPController()
    {
        //lerp
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        //prevents the HP bar from going beyond the maximum and below the minimum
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
    /// Unity defers Destroy until the end of the frame, so the spawns and score updates below still
    /// run. The recovery drop appears only when DropRecovery is exactly 1.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(this.gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        //exp received
        PlayerScript.LevelExp += 25;
        PlayerScript.LevelPoints += 30;
    }

    //método que determina o HP e dano do enemy escalada com o level do player
    void EnemyMaxHP()
    {
        //pega o level do player e submete na fórmula
        PLD = PlayerScript.PlayerLevel;
        // Example: level 5 gives PLDamage = (5*2+1) - 0.5 = 10.5 and MaxHP = (10.5+0.5)*3 + 12 =
        // 45; level 10 gives 20.5 and 21*3 + 10 = 73.
        PLDamage = (PLD * 2 + 1) - 0.5f;
        // Only these five levels change MaxHP; any other level keeps the inspector value, 7 by
        // default.
        if(PlayerScript.PlayerLevel == 5)       { MaxHP = ((PLDamage + 0.5f) * 3) + 12;}
        if(PlayerScript.PlayerLevel == 10)      { MaxHP = ((PLDamage + 0.5f) * 3) + 10;}
        if(PlayerScript.PlayerLevel == 15)      { MaxHP = ((PLDamage + 0.5f) * 3) + 9;}
        if(PlayerScript.PlayerLevel == 20)      { MaxHP = ((PLDamage + 0.5f) * 3) + 7;}
        if(PlayerScript.PlayerLevel == 25)      { MaxHP = ((PLDamage + 0.5f) * 3) + 6;}
    }

    /// <summary>
    /// Each hit starts its own copy, so overlapping hits can clear a flag early when an older copy
    /// finishes.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    /// <summary>
    /// Tints the sprite with reduced blue for 0.1 s, then shows it at about 71% opacity for 0.1 s,
    /// then restores opaque white.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>
    /// Draws the vision, close and attack radii around the enemy in the editor Scene view.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
