/*
 * Drives one enemy that chases the player, fires two-shot volleys at close range, takes damage
 * from tagged projectiles and gives rewards when it dies. Start scales MaxHP from the static
 * player level. Each FixedUpdate then picks a step direction and animator flags, moves toward the
 * player inside rangePersecution, updates the range flags and the HP bar, and calls Attacking.
 * Trigger hits subtract HP through the DownHP variants, and CheckHP schedules EnemyDefeat once HP
 * reaches zero. Coroutines on timers set Attack, CanMove and the two knockback flags, which gate
 * movement, firing and which hits count. The static faceLeft and enemyDefeated are shared by every
 * instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E023JV3Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float actualHP;
    public float enemyStandardSpeed;
    public float MaxHP = 7f;
    public float enemySpeed = 3.0f;

    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1.0f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;
    public float closeSpeed;
    /// <summary>
    /// Phase counter for RandomizeDrop; EnemyDefeat spawns the orb only when this is 2.
    /// </summary>
    int i;
    public float DropRecovery;
    public float[] RandomDrop;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Rate for easing the HP bar. At a 0.02 s step, Time.deltaTime * 100 = 2, which is more than
    /// the whole 0..1 fill range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100f;
    public float playerPos;

    /// <summary>
    /// Static, so the last enemy to update decides its value for all instances.
    /// </summary>
    public static bool faceLeft = false;
    public bool OnRange = false;
    public bool Attack = false;
    public static bool enemyDefeated = false;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;

    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;
    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
    [SerializeField]
    Vector2 enemyPosition;

    private void Start()
    {
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed--;
        }
        else
        {
            enemyStandardSpeed = enemyStandardSpeed - 0;
        }
        // This is a project-wide physics setting, not a per-object one, so it stays in effect
        // after this enemy is destroyed.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP copies MaxHP below, or the enemy would start with the inspector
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
        // Needs an object tagged Player to exist at Start; FindGameObjectWithTag returns null
        // otherwise, and reading .transform then throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1f;
        // actualHP equals MaxHP here, so the bar starts full and RefreshHP sets actualState to 1
        // to match, leaving EnemyHPController nothing to ease at first.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    void FixedUpdate()
    {
        // The horizontal cases are checked first, so y decides only when the x values are equal.
        // Example: with the player at (2,5) and the enemy at (0,0), the target is (1,0) and the
        // enemy animates right, even though the player is mostly above.
        if (player.position.x < transform.position.x)//izquierda
        {
            enemyPosition = new Vector2(transform.position.x - 1, transform.position.y);
        }
        else if (player.position.x > transform.position.x)//derecha
        {
            enemyPosition = new Vector2(transform.position.x + 1, transform.position.y);
        }
        else if (player.position.y < transform.position.y)//abajo
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1);
        }
        else if (player.position.y > transform.position.y)//arriba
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

        //Animación movimiento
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

        playerPos = Vector2.Distance(player.position, rb2D.position);


        // EnemyOnKnockBack belongs to each enemy, so a hit changes only that enemy's speed.
        if (EnemyOnKnockBack == true)
        {
            enemyStandardSpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemyStandardSpeed = enemySpeed;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);
        // The enemy chases only inside rangePersecution, outside knockback, when not attacking and
        // when no event is running. Inside FixedUpdate, Time.deltaTime is the fixed step, so at
        // speed 3 and a 0.02 s step the enemy moves at most 0.06 units per step.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && PlayerScript.ToEvent == 0 && Attack == false)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3;
        }

        // This check runs last, so it decides the speed used on the next step: 0 while attacking
        // and 3 otherwise, whatever the rangeClose check gave.
        if (Attack == true)
        {
            enemySpeed = 0;
        }
        if (Attack == false)
        {
            enemySpeed = 3f;
        }

        animator.SetBool("Move", true);
        //Vida
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Keeps the HP canvas one unit above CanvasPos every physics step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // With the defaults, any distance under rangeAttack during an event is also under
        // rangeClose, so OnRange ends false. At exactly 1.5 with no event, the first two tests
        // fail and the rangeClose test sets it false.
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
        ////coordenas del player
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
        }
        // Called after OnRange is updated, so firing uses this step's range result.
        Attacking();

        // Starts a new coroutine on every physics step. Only the copies that find i at 0 wait and
        // advance it; the others end at once.
        StartCoroutine(RandomizeDrop());

        int RandomDropi = Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Each attack fires two projectiles: one now and one 0.5 s later. Attack belongs to each
    /// enemy, so a firing instance blocks only its own next volley.
    /// </summary>
    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke finds the method by its name string, so renaming SpawnProjectil means
            // changing this string too.
            Invoke("SpawnProjectil", 0.5f);          
            // CanMove comes back after 0.5 s and Attack after 3 s in all, so volleys come at most
            // every 3 s.
            StartCoroutine(CanAttack());
        }
    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// A copy that sees i as 0 waits 1 s and sets 1, waits 1 s and sets 2, then waits 2 s and
    /// resets it to 0. Drops therefore depend on when the death happens within that cycle.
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
    /// The tag checks are independent. Gatling hits are gated by the 0.3 s EnemyKnockBack window
    /// and spawn particles at the bullet. The other hits use the 0.1 s EnemyOnKnockBack window and
    /// PointImpact. Every accepted hit restarts both the knockback and flash coroutines.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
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
    /// The base hit subtracts PLDamage. At player level 3 that is 6.5, so 22 HP drops to 15.5 and
    /// the bar target becomes about 0.70.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Grenade and splash damage are fixed, 12 and 9, and do not scale with player level.
    /// </summary>
    public void DownHPG()
    {
        actualHP = actualHP - 12;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP = actualHP - 9;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP = actualHP - PLDamage - 3;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP = actualHP - PLDamage - 2;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP = actualHP - PLDamage - 3;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        // Example at level 3: 6.5 + 6 = 12.5, so 22 HP drops to 9.5, a fraction of about 0.43.
        actualHP = actualHP - PLDamage - 6;
        RefreshHP(actualHP / MaxHP);
    }
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // Example at level 3: 3 * 2 + 1 - 0.5 = 6.5, and the first branch gives MaxHP = (6.5 +
        // 0.5) * 3 + 1 = 22.
        PLDamage = PLD * 2 + 1 - 0.5f;
        //1°
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 1;

        }
        //2°
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 1;
        }
        //3°
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 1;
        }
        //4°
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 1;
        }
        //5°
        if (PlayerScript.PlayerLevel == 20)
        {
            // Level 20: PLDamage is 40.5, so MaxHP = 41 * 2 + 1 = 83.
            MaxHP = (PLDamage + 0.5f) * 2f + 1;
        }
        //6°
        if (PlayerScript.PlayerLevel == 25)
        {
            // Level 25: PLDamage is 50.5, so MaxHP = 51 + 1 = 52.
            MaxHP = (PLDamage + 0.5f) * 1 + 1;
        }
    }
    public void CheckHP()
    {
        enemyDefeated = false;
        // Defeat is delayed 0.1 s, and the damage sound plays only on hits that leave HP above
        // zero.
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
        // Only stores the target fraction; EnemyHPController moves the visible bar toward it on
        // later steps.
        actualState = (healthPercentage);
    }
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // The clamp runs after the bar update, so the fraction already passed to RefreshHP can be
        // below zero.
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
        // Destroy takes effect at the end of the frame, so the particle, drop and score lines
        // below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // DropRecovery is an inspector value, and only exactly 1 spawns the recovery pickup.
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Each defeat adds 15 experience and 12 score to static player counters.
        PlayerScript.PlayerExp += 15;
        PlayerScript.Score += 12;
    }
    /// <summary>
    /// Sets two windows: movement and most hits are locked for 0.1 s, and gatling hits for
    /// 0.3 s.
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
    /// Flashes a tint, then a semi-transparent white, then opaque white over 0.2 s. The last step
    /// overwrites any other sprite color.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color colorTemp = new Color(1, 1, 0.6666667f, 1);
        spriteRenderer.color = colorTemp;
        yield return new WaitForSeconds(0.1f);
        colorTemp = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = colorTemp;
        yield return new WaitForSeconds(0.1f);
        colorTemp = new Color(1, 1, 1, 1);
        spriteRenderer.color = colorTemp;
    }
    /// <summary>
    /// Draws the vision, close, attack and chase radii in the editor.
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
