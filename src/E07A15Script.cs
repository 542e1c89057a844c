/*
 * Runs a ranged enemy whose health scales with the player's level. It fires a projectile whenever
 * the player comes within rangeAttack, and each gatling bullet costs it a fixed amount of health.
 * Start sizes MaxHP through EnemyMaxHP and fills the health bar. FixedUpdate then eases the bar
 * toward actualState, checks the attack range and restarts the drop timer on every physics step. A
 * counted hit runs DownHP and then CheckHP, which schedules EnemyDefeat at zero health;
 * EnemyDefeat reads the timer i and the random index test to choose drops, and adds rewards to
 * PlayerScript's static fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E07A15Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;

    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    private Transform player;
    /// <summary>
    /// Drop timer that RandomizeDrop steps through 0, 1 and 2; EnemyDefeat spawns an orb only when
    /// it is 2.
    /// </summary>
    private int i = 0;
    public float DropRecovery;
    /// <summary>
    /// Only the length is read: test gets a random index in [0, Length), and a recovery item drops
    /// only when that index is 1, so an array of fewer than two entries never drops one.
    /// </summary>
    public float[] RandomDrop;
    public float playerPos;
    private float inicialSpeed = 2f;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this class shares them. The other
    /// flags belong to each enemy: Start resets them, and a hit blocks hits and attacks on it only.
    /// </summary>
    public static bool faceLeft = false;
    public bool OnRange = false;
    public bool Attack = false;

    public float MaxHP = 29f;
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
    public static bool enemyDefeated = false;
    public bool EnemyOnKnockBack = false;
    public bool EnemyKnockBack = false;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;



    /// <summary>
    /// Filled by EnemyMaxHP: PLD holds the player level and PLDamage the health each counted bullet
    /// removes.
    /// </summary>
    public float PLD;
    public float PLDamage;


    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Upper bound of one MoveTowards step, multiplied by Time.deltaTime.
    /// </summary>
    private float speed = 100;
    /// <summary>
    /// Target fill fraction for the bar, written by RefreshHP and chased by EnemyHPController.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;
    public float test;

    void Start()
    {

        EnemyMaxHP();
        // Disables collisions between layers 9 and 10 for the whole physics scene, not just this
        // object.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;

        EnemyKnockBack = false;
        Attack = false;

        // An object tagged Player must exist when Start runs; FixedUpdate reads its position every
        // step.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // Only the last two writes count: the bar ends at actualHP / MaxHP, which is 1 because
        // actualHP was just set to MaxHP, and RefreshHP makes actualState match, so there is
        // nothing to animate.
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

        // Keeps the health canvas one unit above CanvasPos on every physics step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Attacks only when the player is within rangeAttack, no cooldown is running and
        // PlayerScript.ToEvent is 0.
        if (playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }
        // Only the player-on-the-left case sets the scales; the right case only clears the shared
        // faceLeft flag, and equal x changes nothing.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            faceLeft = false;
        }
        // A new RandomizeDrop starts each physics step; runs that find i nonzero end at once, so
        // the timer keeps cycling while the enemy lives.
        StartCoroutine(RandomizeDrop());
        // Integer Random.Range excludes its upper bound, so test is always a valid RandomDrop
        // index, redrawn every step.
        int test2 = Random.Range(0, RandomDrop.Length);

        test = test2;
    }
    /// <summary>
    /// Spawns one projectile at ProjectilSpawn; CanAttack keeps Attack true for 2 s, so FixedUpdate
    /// fires at most once every two seconds.
    /// </summary>
    void Attacking()
    {
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        GameObject Projectil = Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());

    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }
    /// <summary>
    /// Moves i from 0 to 1 after 1 s, to 2 after another second, and back to 0 after 2 s more; a
    /// run started with i nonzero yields nothing.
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
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun")
        {

            // Bullets arriving while EnemyOnKnockBack is true, within 0.1 s of the last counted
            // hit, do no damage.
            if (EnemyOnKnockBack == false)
            {
                colPos = col.transform;

                GameObject Blood = Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
                // DownHP must run before CheckHP so the check sees the reduced health.
                DownHP();

                CheckHP();

                StartCoroutine(OutOfKnockBack());

                StartCoroutine(ChangeColorEnemy());
            }

        }
        if (col.tag == "Player")
        {
            if (PlayerScript.OnHG != 0)
            {

            }
        }
    }
    /// <summary>
    /// Health can drop below zero here; EnemyHPController clamps it on the next physics step.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Defeat is delayed 0.1 s through Invoke; otherwise the damage clip plays. Clearing the static
    /// enemyDefeated affects every instance.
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
    /// With a 0.02 s fixed step the MoveTowards step is 0.02 × 100 = 2, wider than the whole 0..1
    /// fill range, so the bar reaches its target in one step. The clamp of actualHP to [0, MaxHP]
    /// comes after actualState was computed from the unclamped value.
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
    /// Destroy takes effect only at the end of the frame, so the particles, drops and rewards below
    /// still run. Level 25 and up gives 25 experience and 29 points; lower levels give 18 and 15.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        GameObject DefeatParticls = Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        // The orb drops only if the drop timer stands at 2 at this moment.
        if (i == 2)
        {
            GameObject Orbe = Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (test == 1)
        {
            GameObject DropRecovery = Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.LevelExp += 25;
            PlayerScript.LevelPoints += 29;
        }
        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.LevelExp += 18;
            PlayerScript.LevelPoints += 15;
        }
        if (GameStatusScript.OnStage == 1)
        {
            Stage0Script.E07InStage = 1;
        }
    }
    /// <summary>
    /// PLDamage = 2 × level + 0.5, and MaxHP = (2 × level + 1) × k + 2, with k falling from 15 to 3
    /// across disjoint level bands that cover every level. Example: level 3 gives PLDamage 6.5 and
    /// MaxHP 7 × 15 + 2 = 107, or 17 hits; level 25 gives 50.5 and 51 × 3 + 2 = 155, or 4 hits.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1f - 0.5f;

        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 15) + 2;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 9) + 2;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 7) + 2;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 6) + 2;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 5) + 2;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 2;
        }
    }
    /// <summary>
    /// EnemyOnKnockBack blocks further hits for 0.1 s, and EnemyKnockBack stays true for 0.3 s in
    /// all; each counted hit starts a fresh run.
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
    /// Tints the sprite yellowish for 0.1 s, then white but partly transparent for 0.1 s, then back
    /// to opaque white, overwriting any other tint.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color changecolor = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = changecolor;
        yield return new WaitForSeconds(0.1f);
        Color changecolor2 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = changecolor2;
        yield return new WaitForSeconds(0.1f);
        Color changecolor3 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = changecolor3;
    }
    /// <summary>
    /// Editor circles for the three ranges; in this class rangeVision and rangeClose are read only
    /// here.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }

}
