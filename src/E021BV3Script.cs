/*
 * Runs one enemy of the same design as E021AV3Script: it chases the player, fires three-shot
 * volleys in range, takes fixed damage per projectile tag and dies with rewards. Start adds the
 * enemy to the stage counter, sets MaxHP from the player's level and fills the HP bar. FixedUpdate
 * handles movement, facing, the bar and attacking on each physics step. Trigger hits lower HP, and
 * CheckHP schedules EnemyDefeat at zero. Timed flags from coroutines block chasing, firing and
 * repeat hits, and the counter i cycled by RandomizeDrop decides the orb drop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class E021BV3Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float MaxHP = 7;
    public float actualHP;

    public float enemyStandardSpeed = 1.5f;
    public float enemySpeed;
    public float closeSpeed;

    /// <summary>
    /// RandomizeDrop moves it through 0, 1 and 2; an orb drops only if it reads 2 when EnemyDefeat
    /// runs.
    /// </summary>
    int i;

    /// <summary>
    /// A recovery item drops only when this equals 1; it is set only from the inspector.
    /// </summary>
    public float DropRecovery;

    public float[] RandomDrop;

    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 3f;
    public float rangePersecution = 6.5f;

    /// <summary>
    /// Distance between the player and this rigidbody, refreshed each physics step.
    /// </summary>
    public float playerPos;

    /// <summary>
    /// Static field shared by all instances; the last enemy to update decides its value.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;
    public bool Attack;

    public static bool enemyDefeated;

    /// <summary>
    /// True for 0.1 s after a hit; it pauses chasing and blocks every projectile tag except
    /// BulletGatlingun.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// True for 0.3 s after a hit; only gatling bullets are gated by it.
    /// </summary>
    public bool EnemyKnockBack;
    public bool CanMove;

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
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fill fraction the bar moves toward; written by RefreshHP and read in EnemyHPController.
    /// </summary>
    float actualState;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Easing rate for the bar; at 0.02 s per step it allows a change of 2, so any change within 0
    /// to 1 finishes in one step.
    /// </summary>
    private float speed = 100f;

    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // Paired with the decrement in EnemyDefeat.
        StageTimeScript.NoEnemiesOnField++;

        // With the purchase flag at 1, base speed drops by 1, e.g. 1.5 to 0.5.
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed = (enemyStandardSpeed) - 1f;
        }
        else
        {
            enemyStandardSpeed = (enemyStandardSpeed) - 0f;
        }

        // This setting is global to Physics2D and affects every object on layers 9 and 10.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP is copied and before the bar fraction is taken.
        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;

        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // A Player-tagged object must exist at Start; movement and facing read it every step.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // These steps leave the bar at the full fraction 1 with actualState matching, so nothing
        // eases at spawn.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;

        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        // Keeps the HP canvas one unit above CanvasPos.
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

        // Chasing needs the player within rangePersecution, no 0.1 s knockback, no running attack
        // cycle and ToEvent at 0; MoveTowards never steps past the player.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 TargetPosition = new Vector2(player.position.x, player.position.y);
            Vector2 newPostion = Vector2.MoveTowards(rb2D.position, TargetPosition, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(newPostion);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }
        else
        {
            enemySpeed = enemyStandardSpeed;
        }


        // At exactly rangeAttack, or within it during an event but outside rangeClose, none of the
        // branches runs and OnRange keeps its last value.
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


        // The body and its canvas are mirrored together to face the player.
        if (player.position.x <= transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        // Uses the OnRange value just computed in this step.
        Attacking();

        // Starts another RandomizeDrop coroutine on every physics step, so many overlap.
        StartCoroutine(RandomizeDrop());
    }

    void Attacking()
    {

        // Sets Attack first so later steps can't start another volley until CanAttack clears it
        // after 3 s; one shot now, two from the A and B points 0.5 s later.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The method is found by name at run time, so this string must match SpawnProjectil.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawnA.position, ProjectilSpawnA.rotation);
        Instantiate(ProjectilPrefab, ProjectilSpawnB.position, ProjectilSpawnB.rotation);
    }

    /// <summary>
    /// Unblocks movement after 0.5 s and firing after a further 2.5 s.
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

        // A coroutine that starts with i at 0 sets it to 1 after 1 s, 2 after 2 s and 0 after 4 s;
        // the inner checks always pass after each assignment. Because many overlap, i at defeat
        // depends on timing.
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

    /// <summary>
    /// Damage per tag: Bullet 12, BulletB 15, BulletC 18, BulletD 23, BulletE 30, Grenade 15,
    /// Splash 12; HP is lowered before CheckHP so the kill check sees it.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {

        // Gatling hits use the longer 0.3 s window and spawn particles at the bullet instead of
        // PointImpact.
        if (col.tag == "BulletGatlingun")
        {
            if (EnemyKnockBack == false)
            {
                colPos = col.transform;

                Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

                DownHP();

                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "Bullet")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHP();

                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletB")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHPb();

                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletC")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHPc();

                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletD")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHPd();

                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletE")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHPe();

                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "Grenade")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHPG();

                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "Splash")
        {
            if (EnemyOnKnockBack == false)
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
    /// Each variant subtracts a fixed amount and updates the bar target; the fraction can drop
    /// below zero on an overkill.
    /// </summary>
    public void DownHP()
    {
        actualHP -= 12;
        RefreshHP(actualHP / MaxHP);
    }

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
        actualHP -= 15;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= 18;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= 23;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= 30;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// MaxHP is set only for levels under 5 and at exactly 5, 10, 15, 20 or 25, e.g. level 20 gives
    /// 43; other levels keep the inspector value.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = 24f;

        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = 26;
        }

        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 26 + 3;
        }

        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 26 + 8;
        }

        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 26 + 12;
        }

        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 26 + 17;
        }

        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 26 + 23;
        }
    }

    /// <summary>
    /// A kill runs EnemyDefeat after 0.1 s; a non-lethal hit plays soundDamage.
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
    /// Bounds actualHP to the range 0 to MaxHP once damage has landed.
    /// </summary>
    void EnemyHPController()
    {
        // This code gives some smoothness to the hitpoint bar.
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
    /// The object is removed only at the end of the frame, so the drops and rewards below still
    /// run: 20 experience and 36 score.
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

        PlayerScript.PlayerExp += 20;
        PlayerScript.Score += 36;

        StageTimeScript.NoEnemiesOnField--;
    }

    /// <summary>
    /// Two flags with different lengths, 0.1 s and 0.3 s, used by the different hit checks.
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
    /// A short hit flash: yellowish, then translucent white, then opaque white, 0.1 s apart.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color yellow = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = yellow;
        yield return new WaitForSeconds(0.1f);
        Color blueC = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = blueC;
        yield return new WaitForSeconds(0.1f);
        Color whiteC = new Color(1f, 1f, 1f, 1);
        spriteRenderer.color = whiteC;
    }

    /// <summary>
    /// Shows the four range radii around the enemy in the editor.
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
