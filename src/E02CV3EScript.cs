/*
 * Controls a ranged enemy on each physics tick. Start derives health from the player's level and
 * caches the object tagged Player. Every FixedUpdate eases the health bar, measures the player
 * distance, moves toward the player, updates OnRange and facing, and calls Attacking, which fires
 * on a cooldown. Projectile triggers reduce health, start a brief knockback window and a colour
 * flash, and CheckHP schedules EnemyDefeat at zero health. Defeat spawns particles and optional
 * drops and credits experience and score to PlayerScript's static fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ranged enemy that chases the player inside rangeVision, stops within rangeClose, and fires a
/// projectile when the player is inside rangeAttack. Some state flags are static, so every instance
/// of this class shares them.
/// </summary>
public class E02CV3EScript : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float MaxHP = 175f;
    public float actualHP;
    public float enemySpeed = 2.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1.0f;
    public float rangeShoot = 1.0f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 3.5f;
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Counter cycling through 0, 1 and 2 under RandomizeDrop; the orb drops in EnemyDefeat only
    /// when it equals 2.
    /// </summary>
    private int i;

    public float playerPos;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    /// <summary>
    /// Set at Start and at every shot; FixedUpdate compares it with last tick's EnemyPosMove to
    /// decide EnemyOnMove.
    /// </summary>
    public Vector2 EnemyPos;
    public Vector2 EnemyPosMove;
    public float EnemyOnMove;
    public float EnemyOnMovefloat;

    private Transform colPos;

    /// <summary>
    /// Taken from PlayerScript.PlayerLevel a single time in EnemyMaxHP during Start, so a later
    /// level-up changes neither this nor PLDamage.
    /// </summary>
    public float PLD;
    public float PLDamage;

    private float inicialSpeed = 2f;

    /// <summary>
    /// Health bar fill rate, scaled by Time.deltaTime; at a 0.02 s fixed step that is 2 per tick,
    /// which covers the full 0 to 1 range, so the bar reaches its target in a single tick.
    /// </summary>
    private float speed = 100f;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fill ratio target produced by RefreshHP and consumed by EnemyHPController.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    private void Start()
    {
        // Disables collisions between Physics2D layers 9 and 10 for the whole scene, not only for
        // this object.
        Physics2D.IgnoreLayerCollision(9, 10);

        // Order matters: EnemyMaxHP may overwrite MaxHP, so it runs before actualHP is copied, and
        // the starting ratio is 1.
        EnemyMaxHP();
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();

        // A Vector2 assignment leaves z at 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // Requires a Player-tagged object; without one, the lookup yields null and .transform
        // throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        EnemyPos = new Vector2(transform.position.x, transform.position.y);
        EnemyOnMove = 0f;
    }

    private void FixedUpdate()
    {
        EnemyHPController();
        // All range checks in this method use this distance from the Rigidbody position.
        playerPos = Vector2.Distance(player.transform.position, rb2D.position);

        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 2.5f;
        }

        // Speed used by the move step below: 0 inside rangeClose, 2.5 elsewhere.
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 2.5f;
        }

        if (playerPos < rangeVision && PlayerScript.ToEvent == 0f && CanMove == true)
        {
            // Targets a point one unit left of the player. At 2.5 units per second and a 0.02 s
            // step, each tick moves up to 0.05 units. Movement pauses while ToEvent is non-zero or
            // CanMove is false after firing.
            Vector2 target = new Vector2(player.position.x - 1f, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        // The third branch only triggers inside rangeClose with ToEvent non-zero. With ToEvent
        // non-zero between rangeClose and rangeAttack, or with the distance exactly rangeAttack,
        // no branch runs and OnRange is unchanged.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0f)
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
            animator.SetBool("E014CMove", false);
        }

        // Player on the left gives body x scale 1, player on the right gives -1, and CanvasE uses
        // the opposite sign at 0.2. When the x values are equal nothing changes.
        if (player.transform.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1.0f, 1f, 1.0f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.transform.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1.0f, 1f, 1.0f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        // At this point EnemyPosMove is last tick's position, so any displacement from the Start
        // or last-shot position sets EnemyOnMove to 1; it returns to 0 only when Attacking fires.
        if (EnemyPosMove != EnemyPos)
        {
            EnemyOnMove = 1f;
        }

        if (EnemyOnMove == 1f)
        {
            animator.SetBool("E014CMove", true);
        }
        else
        {
            animator.SetBool("E014CMove", false);
        }

        // Later SetBool calls replace earlier ones. The final value is false if CanMove is false,
        // the player is within rangeClose, or they are at or past rangeVision, and true otherwise,
        // before Attacking may clear it.
        if (CanMove == true)
        {
            animator.SetBool("E014CMove", true);
        }

        if (CanMove == false)
        {
            animator.SetBool("E014CMove", false);
        }

        if (playerPos <= rangeClose)
        {
            animator.SetBool("E014CMove", false);
        }

        if (playerPos >= rangeVision)
        {
            animator.SetBool("E014CMove", false);
        }

        // Starts another coroutine on every tick.
        StartCoroutine(RandomizeDrop());

        Attacking();

        // Saved last, after Attacking, so the next tick compares against where the enemy ended
        // this tick.
        EnemyPosMove = new Vector2(transform.position.x, transform.position.y);

        EnemyOnMovefloat = EnemyOnMove;
    }

    /// <summary>
    /// Fires only if OnRange is set, no cooldown is active and ToEvent is 0. It then spawns the
    /// projectile, halts movement and resets EnemyOnMove. CanAttack re-enables moving after 0.5 s
    /// and allows the next shot 3 s after firing.
    /// </summary>
    private void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0f)
        {
            Attack = true;
            CanMove = false;
            EnemyOnMove = 0f;
            animator.SetBool("E014CMove", false);
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            EnemyPos = transform.position;
            StartCoroutine(CanAttack());
        }
    }

    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Started with i at 0, this run moves i to 1 after 1 s, to 2 after 1 more second and back to 0
    /// after 2 more; started with i at 1 or 2, it does nothing.
    /// </summary>
    private IEnumerator RandomizeDrop()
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

    /// <summary>
    /// A matching tag applies damage, tests for defeat, starts knockback and flashes the sprite.
    /// BulletGatlingun hits wait on EnemyKnockBack, which is held for 0.3 s, while every other tag
    /// waits on EnemyOnKnockBack, held for 0.1 s. Only gatling hit particles appear at the bullet
    /// itself.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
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

    public void DownHP()
    {
        // PLDamage is only set in EnemyMaxHP.
        actualHP = actualHP - PLDamage;
        // Health ratio is computed before clamping, so a killing hit can store a negative value.
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Level-independent damage: 22 for Grenade, and 18 for Splash via DownHPS.
    /// </summary>
    public void DownHPG()
    {
        actualHP = actualHP - 22f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - 18f;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At player level 5 (PLDamage 10.5), damage is 17.5 for BulletB, 19.5 for BulletC, 13.5 for
    /// BulletD and 16.5 for BulletE.
    /// </summary>
    public void DownHPb()
    {
        actualHP = actualHP - (PLDamage + 7f);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 9f);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 3f);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 6f);
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At zero or below, EnemyDefeat is invoked by name after 0.1 s, so the method name must stay
    /// in sync; above zero, the damage clip plays. The static enemyDefeated is reset for all
    /// instances.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", .1f);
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
    /// First call in FixedUpdate; keeps actualHP between 0 and MaxHP after hits taken since the
    /// previous tick.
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

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the lines after it still execute. The orb
    /// spawns only if the counter is 2 right now, and the recovery item only if DropRecovery equals
    /// 1. The player gains 35 experience and 40 score.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1f)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 35f;
        PlayerScript.Score = PlayerScript.Score + 40f;
    }

    /// <summary>
    /// PLDamage equals 2 × level + 0.5. At levels 5, 10, 15, 20 and 25, MaxHP is set to 4 × level +
    /// 27; for example, level 10 gives PLDamage 20.5 and MaxHP 67. Other levels leave MaxHP at its
    /// Inspector value, 175 by default.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 2f + 1f - 0.5f;

        if (PlayerScript.PlayerLevel == 5f)
        {
            MaxHP = ((PLDamage + 0.5f) * 2f) + 25f;
        }

        if (PlayerScript.PlayerLevel == 10f)
        {
            MaxHP = ((PLDamage + 0.5f) * 2f) + 25f;
        }

        if (PlayerScript.PlayerLevel == 15f)
        {
            MaxHP = ((PLDamage + 0.5f) * 2f) + 25f;
        }

        if (PlayerScript.PlayerLevel == 20f)
        {
            MaxHP = ((PLDamage + 0.5f) * 2f) + 25f;
        }

        if (PlayerScript.PlayerLevel == 25f)
        {
            MaxHP = ((PLDamage + 0.5f) * 2f) + 25f;
        }
    }

    /// <summary>
    /// Both flags rise on the hit; the first falls after 0.1 s and the second after 0.3 s. Every
    /// accepted hit runs its own copy.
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
    /// A two-step flash lasting 0.2 s: a tint with less blue, then semi-transparent white, then
    /// fully opaque white, which replaces any colour assigned elsewhere.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {
        Color color = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = color;
        yield return new WaitForSeconds(0.1f);
        Color color3 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = color3;
        yield return new WaitForSeconds(0.1f);
        Color color2 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = color2;
    }

    /// <summary>
    /// Editor gizmos showing the vision, proximity, attack and pursuit radii in green.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        //vision radio
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        //proximity radio
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        //shoot radio
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        //persecution radio
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
