/*
 * Controls an enemy that faces and shoots at the player and loses health to tagged projectiles.
 * Start reads PlayerScript.PlayerLevel through EnemyMaxHP to fix PLDamage and MaxHP, then fills
 * the health bar. Every FixedUpdate it refreshes the bar and the canvas, faces the player, fires
 * when close and restarts the drop timer. A trigger contact lowers actualHP by an amount that
 * depends on the tag and records the health ratio for the bar, then either plays the hurt clip or
 * schedules EnemyDefeat. EnemyDefeat spawns effects and drops and adds experience and score, and
 * coroutines handle the 2 s attack cooldown, the 0.1 s and 0.3 s hit windows and the flash.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class E03CV3LScript : MonoBehaviour
{
    // Sprite
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    // Player
    private Transform player;
    /// <summary>
    /// Drop-cycle counter that RandomizeDrop moves through 0, 1, 2 and back to 0; EnemyDefeat
    /// checks it for 2.
    /// </summary>
    private int i;

    public float DropRecovery;
    public float[] RandomDrop;

    public float rangeVision = 6;
    public float rangeClose = 1;
    public float rangeAttack = 2;

    public float MaxHP = 25;
    private float inicialSpeed = 2;
    /// <summary>
    /// Maximum bar change per second; in FixedUpdate, Time.deltaTime is the fixed step, so a 0.02 s
    /// step allows 2 per step, enough to cover the full bar at once.
    /// </summary>
    private float speed = 100;

    public float playerPos;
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

    private Transform colPos;

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // A world-wide 2D physics setting: layers 9 and 10 stop colliding for all objects, not
        // only this one.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        PLD = PlayerScript.PlayerLevel;
        // Runs before actualHP copies MaxHP, so a level of 5, 10, 15, 20 or 25 changes the
        // starting health.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
        EnemyMaxHP();
    }
    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x,CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Needs a distance of at most rangeAttack, no running cooldown and PlayerScript.ToEvent at
        // 0; with the default rangeAttack of 2, a player 2.5 away is not attacked.
        if (playerPos <= rangeAttack && !Attack && PlayerScript.ToEvent == 0)
        {
            //Normal Hit
            Attacking();
        }

        // A player on the left gives x scale 1 and faceLeft true, a player on the right gives -1,
        // and the canvas is flipped with the body at 0.2 scale. When both x values match, nothing
        // changes.
        if (player.position.x < transform.position.x)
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
        // Started each physics step; a pass that finds i not equal to 0 finishes immediately.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }
    void Attacking()
    {
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }
    /// <summary>
    /// Holds Attack true for 2 s after Attacking set it, so shots come at most once every 2 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }
    /// <summary>
    /// Starting from 0, a pass waits 1 s and sets 1, waits 1 s and sets 2, then waits 2 s and
    /// resets to 0; EnemyDefeat reads i at the moment of defeat.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if(i == 0)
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
    void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling hits are gated by the longer EnemyKnockBack window (0.3 s). Every other tag is
        // gated by EnemyOnKnockBack (0.1 s). Both flags belong to this enemy, so a hit on it does
        // not block hits on the others.
        if (col.tag == "BulletGatlingun" && (EnemyKnockBack == false))
        {
            //Knock Back
            colPos = col.transform;
            // Particles appear at the Gatling projectile's own position, and that transform is
            // kept in colPos; the other tags use PointImpact.
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Bullet" && (EnemyOnKnockBack == false))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && (EnemyOnKnockBack == false))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && (EnemyOnKnockBack == false))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && (EnemyOnKnockBack == false))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && (EnemyOnKnockBack == false))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        // Grenade deals a flat 35 and Splash a flat 28, independent of PLDamage and the player's
        // level.
        if (col.tag == "Grenade" && (EnemyOnKnockBack == false))
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Splash" && (EnemyOnKnockBack == false))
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
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 35f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 28f;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Extra damage over PLDamage: B adds 15, C adds 12, D adds 7 and E adds 9. At level 10
    /// (PLDamage 20.5), a BulletC removes 32.5 of a 67 HP enemy.
    /// </summary>
    public void DownHPb()
    {
        actualHP -= PLDamage + 15f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= PLDamage + 12f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= PLDamage + 7f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= PLDamage + 9f;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Death check at 0 or below, so an enemy left at exactly 0 is defeated; above 0, only
    /// soundDamage plays.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.10f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    /// <summary>
    /// Stores the ratio only; e.g. 20 of 67 HP gives about 0.30, which EnemyHPController then moves
    /// the bar toward.
    /// </summary>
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
        // The clamp to the 0 to MaxHP range runs here, after the DownHP methods have already
        // stored a ratio that may be below 0.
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
    /// Destroy takes effect at the end of the frame, so the spawns and rewards after it still
    /// execute.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // An orb spawns only when i is 2 at the moment of defeat.
        if (i == 2)
        {
            //Randomiza Orbe
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // DropRecovery must be exactly 1 for the recovery pickup to spawn.
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // + Exp
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 26f;
        // + Recompensa
        PlayerScript.Score = PlayerScript.Score + 20f;
    }
    /// <summary>
    /// PLDamage is 2 × level + 0.5 (level 1 gives 2.5). MaxHP is (PLDamage + 0.5) × 2 plus 25 at
    /// levels 5 and 10, plus 15 at 15 and 20, and plus 5 at 25, giving 47, 67, 77, 97 and 107. Any
    /// other level keeps the serialized MaxHP.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1 - 0.5f;

        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 25;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 25;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 5;
        }
    }
    /// <summary>
    /// Opens both hit windows; when passes overlap, each clears the flags at its own timings.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(.2f);
        EnemyKnockBack = false;
    }
    /// <summary>
    /// The sprite is tinted with blue at 170/255 for 0.1 s, then shown at alpha 180/255 for 0.1 s,
    /// then returned to opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1f, 1f, 170f / 255f, 1f);

        yield return new WaitForSeconds(.1f);
        
        spriteRenderer.color = new Color(1f, 1f, 1f, 180f / 255f);

        yield return new WaitForSeconds(.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 255f / 255f);
    }
    /// <summary>
    /// Editor gizmos for the three ranges; in this class, only rangeAttack is tested during play.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
