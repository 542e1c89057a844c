/*
 * Makes an enemy that chases the player, fires projectiles when close, takes damage from tagged
 * triggers and drops rewards when killed. Start scales MaxHP from the player's level and fills the
 * health bar. Each FixedUpdate picks the facing and animation from the player's position, moves
 * toward the player inside rangePersecution, updates the floating HP canvas and calls Attacking.
 * OnTriggerEnter2D subtracts HP through one of the DownHP variants, and CheckHP then schedules
 * EnemyDefeat once HP reaches zero. Movement and attacks run only while the static
 * PlayerScript.ToEvent is 0, and faceLeft and enemyDefeated are static, so every instance shares
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class E09V3JScript : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float MaxHP = 7;
    public float actualHP;
    /// <summary>
    /// Cycle counter that RandomizeDrop moves through 0, 1, 2 and back to 0; EnemyDefeat spawns the
    /// orb only if it is 2 at death.
    /// </summary>
    int i;
    /// <summary>
    /// The recovery item is spawned only when this is exactly 1; nothing in this class changes it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    public float enemySpeed = 5;
    float inicialSpeed = 2;
    public float rangeVision = 7, rangeClose = 2, rangeShoot = 1, rangeAttack = 1.5f, rangePersecution = 5;
    public float playerPos;
    /// <summary>
    /// Static, so the last enemy to run FixedUpdate decides its value for every reader.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    /// <summary>
    /// Reset to false in Start and on every CheckHP call.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;
    [SerializeField]
    Vector2 enemyPosition;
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
    Transform colPos;
    public float PLD;
    /// <summary>
    /// Per-hit base damage taken from player shots, derived from the player level in EnemyMaxHP.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    /// <summary>
    /// Rate for easing the bar. Fill runs from 0 to 1, so at a 0.02 s step the allowed move is 2,
    /// and the bar reaches its target in one step.
    /// </summary>
    float speed = 100.0f;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction (HP over MaxHP) that EnemyHPController eases the bar toward.
    /// </summary>
    float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // This setting is global for Physics2D, so it affects every object on these two layers,
        // not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10);
        // Must run before actualHP is assigned so the enemy starts with the level-scaled MaxHP.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Needs an object tagged Player in the scene at Start; otherwise reading .transform on the
        // null result throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // actualHP equals MaxHP here, so the bar starts full and the target fraction is 1.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        // The x axis wins: y is compared only when both x positions are exactly equal. Example:
        // player (3,5) and enemy (4,0) gives enemyPosition (3,0), which selects MoveLeft.
        if (player.position.x < transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x - 1, transform.position.y);
        }

        else if (player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1, transform.position.y);
        }

        else if (player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1);
        }

        else if (player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1);
        }

        else if (player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }

        else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }

        // Exactly one direction flag is left true; while ToEvent is non-zero none change, so the
        // last direction stays.
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }

        else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }

        else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }

        else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }

        // World-space distance between the player and this rigidbody, reused by the chase and
        // range checks below.
        playerPos = Vector2.Distance(player.position, rb2D.position);
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 5;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);
        // MoveTowards caps each step at enemySpeed times the step time. At 5 and a 0.02 s step
        // that is 0.1 units, and it never overshoots the player.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 targerPositionn = new Vector2(player.position.x, player.position.y);
            Vector2 codePos = Vector2.MoveTowards(rb2D.position, targerPositionn, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(codePos);
        }
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 5;
        }
        // These assignments come last, so after each step enemySpeed is 0 during an attack and 5
        // otherwise.
        if (Attack == true)
        {
            enemySpeed = 0;
        }
        if (Attack == false)
        {
            enemySpeed = 5;
        }

        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Keeps the HP canvas one unit above CanvasPos every physics step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // A distance exactly equal to rangeAttack leaves OnRange unchanged. While an event runs
        // and the player is inside rangeAttack, the third branch clears OnRange whenever the
        // distance is below rangeClose, which the defaults (1.5 and 2) always satisfy.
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
        // Scale x of -1 mirrors the sprite when the player is to the right, and the canvas x scale
        // gets the same sign. Equal x positions keep the previous facing.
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
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    void Attacking()
    {
        // Attack blocks re-entry until CanAttack clears it. Each attack fires one projectile now
        // and a second one 0.5 s later through Invoke.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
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
    /// CanMove comes back after 0.5 s and Attack after 3 s in total, so attacks start at most once
    /// every 3 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;

        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Acts only when i is 0. A single run sets i to 1 after 1 s, to 2 after another 1 s, and back
    /// to 0 after 2 more s. Runs started while i is 1 or 2 end at once.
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
    /// Gatling hits are gated by EnemyKnockBack, which stays set for 0.3 s. Other weapons are gated
    /// by EnemyOnKnockBack, which stays set for 0.1 s. Both flags belong to each enemy.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        // Tags are single strings, so at most one block runs per trigger. Only gatling hits place
        // particles at the collider; the rest use PointImpact. Every hit sets both knockback
        // flags, so any bullet also blocks gatling damage for 0.3 s.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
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
    /// Example at player level 5: PLDamage is 10.5, so Bullet deals 10.5, BulletB 16.5, BulletC and
    /// BulletE 19.5, BulletD 20.5; Grenade and Splash deal a flat 25 and 26.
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
        actualHP -= 26;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= PLDamage + 6;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 10;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Death is delayed 0.1 s through Invoke; surviving hits play the damage clip instead. actualHP
    /// can go below zero here until EnemyHPController clamps it.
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
    /// Only stores the target; the visible bar moves in EnemyHPController on the next physics step.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // Clamps actualHP into the range 0 to MaxHP after the bar has been moved.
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
    /// Destroy takes effect at the end of the frame, so the particles, drops and rewards below
    /// still run. Each kill adds 18 experience and 16 score.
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

        PlayerScript.PlayerExp += 18;
        PlayerScript.Score += 16;
    }

    /// <summary>
    /// PLDamage is 2 × level + 0.5. MaxHP changes only at levels 5, 10, 15, 20 and 25; other levels
    /// keep the serialized value. Example: level 10 gives PLDamage 20.5 and MaxHP 21 × 3 + 10 = 73;
    /// level 5 gives 11 × 3 + 15 = 48.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1 - 0.5f;

        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 15;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 10;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 9;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 7;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 5;
        }
    }

    /// <summary>
    /// While EnemyOnKnockBack is set, the chase in FixedUpdate is also skipped.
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
    /// Tints the sprite for 0.1 s, shows it translucent for 0.1 s, then restores opaque white,
    /// replacing any colour set elsewhere.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color yellow = new Color(1, 1, 0.6666667f, 1);
        spriteRenderer.color = yellow;

        yield return new WaitForSeconds(0.1f);
        Color White = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = White;

        yield return new WaitForSeconds(0.1f);
        Color Orignal = new Color(1, 1, 1, 1);
        spriteRenderer.color = Orignal;
    }

    /// <summary>
    /// Draws only the vision, close and attack radii in the editor; rangeShoot and rangePersecution
    /// are not drawn.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
