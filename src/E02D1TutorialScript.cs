/*
 * Runs a tutorial enemy that does not move its own body. It fires one projectile at the player
 * inside a short radius and dies after a level-scaled number of Gatling hits. Start fixes MaxHP at
 * 32 and the per-hit damage from PlayerScript.PlayerLevel, registers the enemy in
 * Stage0Script.E02DInStage, and fills the health bar. Each physics step, FixedUpdate eases the bar
 * toward actualState, keeps the canvas above the enemy, attacks, turns to face the player, and
 * rolls the index that decides the recovery drop. A hit lowers HP and the bar target together; at
 * zero HP, EnemyDefeat spawns drops, pays experience and unregisters the enemy.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E02D1TutorialScript : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    private Transform player;

    int i;
    public float DropRecovery;
    /// <summary>
    /// Only the length is read: FixedUpdate rolls an index below it into test, and a roll of 1 at
    /// death spawns the recovery drop.
    /// </summary>
    public float[] RandomDrop;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    public float playerPos;

    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public float actualHP;
    public float MaxHP;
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
    private float inicialSpeed = 2f;
    /// <summary>
    /// Bar easing rate in fill units per second. At a 0.02 s step that is 2 per step, more than the
    /// whole 0–1 range, so the bar reaches its target in a single step.
    /// </summary>
    private float speed = 100f;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
    public float test;
    private void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        // Counts live instances; EnemyDefeat subtracts the one added here.
        Stage0Script.E02DInStage = Stage0Script.E02DInStage + 1;
        Physics2D.IgnoreLayerCollision(9, 10);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform; //player referenca
        // These steps end with the bar full and actualState at 1, because actualHP was just set to
        // MaxHP and the MoveTowards call targets the current fill.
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

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // With the default 2-unit radius the enemy fires once, then CanAttack blocks further shots
        // for 2 s.
        if (playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 0f) //da li je blizu za napad
        {
            Attacking();
        }
        if (player.position.x < transform.position.x) //provera da li je igrac levo
        {
            transform.localScale = new Vector3(1f, 1f, 1f); //rotacija
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f); //rotacija
        }
        else if (player.position.x > transform.position.x) //provera da li je igrac desno
        {
            transform.localScale = new Vector3(-1f, 1f, 1f); //rotacija
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f); //rotacija
        }
        StartCoroutine(RandomizeDrop());

        // Re-rolled every step, so only the last roll before death counts. With four entries the
        // drop chance is one in four; with a length of 0 or 1 the roll is always 0 and no recovery
        // drop spawns.
        int randomIndex = UnityEngine.Random.Range(0, RandomDrop.Length); //Unity random, lower bound inclusive (0), upper bound exclusive array length
        test = randomIndex;
    }

    void Attacking()
    {
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }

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
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && !EnemyOnKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    //enemy HP
    public void DownHP()
    {
        // Example: level 3 gives PLDamage 6.5, so 32 HP drops to 25.5 and the bar target to about
        // 0.8; the fifth hit takes HP below zero.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
        }  //provera da li je enemy mrtav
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
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0f)
        {
            actualHP = 0f;
        }
    }

    public void EnemyDefeat() //deaktiviranje enemyja
    {
        // Destroy waits until the end of the frame, so the drops, rewards and counter update below
        // still run.
        Destroy(this.gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        if (test == 1)
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);

        // The two level tests exclude each other, so each defeat pays exactly one reward: 25
        // experience and 29 points from level 25, otherwise 18 and 15.
        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.LevelExp += 25f;
            PlayerScript.LevelPoints += 29f;
        }
        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.LevelExp += 18f;
            PlayerScript.LevelPoints += 15f;
        }
        Stage0Script.E02DInStage = Stage0Script.E02DInStage - 1;
    }
    private void EnemyMaxHP()
    {
        // Per-hit damage is twice the level plus 0.5, fixed at Start. Level 0 needs 64 hits on the
        // 32 HP; level 10, at 20.5 per hit, needs 2.
        PLDamage = PLD * 2 + 1f - 0.5f;
        MaxHP = 32;
    }
    IEnumerator OutOfKnockBack() //kada se udari enemy u knockback, vrati ga u igru
    {
        // While EnemyOnKnockBack is set, Gatling hits are ignored for 0.1 s; this is the per-hit
        // immunity window of each enemy.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        // EnemyKnockBack stays set 0.2 s longer than the hit guard, 0.3 s in all.
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;

        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }
    
    /// <summary>
    /// A 0.2 s hit flash: a yellowish tint for 0.1 s, then partly transparent white for 0.1 s, then
    /// the normal colour.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color ColorAfter = new Color(1, 1, 0.6666667f, 1f);
        spriteRenderer.color = ColorAfter;

        yield return new WaitForSeconds(0.1f);
        Color ColorBetween = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = ColorBetween;

        yield return new WaitForSeconds(0.1f);
        Color ColorBefor = new Color(1, 1, 1, 1f);
        spriteRenderer.color = ColorBefor;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
