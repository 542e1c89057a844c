/*
 * Controls a ranged enemy that fires at a player close on its left and takes hits from bullet
 * triggers. Start derives PLDamage and MaxHP from the player level, fills actualHP and stores the
 * full-health ratio for the bar. FixedUpdate shoots on a 2 s cooldown, moves the bar toward that
 * ratio, keeps the canvas above the enemy and redraws the drop values. Once HP reaches zero,
 * EnemyDefeat removes the object, spawns particles and possible drops and pays experience and
 * points into static player counters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E06A11V2Script : MonoBehaviour
{
    [Header("Enemy Components")]
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    Transform player;
    /// <summary>
    /// Phase that RandomizeDrop cycles; EnemyDefeat reads it to decide the orb drop.
    /// </summary>
    int i;

    public float DropRecovery;
    /// <summary>
    /// Only its length is read, as the exclusive upper bound for the index stored in test.
    /// </summary>
    public float[] RandomDrop;
    public float playerPos;

    public static bool faceLeft;

    public float rangeVision = 5f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;

    public bool OnRange;
    /// <summary>
    /// Cooldown flag of this enemy. While it is true, this instance cannot fire.
    /// </summary>
    public bool Attack;
    private float inicialSpeed = 2f;

    public float actualHP;
    public float MaxHP;

    [Header("Effects")]
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;   // Khusus Projectil

    public Transform SpawnDropRecovery;



    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab; // Khusus projectil
    public GameObject DropRecoveryPrefab;

    /// <summary>
    /// The knockback flags below belong to each enemy. A hit on one blocks further hits on it for
    /// 0.1 seconds.
    /// </summary>
    public static bool enemyDefeated;

    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    Transform colPos;

    public float PLD;
    public float PLDamage;

    [Header("Enemy Health Bar")]
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Maximum change in fill per second; a full 0 to 1 change takes 0.01 s at this value.
    /// </summary>
    private float speed = 100f;
    /// <summary>
    /// Target fill ratio written by RefreshHP and read by EnemyHPController. A killing hit can
    /// leave it below 0.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    public float test;

    void Start()
    {
        PLD = PlayerScript.PlayerLevel;

        // Must run before actualHP = MaxHP, or the HP and ratio would start at 0 and NaN.
        EnemyMaxHP();

        // This is a global physics setting, so it applies to every object on these two layers, not
        // only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true); // mengabaikan collider player dengan enemy

        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();

        // Assigning a Vector2 keeps x and y and sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;

        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;
    }


    private void FixedUpdate()
    {
        // Both positions are compared in 2D, so the player's z does not count.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Fires only at a player on its left, strictly inside rangeAttack, with no event running.
        if (playerPos < rangeAttack && Attack == false && PlayerScript.ToEvent == 0 && player.position.x < this.transform.position.x)
        {
            Attacking();
        }

        // Equal x values leave faceLeft unchanged.
        if (player.position.x < this.transform.position.x)
        {
            faceLeft = true;
        }
        else if (player.position.x > this.transform.position.x)
        {
            faceLeft = false;
        }

        // Started twice per step; each extra run ends at once unless i is 0.
        StartCoroutine(RandomizeDrop());

        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, (CanvasPos.position.y + 1));

        StartCoroutine(RandomizeDrop());

        // Upper bound excluded: for 3 entries the index is 0, 1 or 2. An empty array gives 0.
        int Random_Range = UnityEngine.Random.Range(0, RandomDrop.Length);
        test = Random_Range;


    }

    void Attacking()
    {
        // Blocks further shots until CanAttack resets it after 2 s.
        Attack = true;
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

    void OnTriggerEnter2D(Collider2D col)
    {
        // Hits are ignored while this enemy's knockback window is open, which limits damage to one
        // hit per 0.1 s.
        if (col.tag == "BulletGatlingun" && EnemyOnKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation);
            DownHP();
            CheckHP();
            // Opens the 0.1 s window tested above. The flash lasts 0.2 s, so a hit right after the
            // window restarts it mid-flash.
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Player")
        {
            bool cek = PlayerScript.OnHG != 0;
        }
    }

    public void DownHP()
    {
        actualHP -= PLDamage;
        // Not clamped here: at level 0 a hit on 1 HP stores (1 - 0.5) / 17, and the next hit makes
        // it negative.
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        // Static, so this write clears the flag for every instance.
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // EnemyDefeat runs 0.1 s later instead of inside this trigger callback.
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
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so the bar moves by at most
            // speed times that step.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, speed * Time.deltaTime);
        }

        // Clamps actualHP into 0 to MaxHP each step; actualState keeps what RefreshHP stored.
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
        // The object goes only at the end of the frame, so the rest of this method still runs.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (test == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // From 25 the player gets 25 exp and 29 points. Below 25 the player gets 18 exp and 15
        // points.
        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.LevelExp += 25;
            PlayerScript.LevelPoints += 15 + 14;
        }

        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.LevelExp += 18;
            PlayerScript.LevelPoints += 15;
        }

        // The stage flag is written only when the stage value is 1; on other stages it is left as
        // it was.
        if (GameStatusScript.OnStage == 1)
        {
            Stage0Script.E07InStage = 1;
        }

    }

    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // 2 × level + 0.5 damage per hit, for example 20.5 at level 10.
        PLDamage = PLD * 2 + 1 - 0.5f;

        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + 0.5f) * 15f + 2;

        }

        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (PLDamage + 0.5f) * 14f + 2;

        }

        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            // Level 10: (20.5 + 0.5) × 12 + 2 = 254 HP, which takes 13 hits of 20.5.
            MaxHP = (PLDamage + 0.5f) * 12f + 2;

        }

        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = (PLDamage + 0.5f) * 9f + 2;

        }

        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = (PLDamage + 0.5f) * 7f + 2;

        }

        if (PlayerScript.PlayerLevel >= 25)
        {
            // Level 25: 51 × 5 + 2 = 257 HP, which takes six hits of 50.5.
            MaxHP = (PLDamage + 0.5f) * 5f + 2;

        }
    }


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
        // Blue is lowered for a yellow tint, then alpha drops for 0.1 s before full white returns.
        Color change = new Color(1f, 1f, 0.66666666f, 1f);
        spriteRenderer.color = change;

        yield return new WaitForSeconds(0.1f);
        Color change2 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = change2;

        yield return new WaitForSeconds(0.1f);
        Color change3 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = change3;
    }

    /// <summary>
    /// Editor-only drawing of the vision, close and attack radii around the enemy.
    /// </summary>
    void OnDrawGizmos()
    {

        Gizmos.color = Color.green;

        //visión
        Gizmos.DrawWireSphere(transform.position, rangeVision);

        //cercania
        Gizmos.DrawWireSphere(transform.position, rangeClose);

        //ataque
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }

}
