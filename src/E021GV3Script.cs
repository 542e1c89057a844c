/*
 * Drives one 2D enemy that chases the player, fires timed projectile volleys, takes damage from
 * tagged triggers, and dies with drops and rewards. Start sizes its health from
 * PlayerScript.PlayerLevel. Each FixedUpdate then moves the health canvas, eases the bar toward
 * the fraction kept in actualState, steps toward the player, sets facing and OnRange, and calls
 * Attacking. OnTriggerEnter2D sends each accepted hit through a DownHP variant, which lowers
 * actualHP and refreshes actualState, and then through CheckHP, which either plays the damage
 * sound or schedules EnemyDefeat. Coroutines time the knockback windows, the hit flash, the attack
 * cooldown and the orb-drop phase that EnemyDefeat reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E021GV3Script : MonoBehaviour
{
    //Variables Enemigo
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float MaxHP = 7f;
    /// <summary>
    /// Current health. Start sets it to the MaxHP that EnemyMaxHP computed, the DownHP variants
    /// lower it, and EnemyHPController clamps it to 0..MaxHP each physics step.
    /// </summary>
    public float actualHP;
    public float enemySpeed;
    public float enemyStandardSpeed = 1.5f;
    public float closeSpeed;
    /// <summary>
    /// Orb-drop phase that RandomizeDrop steps through 0, 1, 2 and back to 0. EnemyDefeat drops an
    /// orb only while it is 2.
    /// </summary>
    private int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every live instance of this class reads and writes
    /// the same values. The other flags belong to each enemy, so its volley or knockback gates only it.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;
    //Variables ref Enemigo
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 3f;
    public float rangePersecution = 6.5f;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Easing rate for the HP bar, in fill units per second (see EnemyHPController).
    /// </summary>
    private float speed = 100f;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform ProjectilSpawnA;
    public Transform ProjectilSpawnB;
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
    /// Damage of a plain hit, derived from the player level in EnemyMaxHP. The lettered bullet
    /// variants add fixed bonuses to it.
    /// </summary>
    public float PLDamage;
    //Propiedades referencias HP enemigo
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction for EnemyHPBarr, written by RefreshHP. The bar moves toward it on the
    /// next physics step rather than inside the hit handler.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // With the speed purchase the base chase speed drops by 1, e.g. from the default 1.5 to
        // 0.5. The else branch leaves it unchanged.
        if(GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed -= 1;
        } else
        {
            enemyStandardSpeed -= 0;
        }
        // This setting applies to the whole 2D physics world, so all objects on layers 9 and 10
        // stop colliding with each other, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP is assigned, because actualHP copies the MaxHP computed here.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = this.GetComponent<Rigidbody2D>();
        this.transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        //Referencias Players
        player = GameObject.FindGameObjectWithTag("Player").transform;
        //Propiedades HP
        actualState = EnemyHPBarr.fillAmount;
        // Net effect of these bar lines: the fill ends at actualHP / MaxHP. That is 1, because
        // actualHP was just set to MaxHP, and RefreshHP makes 1 the target as well.
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, (Time.deltaTime * speed));
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        //Animaciones Generales
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        //Mover HP
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        //Posicion entre enemigo y player
        playerPos = Vector2.Distance(player.position, rb2D.position);
        //Acciones del enemigo
        if (EnemyOnKnockBack is true)
        {
            // During the 0.1 s EnemyOnKnockBack window the speed becomes closeSpeed, and the chase
            // below is also skipped for that window.
            enemySpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack is false)
        {
            enemySpeed = enemyStandardSpeed;
        }
        //Comportamiento del enemigo
        if (playerPos <= rangePersecution && EnemyOnKnockBack is false && Attack is false && PlayerScript.ToEvent == 0)
        {
            Vector2 targetPmove = new Vector2(player.position.x, player.position.y);
            // Moves at most enemySpeed * Time.deltaTime toward the player, and MoveTowards never
            // overshoots. With the 1.5 default and a 0.02 s fixed step that is 0.03 units per
            // step.
            Vector2 MovePos = Vector2.MoveTowards(rb2D.position, targetPmove, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(MovePos);
        }
        if (playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }
        else
        {
            enemySpeed = enemyStandardSpeed;
        }
        //Atacando
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // OnRange gates Attacking. It is true inside rangeAttack (3 by default) when no event
            // is active, and false beyond it.
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)
        {
            // Reached only at exactly rangeAttack, or inside it while ToEvent is non-zero. Below
            // rangeClose this clears OnRange; between rangeClose and rangeAttack with an event
            // active, OnRange keeps its previous value.
            OnRange = false;
        }
        //Mirar al personaje
        if (player.position.x <= this.transform.position.x)
        {
            // An equal x counts as facing left. A negative x scale mirrors the sprite and its
            // child transforms, and the canvas x scale is flipped in step. Because faceLeft is
            // static, it holds the value from whichever instance updated last.
            this.transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > this.transform.position.x)
        {
            this.transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }
        // Runs after OnRange is set this step, so a volley can start on the same step the player
        // comes into range.
        Attacking();
        //Aleatoriedad de Dropeo de Orbe
        StartCoroutine(RandomizeDrop());
    }

    /// <summary>
    /// A volley needs OnRange, no volley already running, and no active event. Attack is raised at
    /// once, so later steps skip this block until CanAttack clears it.
    /// </summary>
    private void Attacking()
    {
        if(OnRange is true && Attack is false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke looks the method up by this string, so the name must match SpawnProjectil
            // exactly. The pair of shots follows the single shot by 0.5 s.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawnA.position, ProjectilSpawnA.rotation);
        Instantiate(ProjectilPrefab, ProjectilSpawnB.position, ProjectilSpawnB.rotation);
    }


    /// <summary>
    /// Attack stays true for 3 s in total, which blocks both new volleys and the chase. CanMove
    /// comes back after the first 0.5 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Every physics step starts a run, but a run does anything only if i is 0 when it starts. Such
    /// a run sets i to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s more.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if(i == 0)
        {
            yield return new WaitForSeconds(1f);
            i = 1;
            if(i == 1)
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
    //Recibir danho
    void OnTriggerEnter2D(Collider2D col)
    {
        //Con Tag de Bala
        if (col.tag is "BulletGatlingun")
        {
            // Gatling hits check EnemyKnockBack, which stays set for 0.3 s, so they land at most
            // once per 0.3 s. The other tags check the 0.1 s EnemyOnKnockBack window.
            if (EnemyKnockBack is false)
            {
                // Here the hit particles spawn at the bullet itself; every other tag uses the
                // fixed PointImpact point.
                colPos = col.transform;
                Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        // Each tag is tested on its own. An is-pattern against a string constant is a plain string
        // equality check, and a tag not listed here does nothing.
        if (col.tag is "Bullet")
        {
            if (EnemyOnKnockBack is false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag is "BulletB")
        {
            if (EnemyOnKnockBack is false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPb();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag is "BulletC")
        {
            if (EnemyOnKnockBack is false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPc();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag is "BulletD")
        {
            if (EnemyOnKnockBack is false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPd();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag is "BulletE")
        {
            if (EnemyOnKnockBack is false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPe();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag is "Grenade")
        {
            if (EnemyOnKnockBack is false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPG();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag is "Splash")
        {
            if (EnemyOnKnockBack is false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPS();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
    }

    /// <summary>
    /// A plain hit deals PLDamage. At player level 3, 6.5 off 15 leaves 8.5, a target fill of about
    /// 0.57, and the third such hit takes HP below zero.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Grenade and Splash deal a fixed 15 and 12 whatever the player level. The lettered variants
    /// below add 3, 3, 5 and 7 to PLDamage.
    /// </summary>
    public void DownHPG()
    {
        actualHP -= 15;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 12;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP -= PLDamage + 3;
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
        actualHP -= PLDamage + 7;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// PLDamage is 2 × level + 0.5, and MaxHP is (PLDamage + 0.5) × 2 + 1, which is 4 × level + 3.
    /// At level 3 this gives PLDamage 6.5 and MaxHP 15.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1 - 0.5f;
        // All six branches use the same formula. A level outside them, such as 7 or 30, leaves
        // MaxHP at its serialized value (7 by default) while PLDamage still grows with the level.
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 1 + (0);
        }
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 1 + (0);
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 1 + (0);
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 1 + (0);
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 1 + (0);
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 1 + (0);
        }
    }

    /// <summary>
    /// Called after every accepted hit. At zero or below, defeat is scheduled 0.1 s later instead
    /// of running at once. Otherwise the damage clip replaces whatever clip the AudioSource held
    /// and plays from the start.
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

    //Referencia HP
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // Inside FixedUpdate, Time.deltaTime equals the fixed step. With speed 100 and a 0.02
            // s step the bar may move 2 fill units per step, more than its whole 0–1 range, so it
            // reaches the target in one step.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, (Time.deltaTime * speed));
        }
        // This clamp runs after the DownHP call has already set the bar target, so a hit that
        // overshoots zero leaves a negative target. The Image still keeps fillAmount within 0–1.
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
    /// Reached by name through Invoke from CheckHP, 0.1 s after HP reaches zero or below.
    /// </summary>
    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns and reward updates below
        // still run.
        Destroy(this.gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // Whether an orb drops depends on the phase that RandomizeDrop has left in i at this
        // moment.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // This class never changes DropRecovery; only a value of exactly 1 spawns the recovery
        // pickup.
        if (DropRecovery == 1) 
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Each defeat adds 20 experience and 36 score to the static totals on PlayerScript.
        PlayerScript.PlayerExp += 20;
        PlayerScript.Score += 36;
    }

    /// <summary>
    /// Started on each accepted hit. EnemyOnKnockBack blocks non-gatling hits and the chase for 0.1
    /// s, while EnemyKnockBack stays set for 0.3 s and blocks only gatling hits. A later run does
    /// not stop an earlier one, so each run clears its flags on its own schedule.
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
    /// The flash lasts 0.2 s: a yellowish tint, then a partly transparent white, then opaque white.
    /// It always ends at plain white, so any other tint on the renderer is replaced.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color hitColor = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = hitColor;
        yield return new WaitForSeconds(0.1f);
        Color invisibleColor = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = invisibleColor;
        yield return new WaitForSeconds(0.1f);
        Color normalColor = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = normalColor;
    }

    /// <summary>
    /// Editor aid that draws the four range radii around the enemy so they can be tuned in the
    /// Scene view.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(this.transform.position, rangeVision);
        Gizmos.DrawWireSphere(this.transform.position, rangeClose);
        Gizmos.DrawWireSphere(this.transform.position, rangeAttack);
        Gizmos.DrawWireSphere(this.transform.position, rangePersecution);
    }
}
