/*
 * Controls a 2D enemy that follows the player, shoots two-projectile volleys at close range and
 * loses HP to player bullets. Start sizes HP from the static PlayerScript.PlayerLevel, and
 * FixedUpdate then handles the health bar, chasing, range flags, facing and attacks every physics
 * step. Bullet hits enter through OnTriggerEnter2D, which lowers HP, checks for defeat and starts
 * the knockback and flash coroutines. Attack, EnemyOnKnockBack and EnemyKnockBack are timed by
 * coroutines and gate movement, attacks and further damage. faceLeft and enemyDefeated are static,
 * so all instances of this class share them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E0133V2Script : MonoBehaviour
{
    private Transform player;
    public float enemySpeed = 3.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;

    private float inicialSpeed = 2f;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// Bar easing rate. At a 0.02 s step it moves the fill by 2 per step, so any change finishes at
    /// once.
    /// </summary>
    private float speed = 100f;
    /// <summary>
    /// Cycled 0→1→2→0 by RandomizeDrop; EnemyDefeat checks it for the orb drop.
    /// </summary>
    private int i = 0;
    public float DropRecovery, playerPos;

    public float[] RandomDrop;

    public static bool faceLeft,
        enemyDefeated;
    public bool OnRange,
        Attack,
        EnemyOnKnockBack,
        EnemyKnockBack,
        CanMove;
    public Transform EnDefPartic,
        PointImpact,
        SpawnOrbe,
        ProjectilSpawn,
        SpawnDropRecovery;

    public GameObject EnemyDefeatParticlesPrefab,
        HitParticlesPrefab,
        OrbePrefab;

    public GameObject ProjectilPrefab,
        DropRecoveryPrefab;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;
    /// <summary>
    /// Player level copy and the per-hit damage this enemy takes, both set by EnemyMaxHP.
    /// </summary>
    public float PLD, PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fill target written by RefreshHP and approached by EnemyHPController.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    public Transform ZonePointA, ZonePointB;
    public float OnRangeA, OnRangeB;
    public bool NextAttack;

    void Start()
    {
        // A global physics setting for layers 9 and 10, not limited to this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // Static flag, so each new enemy resets it for every instance.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Throws if no object tagged Player exists when Start runs.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // HP is full here, so the bar and its target both begin at 1.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP((actualHP / MaxHP));
    }
    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x,CanvasPos.position.y + 1f);
        // Measured from the Rigidbody position; every range check in this step uses it.
        playerPos = Vector2.Distance(player.position, rb2D.position);
        

        // Speed used by the chase: 0 during the 0.1 s knockback, otherwise 3, overriding the
        // Inspector value.
        if(EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3;
        }

        // Moves only within rangePersecution, when not knocked back or attacking and while ToEvent
        // is 0. At 3 units/s with a 0.02 s step, that is 0.06 units per step.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 targetPos = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, targetPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        // The chase has already used enemySpeed by this point, and the next step overwrites it
        // before moving again.
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 2.5f;
        }

        // Unmatched cases leave OnRange unchanged, for example a distance equal to rangeAttack, or
        // ToEvent nonzero between rangeClose and rangeAttack.
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0)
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

        // The x-scale sign sets the facing and the canvas gets the opposite sign. When both x
        // values are equal, the previous facing stays.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1); faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1); faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }
        Attacking();
        // Starts one more RandomizeDrop each step. Only coroutines that begin while i is 0 change
        // it.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);

        // Player-to-zone-point distances, compared below with playerPos.
        OnRangeA = Vector2.Distance(player.position, ZonePointA.position);
        OnRangeB = Vector2.Distance(player.position, ZonePointB.position);

        // True only when playerPos lies strictly between the two zone distances, A below and B
        // above. The next three checks clear it otherwise, and equal values leave it as it was.
        if(playerPos > OnRangeA && playerPos < OnRangeB)
        {
            NextAttack = true;
        }
        if (playerPos < OnRangeA && playerPos > OnRangeB)
        {
            NextAttack = false;
        }

        if(playerPos < OnRangeA)
        {
            NextAttack = false;
        }

        if (playerPos > OnRangeB)
        {
            NextAttack = false;
        }
    }

    /// <summary>
    /// One volley fires a shot now and a second 0.5 s later. Invoke looks the method up by its name
    /// string, so the string must match SpawnProjectil.
    /// </summary>
    private void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            var Bullet = Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }
    private void SpawnProjectil()
    {
        var Bullet = Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// Frees movement after 0.5 s and allows the next volley after 3 s in total; the chase stays
    /// blocked while Attack is true.
    /// </summary>
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// A single run takes 4 s: i becomes 1 at 1 s, 2 at 2 s and 0 at 4 s.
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
    /// Bullets only hurt while EnemyKnockBack is false, which gives 0.3 s of immunity after each
    /// hit.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            var impactEffect = Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Player")
        {
            var OnHg = PlayerScript.OnHG;
        }
    }
    /// <summary>
    /// At level 0, PLDamage is 0.5 and MaxHP is 16, so it takes 32 hits to reach 0.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// EnemyDefeat runs 0.1 s later. The knockback started after this call lasts 0.3 s, so a second
    /// bullet cannot schedule it again.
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
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        if (actualHP >= MaxHP) { actualHP = MaxHP; }
        if (actualHP < 0) { actualHP = 0; }
    }
    /// <summary>
    /// Destroy is deferred to the end of the frame, so the explosion, drops and the +15 experience
    /// and +12 points still happen.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);

        var exploEffect = Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i == 2)
        {
            var OrbeNumber = Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // The recovery drop needs DropRecovery to equal exactly 1.
        if (DropRecovery == 1) {
            var DropRecoverObject = Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.LevelExp += 15;
        PlayerScript.LevelPoints += 12;
    }
    /// <summary>
    /// Damage is 2 × level + 0.5 and MaxHP is (2 × level + 1) × k + 1, with k = 15, 14, 12, 10, 9
    /// or 6 by level band. Level 12 gives 24.5 damage and 25 × 12 + 1 = 301 HP, which takes 13
    /// hits.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2f + 1) - 0.5f;
        if (PlayerScript.PlayerLevel < 5) { MaxHP = (PLDamage + 0.5f) * 15 + 1f; }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10) { MaxHP = (PLDamage + 0.5f) * 14 + 1f; }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15) { MaxHP = (PLDamage + 0.5f) * 12 + 1f; }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) { MaxHP = (PLDamage + 0.5f) * 10 + 1f; }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25) { MaxHP = (PLDamage + 0.5f) * 9 + 1f; }
        if (PlayerScript.PlayerLevel >= 25) { MaxHP = (PLDamage + 0.5f) * 6 + 1f; }
    }

    /// <summary>
    /// The first flag halts the chase for 0.1 s; the second ignores bullets for 0.3 s.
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
    /// Three-stage hit flash, 0.1 s per stage, ending on opaque white.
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
    /// Editor circles for rangeVision, rangeClose, rangeAttack and rangePersecution.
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
