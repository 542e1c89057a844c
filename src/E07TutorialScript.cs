/*
 * Drives a tutorial enemy that does not move. It turns to face the player, fires a projectile when
 * the player is within attack range, and takes damage from gatling bullets. Start reads the
 * player's level to set the damage each hit does, and resets the flags. FixedUpdate then runs
 * every physics step: it eases the health bar toward the target set by RefreshHP, picks the facing
 * and restarts the drop timers. A hit lowers actualHP, and CheckHP schedules EnemyDefeat, which
 * spawns particles and drops and credits the player.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E07TutorialScript : MonoBehaviour
{
    public SpriteRenderer spriteRenderer = null;
    public Animator animator;
    public Rigidbody2D rb2D = null;
    public Collider2D colaider;
    private Transform player;
    /// <summary>
    /// Drop phase of 0, 1 or 2, advanced by RandomizeDrop; EnemyDefeat drops an orb only when it is
    /// 2 at that moment.
    /// </summary>
    int i = 0;

    //ENEMY INFO
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    public float DropRecovery = 0f;
    public float[] RandomDrop;
    public float playerPos;

    public float MaxHP = 29;

    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this enemy shares one value;
    /// OnRange, Attack and the knockback flags are per enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    public float actualHP;

    //ENEMY PARTICLES & POINT OF IMPACT
    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;

    //PARTS & OTHER
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack, EnemyKnockBack;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;

    //ENEMY STATS SYSTEM
    float inicialSpeed = 2f;
    /// <summary>
    /// Largest change in bar fill per second used by EnemyHPController; at 100, any step of 0.01 s
    /// or longer covers the whole 0 to 1 range in one call.
    /// </summary>
    float speed = 100f;
    public float PLD = 0f;
    public float PLDamage = 0f;

    //HP BAR ENEMY
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction of the HP bar, set through RefreshHP and approached by
    /// EnemyHPController.
    /// </summary>
    float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    public float test;

    private void Start()
    {
        // Read before EnemyMaxHP runs, because that method derives the damage each hit does from
        // this level.
        PLD = PlayerScript.PlayerLevel;

        EnemyMaxHP();
        // Turns off collisions between layers 9 and 10 for the whole physics scene, not only for
        // this object.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // Must follow EnemyMaxHP so the enemy starts at the value that method sets, 32.
        actualHP = MaxHP;

        rb2D = this.GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // enemyDefeated is static, so starting any one of these enemies clears it for all of them.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;

        // Throws if no object tagged Player exists when this runs.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // These lines leave a full bar with a target of 1, since actualHP equals MaxHP here.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        //ENEMY MAX HP TEXT
        EnemyMaxHPtext.text = "" + MaxHP;

        //ENEMY HP CONTROL BAR
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Fires only within rangeAttack, while no shot is pending and PlayerScript.ToEvent is 0;
        // the Attack flag limits this to one shot every two seconds.
        if (playerPos <= rangeAttack)
        {
            if (!Attack)
            {
                if(PlayerScript.ToEvent == 0f)
                {
                    Attacking();
                }
            }
        }

        // Faces the player by mirroring on x. When both x positions are equal neither branch runs
        // and the last facing stays. faceLeft is static, so the last enemy to update sets it for
        // all.
        if(player.position.x < this.transform.position.x)
        {
            this.transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if(player.position.x > this.transform.position.x)
        {
            this.transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        // A new coroutine starts every physics step, and only those that begin while i is 0 change
        // it, so several runs overlap and write i at staggered times.
        StartCoroutine(RandomizeDrop());

        // The integer overload yields 0 up to RandomDrop.Length minus 1 and is rolled again each
        // step, so the value at death is the last roll; with three entries, test is 1 one time in
        // three.
        test = Random.Range(0, RandomDrop.Length);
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
        yield return new WaitForSeconds(2);
        Attack = false;
    }

    /// <summary>
    /// Each if follows the assignment just above it, so a run that starts with i at 0 sets i to 1,
    /// 2 and back to 0 after 1, 2 and 4 seconds.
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

    //DAMAGE TAKEN
    void OnTriggerEnter2D(Collider2D col)
    {
        //HIT BY BULLET
        if (col.tag == "BulletGatlingun")
        {
            // EnemyOnKnockBack stays true for 0.1 s after each accepted hit, so hits in that
            // window are ignored.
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

    //ENEMY DAMAGE
    public void DownHP()
    {
        // The damage comes from EnemyMaxHP. At player level 10 each hit does 20.5, so 32 HP falls
        // to 11.5 after one hit and the second hit defeats.
        actualHP -= PLDamage;

        RefreshHP(actualHP / MaxHP);
    }

    //ON CHECK HP
    public void CheckHP()
    {
        enemyDefeated = false;

        // Defeat runs 0.1 s later through Invoke; the damage sound plays only for hits that leave
        // HP above 0.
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

    void EnemyHPController() 
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Clamps actualHP to the range 0 to MaxHP on the step after damage; the bar target that
        // the hit set is not recomputed here.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }

    //ENEMY DEFEATED
    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(this.gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if(test == 1f)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Level 25 or above takes the higher award.
        if(PlayerScript.PlayerLevel >= 25f)
        {
            PlayerScript.LevelExp += 25;
            PlayerScript.LevelPoints += 29;
        }

        // Complements the check above, so exactly one award is given: 18 experience and 15 points
        // below level 25.
        if (PlayerScript.PlayerLevel < 25f)
        {
            PlayerScript.LevelExp += 18;
            PlayerScript.LevelPoints += 15;
        }

        Stage0Script.E07InStage = 1f;
    }

    //ENEMY MAX HP
    void EnemyMaxHP()
    {
        // Damage per hit is 2 × level + 0.5, for example 0.5 at level 0 and 50.5 at level 25,
        // while MaxHP is set to 32 whatever its Inspector value.
        PLDamage = ((PLD * 2f) + 1f) - 0.5f;

        MaxHP = 32;
    }

    //OUT OF KNOCKBACK
    IEnumerator OutOfKnockBack()
    {
        // EnemyOnKnockBack gates new hits for 0.1 s; EnemyKnockBack stays true for 0.3 s in all.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        //==============
        yield return new WaitForSeconds(0.1f);
        //==============
        EnemyOnKnockBack = false;
        //==============
        yield return new WaitForSeconds(0.2f);
        //==============
        EnemyKnockBack = false;
        //==============
    }

    //REFRESH COLOR ON HIT
    IEnumerator ChangeColorEnemy()
    {
        // Hit flash: tinted for 0.1 s, partly transparent for 0.1 s, then back to opaque white.
        Color color = new Color(1f, 1f, 0.6666667f, 1);
        spriteRenderer.color = color;
        yield return new WaitForSeconds(0.1f);
        //==============
        Color color2 = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = color2;
        yield return new WaitForSeconds(0.1f);
        //==============
        Color color3 = new Color(1, 1, 1, 1);
        spriteRenderer.color = color3;
    }

    //GIZMOS
    private void OnDrawGizmos()
    {
        //VISION
        Gizmos.color = Color.green;
        // Editor-only green wire circles for the vision, close and attack radii.
        Gizmos.DrawWireSphere(this.transform.position, rangeVision);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(this.transform.position, rangeClose);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(this.transform.position, rangeAttack);
    }
}
