/*
 * Gives one 2D enemy a chase, a ranged attack and hit handling, all driven from FixedUpdate. Start
 * first works out MaxHP and per-hit damage from the player's level, fills the HP bar and locates
 * the object tagged Player. Each physics step then eases the bar toward its target, moves the body
 * toward the player within the chase radius, turns it to face the player and fires on a 2-second
 * cooldown. Trigger contacts subtract tag-dependent damage, open a short knockback window and
 * flash the sprite. At zero HP a delayed EnemyDefeat spawns drops and credits experience and score
 * to PlayerScript's static fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// faceLeft and enemyDefeated are static, so every instance of this class reads and writes the same
/// two values.
/// </summary>
public class E012BV3Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// Looked up by tag in Start, and its position is read on every physics step.
    /// </summary>
    Transform player;

    public float enemySpeed = 3.0f;
    /// <summary>
    /// Start overrides this: EnemySpeedPurchased equal to 1 subtracts one, and any other value sets
    /// it to 2.
    /// </summary>
    public float enemyStandardSpeed = 3.0f;
    public float rangeVision = 6.0f;
    public float rangeClose = 1.0f;
    public float rangeAttack = 2.0f;
    public float rangePersecution = 6.5f;
    public float closeSpeed;
    /// <summary>
    /// Moved through 0, 1 and 2 by RandomizeDrop, and read by EnemyDefeat to decide the orb drop.
    /// </summary>
    int i;

    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    //---VIDA
    public float actualHP;
    /// <summary>
    /// EnemyMaxHP overwrites this in Start with 9 × player level + 2.
    /// </summary>
    public float MaxHP=40;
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
    /// <summary>
    /// True for the first 0.1 s after a counted hit; the chase and all non-Gatling hit branches
    /// wait on it.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// True for 0.3 s after a counted hit, and read only by the BulletGatlingun branch.
    /// </summary>
    public bool EnemyKnockBack;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;
    public float PLD;
    /// <summary>
    /// 3 × player level + 0.5, computed in EnemyMaxHP; the bullet tag variants add a fixed bonus to
    /// it.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    float inicialSpeed = 2.0f;
    float speed = 100f;

    /// <summary>
    /// HP fraction the bar moves toward; only RefreshHP and Start write it.
    /// </summary>
    float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed = enemyStandardSpeed - 1;
        }
        else
        {
            enemyStandardSpeed = 2;
        }

        PLD = PlayerScript.PlayerLevel;
        // Computes MaxHP and PLDamage so that actualHP can copy MaxHP on the next line.
        EnemyMaxHP();
        // This layer rule is global and stays in effect for every object on layers 9 and 10.
        Physics2D.IgnoreLayerCollision(9, 10);
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;
        //---VIDA
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // The bar opens at the full fraction, and the matching target stops EnemyHPController from
        // moving it until damage arrives.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Uses the fixed timestep through Time.deltaTime for both the movement step and the bar
    /// easing.
    /// </summary>
    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Positions the HP canvas one unit above CanvasPos on every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack == true)
        {
            enemySpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = enemyStandardSpeed;
        }

        // The body steps toward the player by enemySpeed × deltaTime; for example, 2 × 0.02 = 0.04
        // units per step, never past the player's position.
        if (playerPos <= rangePersecution && (EnemyOnKnockBack == false) && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(newPos);
            animator.SetBool("Move", true);
        }

        // Out of chase range, the Move flag set at the top of the step is switched back off.
        if (playerPos > rangePersecution)
        {
            animator.SetBool("Move", false);
        }


        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
            animator.SetBool("Move", false);
        }
        else
        {
            enemySpeed = 3;
        }

        // Firing also needs ToEvent to be 0. This enemy's Attack flag is released 2 s later by
        // CanAttack.
        if (playerPos <= rangeAttack && Attack==false && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }


        // The sprite's x scale is 1 with the player on the left and -1 on the right, and the
        // canvas scale takes the same sign. Equal x positions change nothing.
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

        // Called on every step; calls made while i is not 0 return at once.
        StartCoroutine(RandomizeDrop());

        int index = Random.Range(0, RandomDrop.Length);
    }
    /// <summary>
    /// Attack is set before the cooldown starts, so later steps in range skip this call until
    /// CanAttack clears it.
    /// </summary>
    void Attacking()
    {
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2.0f);
        Attack = false;
    }
    void CheckMoving()
    {
    }

    /// <summary>
    /// Holds i at 0, then 1, for a second each, then at 2 for two seconds before resetting it to 0.
    /// </summary>
    IEnumerator RandomizeDrop()
    {

        if (i == 0)
        {
            yield return new WaitForSeconds(1.0f);
            i = 1;

            if (i == 1)
            {
                yield return new WaitForSeconds(1.0f);
                i = 2;

                if (i == 2)
                {
                    yield return new WaitForSeconds(2.0f);
                    i = 0;
                }
            }
        }

    }
    /// <summary>
    /// The branch chosen by col.tag runs in a fixed order: particles, HP loss, the defeat check,
    /// then knockback and the flash. Gatling particles spawn at the bullet's transform, and all
    /// other tags use PointImpact.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {

        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)//BulletGatlingun
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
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

        // These two tags remove a constant 20 and 12 HP, independent of PlayerScript.PlayerLevel.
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
    /// At level 2, PLDamage is 6.5 and MaxHP is 20, so three hits leave 0.5 HP and the fourth
    /// defeats the enemy.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 20;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 12;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= PLDamage + 1;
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
    /// <summary>
    /// Strongest bullet tag: at level 2 it removes 11.5, so two hits (23) defeat a 20 HP enemy.
    /// </summary>
    public void DownHPe()
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At zero or below, EnemyDefeat runs 0.1 s later through a string-named Invoke; otherwise
    /// soundDamage plays.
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
    /// Writes only the target fraction; EnemyHPController animates the bar on later steps.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;

    }
    /// <summary>
    /// At 100 units per second and a 0.02 s step, the bar can move 2 per step, so any change
    /// completes at once. actualHP is then held inside 0 to MaxHP.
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
            actualHP = 0;
        }
    }

    /// <summary>
    /// The object is removed at the end of the frame, so the spawns below still use its transforms.
    /// The orb drops when i is 2, the recovery item when DropRecovery is 1. Players at level 25 or
    /// higher receive 20 experience and 23 score, and others receive 16 and 19.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(DropRecovery==1)
        {
            Instantiate(DropRecoveryPrefab,SpawnDropRecovery.position,SpawnDropRecovery.rotation);
        }

        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.PlayerExp += 20f;
            PlayerScript.Score += 23;
        }
        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.PlayerExp += 16f;
            PlayerScript.Score += 19;
        }
    }

    /// <summary>
    /// All six bands compute the same value: with level 2, PLDamage is 6.5 and MaxHP is (7 × 3) − 1
    /// = 20.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (((PLD * 3) + 1) - 0.5f);

        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
    }
    /// <summary>
    /// After 0.1 s, chasing and most hits resume, and after another 0.2 s, Gatling hits count
    /// again.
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
    /// Tints the sprite pale yellow, then white at about 70 % alpha, each for 0.1 s, and ends on
    /// opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color orange = new Color(1f, 1f, 0.66666667f, 1f);
        spriteRenderer.color = orange;
        yield return new WaitForSeconds(0.1f);

        Color vidrio = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = vidrio;
        yield return new WaitForSeconds(0.1f);

        Color white = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = white;
    }

    /// <summary>
    /// Editor outlines for the vision, close, attack and chase radii.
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
