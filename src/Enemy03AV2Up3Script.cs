/*
 * Runs a ranged enemy whose health and per-hit damage both scale with the player's level. Start
 * sizes MaxHP and the per-hit loss through EnemyMaxHP. FixedUpdate then turns the enemy toward the
 * player, keeps the HP canvas following the body, and fires a projectile whenever the player is
 * within rangeAttack. Bullets tagged BulletGatlingun reach OnTriggerEnter2D, which runs DownHP,
 * CheckHP and two timed coroutines for hit immunity and a colour flash. DownHP only records the
 * new health ratio in actualState, and EnemyHPController moves the bar toward it on later fixed
 * steps. When health reaches 0, EnemyDefeat runs 0.1 s later, spawns effects and possible drops,
 * and pays experience into PlayerScript.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Enemy03AV2Up3Script : MonoBehaviour
{
    public float rangeVision = 6.0f;
    public float rangeClose = 1.0f;
    public float rangeAttack = 2;

    public float MaxHP = 25;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Rate per second for the HP bar's MoveTowards. In FixedUpdate it is multiplied by the fixed
    /// step: with a 0.02 s step it gives 2, more than the whole 0–1 fill range, so the bar reaches
    /// its target in one call.
    /// </summary>
    private float speed = 100f;

    public SpriteRenderer spriteRenderer;
    public Animator animator;


    public Rigidbody2D rb2D;
    public Collider2D colaider;

    Transform player;
    /// <summary>
    /// RandomizeDrop moves i from 0 to 1 to 2 and back to 0 on timers. EnemyDefeat drops an orb
    /// only when i is 2 at that moment.
    /// </summary>
    int i = 0;

    /// <summary>
    /// EnemyDefeat spawns the recovery item only when this is exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are shared by every instance of this class, so one enemy's defeat
    /// state applies to all of them; attack and knockback state is kept per enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    public float actualHP;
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
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public AudioSource audioSource;
    public AudioClip soundDamage;
    Transform colPos;

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;


    void Start()
    {

        // The layer collision matrix is global, so this turns off contacts between layers 9 and 10
        // for every object in the scene, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10);

        // MaxHP must be computed before actualHP copies it, so the enemy starts at full health.
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        // Converting to Vector2 and back keeps x and y but sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        // Looked up once here. FixedUpdate reads it every step, so an object tagged Player must
        // exist when the enemy starts.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // Moving toward the value it already holds leaves fillAmount unchanged. The fill is then
        // set to 1 and finally to the health ratio below.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount,
        actualState, speed * Time.deltaTime);
        EnemyHPBarr.fillAmount = 1f;

        // actualHP equals MaxHP here, so the ratio is 1. The bar starts full and actualState
        // matches it, leaving EnemyHPController nothing to animate until the first hit.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
        // Recomputes PLDamage and MaxHP from the current level; actualHP keeps the value copied
        // earlier.
        EnemyMaxHP();


    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        // Rewritten every step, so the label follows any change to MaxHP.
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        playerPos = Vector2.Distance(player.position, rb2D.position);
        // CanAttack keeps Attack true for 2 s after each shot, so this fires at most one
        // projectile per 2 s, and only while PlayerScript.ToEvent is 0.
        if (playerPos <= rangeAttack && !Attack && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }

        // An x scale of 1 faces left and -1 faces right. If both x positions are equal, neither
        // branch runs and the last facing stays. faceLeft is static, so the last enemy updated
        // sets it for every instance.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        // A new RandomizeDrop coroutine starts every fixed step. Those that begin while i is not 0
        // end at once, so only ones started while i is 0 advance the cycle.
        StartCoroutine(RandomizeDrop());
        int rand = Random.Range(0, RandomDrop.Length);
    }

    void Attacking()
    {
        // Set before the projectile spawns and cleared by CanAttack; this flag is what blocks the
        // next call from FixedUpdate.
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());

    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2);
        Attack = false;

    }

    /// <summary>
    /// Each run that starts with i at 0 sets i to 1 after 1 s, to 2 after 2 s and back to 0 after 4
    /// s. Overlapping runs can shift these moments.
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
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun")
        {
            // EnemyOnKnockBack stays true for 0.1 s after a hit, so bullets arriving in that
            // window deal no damage and spawn no particles.
            if (!EnemyOnKnockBack)
            {
                colPos = col.transform;
                Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
                DownHP();
                CheckHP();

                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
    }
    public void DownHP()
    {
        // PLDamage is 2 × level + 0.5, set by EnemyMaxHP. The ratio passed on can fall below 0;
        // actualHP itself is clamped to 0 on the next fixed step by EnemyHPController.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void CheckHP()
    {
        // enemyDefeated is static, so this hit clears it for every instance.
        enemyDefeated = false;
        if (actualHP <= 0f)
        {
            // Defeat is delayed 0.1 s. The damage sound plays only for hits that leave health
            // above 0.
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
            // Moves the fill by at most speed × deltaTime per step toward the latest ratio from
            // RefreshHP.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, speed * Time.deltaTime);
        }

        // Keeps actualHP between 0 and MaxHP.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0f)
        {
            actualHP = 0f;
        }
    }

    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the rest of this method still runs and
        // can read this object's transforms.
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

        // The two level checks never both pass. Level 25 or more gives 19 experience and 20
        // points; lower levels give 18 and 19.
        if (PlayerScript.PlayerLevel >= 25f)
        {
            PlayerScript.LevelExp += 19f;
            PlayerScript.LevelPoints += 20f;
        }
        if (PlayerScript.PlayerLevel < 25f)
        {
            PlayerScript.LevelExp += 18f;
            PlayerScript.LevelPoints += 19f;
        }
    }
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // PLDamage + 0.5 equals 2 × level + 1. At level 3, PLDamage is 6.5 and MaxHP is 7 × 15 − 1
        // = 104, which takes 16 hits. At level 25, PLDamage is 50.5 and MaxHP is 51 × 2 − 1 = 101,
        // which takes 2 hits.
        PLDamage = ((PLD * 2) + 1) - 0.5f;

        // The level ranges do not overlap, so exactly one multiplier applies: 15 below level 5,
        // then 9, 7, 6, 5, and 2 from level 25.
        if (PlayerScript.PlayerLevel < 5f)
        {
            MaxHP = ((PLDamage + 0.5f) * 15) - 1;
        }
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 10f)
        {
            MaxHP = ((PLDamage + 0.5f) * 9) - 1;
        }
        if (PlayerScript.PlayerLevel >= 10f && PlayerScript.PlayerLevel < 15f)
        {
            MaxHP = ((PLDamage + 0.5f) * 7) - 1;
        }
        if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            MaxHP = ((PLDamage + 0.5f) * 6) - 1;
        }
        if (PlayerScript.PlayerLevel >= 20f && PlayerScript.PlayerLevel < 25f)
        {
            MaxHP = ((PLDamage + 0.5f) * 5) - 1;
        }
        if (PlayerScript.PlayerLevel >= 25f)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) - 1;
        }
    }
    /// <summary>
    /// EnemyOnKnockBack blocks damage for 0.1 s, while EnemyKnockBack stays true for 0.3 s in
    /// total.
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
    IEnumerator ChangeColorEnemy()
    {
        // Tints the sprite yellowish, then makes it partly transparent, then restores opaque
        // white, each step lasting 0.1 s.
        Color LumsaColor = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = LumsaColor;

        yield return new WaitForSeconds(0.1f);
        Color ClearColor = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = ClearColor;

        yield return new WaitForSeconds(0.1f);
        Color OrigColor = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = OrigColor;

    }

    void OnDrawGizmos()
    {
        // rangeAttack is the only one of the three ranges that gates behaviour in this class.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
