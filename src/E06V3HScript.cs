/*
 * A 2D enemy whose health is scaled once in Start from the static player level, then run every
 * physics step by FixedUpdate. Each step eases the health bar, chases the player, turns to face
 * them and may start a two-shot volley. Trigger hits pass through OnTriggerEnter2D, which picks a
 * damage method by tag, then calls CheckHP and starts a short knockback and a colour flash.
 * Separate timed coroutines clear the knockback flags and the Attack flag, and those flags gate
 * movement, further hits and further volleys. Death is delayed 0.1 s through Invoke, and the drop
 * phase i, cycled by RandomizeDrop, decides whether an orb spawns.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that chases the player inside rangePersecution, fires two projectiles 0.5 s apart when
/// within rangeAttack, and takes damage per bullet tag. Its static flags are shared by every
/// instance of this class; each enemy keeps its own knockback and attack state.
/// </summary>
public class E06V3HScript : MonoBehaviour
{
    /// <summary>
    /// Found by the "Player" tag in Start and read by every distance, chase and facing check, so a
    /// scene without that tag fails as soon as Start runs.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// enemySpeed is rewritten to 0 or 3 on every physics step, so a value set here or in the
    /// Inspector does not last. The range values are only defaults that the Inspector can override.
    /// </summary>
    public float enemySpeed = 3f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;

    public float actualHP;
    public float MaxHP;
    float inicialSpeed = 2f;

    /// <summary>
    /// Rate for the health bar's MoveTowards, multiplied by the step time in EnemyHPController.
    /// </summary>
    float speed = 100f;
    /// <summary>
    /// Drop phase that RandomizeDrop cycles 0, 1, 2, 0; EnemyDefeat spawns the orb only if it is 2
    /// at that moment.
    /// </summary>
    int i = 0;
    /// <summary>
    /// EnemyDefeat spawns the recovery drop only when this is exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;

    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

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
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill (0..1) that EnemyHPController eases the bar towards; RefreshHP sets it from the
    /// health ratio.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;



    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP is assigned, because it sets MaxHP and PLDamage from the player
        // level.
        EnemyMaxHP();
        // Physics-wide setting, not per object: collisions between layers 9 and 10 are turned off
        // for the whole scene each time an enemy starts.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // Reading the current fill into actualState overwrites the target set above. The fill is
        // then forced to the health ratio (1 for a fresh enemy), and the closing RefreshHP puts
        // the target back to match, so the bar does not ease at spawn.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1.0f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }




    /// <summary>
    /// Runs once per physics step, where Time.deltaTime returns the fixed step. For example, a 0.02
    /// s step chases 3 × 0.02 = 0.06 units per step.
    /// </summary>
    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // Distance to the player, recomputed each step; every range test below compares against
        // it.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Speed is zeroed during the 0.1 s knockback window and reset to 3 otherwise, before the
        // chase reads it.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0f;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3f;
        }

        // Chases only while the player is within rangePersecution, no knockback is active, no
        // volley is pending (Attack stays true for 3 s) and ToEvent is 0. MoveTowards never
        // overshoots, so the enemy stops on the player's position instead of passing it.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 location = new Vector2(player.position.x, player.position.y);
            Vector2 newPost = Vector2.MoveTowards(rb2D.position, location, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPost);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 3f;
        }


        // With the defaults, distance 2 with ToEvent 0 gives true and distance 3 gives false. Two
        // cases assign nothing and keep the last value: exactly rangeAttack, and ToEvent not 0
        // with the distance between rangeClose and rangeAttack inclusive.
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

        // The sprite flips by negating its x scale, and the canvas x scale changes sign with it.
        // If the x positions are equal, neither branch runs and the facing is kept. faceLeft is
        // static, so it holds the direction of whichever instance updated last.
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

        // Attacking uses the OnRange just computed. A new RandomizeDrop starts every step but only
        // advances i when i is 0 as it starts, so several runs can overlap while i is still 0.
        Attacking();
        StartCoroutine(RandomizeDrop());
        int randomAlterDrop = Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Fires only when in range, no volley is pending and ToEvent is 0. The second shot comes from
    /// Invoke by method name 0.5 s later, so renaming SpawnProjectil breaks it with no compile
    /// error.
    /// </summary>
    void Attacking()
    {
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
    /// Measured from the first shot, CanMove returns at 0.5 s and Attack clears at 3.0 s, so
    /// volleys are at least 3 s apart and the chase pauses for that long.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// Moves i from 0 to 1 after 1 s, to 2 after 1 s more, and back to 0 after another 2 s, so i is
    /// 2 for 2 s of each 4 s cycle. Each inner if holds right after its assignment. Started while i
    /// is 1 or 2, it ends at once.
    /// </summary>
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
    /// <summary>
    /// A collider has one tag, so at most one block runs per enter. Gatling hits are gated by the
    /// 0.3 s EnemyKnockBack flag and spawn particles at the bullet itself. Every other tag is gated
    /// by the 0.1 s EnemyOnKnockBack flag and spawns particles at PointImpact.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            GameObject HitParticlesInstance = Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            GameObject HitParticlesInstance = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            GameObject HitParticlesInstance = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            GameObject HitParticlesInstance = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            GameObject HitParticlesInstance = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            GameObject HitParticlesInstance = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            GameObject HitParticlesInstance = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            GameObject HitParticlesInstance = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    /// <summary>
    /// Base damage is PLDamage from EnemyMaxHP. At level 3 that is 6.5, so a 49 HP enemy needs 8
    /// plain bullets, since 7 leave 3.5.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Grenade (20) and Splash (18) damage are flat and ignore the player level.
    /// </summary>
    public void DownHPG()
    {
        actualHP = actualHP - 20;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP = actualHP - 18;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// The lettered bullets add a fixed bonus to PLDamage: B +7, C +9, D +5, E +6. At level 3, a
    /// BulletC hit deals 15.5.
    /// </summary>
    public void DownHPb()
    {
        actualHP = actualHP - (PLDamage + 7);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 9);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 5);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 6);
        RefreshHP(actualHP / MaxHP);
    }




    /// <summary>
    /// Every branch uses the same formula, so PLDamage = 2 × level + 0.5 and MaxHP = 4 × level +
    /// 37. Level 3 gives 6.5 and 49; level 10 gives 20.5 and 77.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = ((PLD * 2.0f) + 1.0f) - 0.5f;
        if (PlayerScript.PlayerLevel < 5f)
        {
            MaxHP = ((PLDamage + 0.5f) * 2.0f) + 35f;
        }
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 10f)
        {
            MaxHP = ((PLDamage + 0.5f) * 2.0f) + 35f;
        }
        if (PlayerScript.PlayerLevel >= 10f && PlayerScript.PlayerLevel < 15f)
        {
            MaxHP = ((PLDamage + 0.5f) * 2.0f) + 35f;
        }
        if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            MaxHP = ((PLDamage + 0.5f) * 2.0f) + 35f;
        }
        if (PlayerScript.PlayerLevel >= 20f && PlayerScript.PlayerLevel < 25f)
        {
            MaxHP = ((PLDamage + 0.5f) * 2.0f) + 35f;
        }
        if (PlayerScript.PlayerLevel >= 25f)
        {
            MaxHP = ((PLDamage + 0.5f) * 2.0f) + 35f;
        }
    }
    /// <summary>
    /// Resets the static enemyDefeated flag shared by all instances. At 0 HP or below, death is
    /// invoked by name 0.1 s later and the damage sound is skipped; otherwise soundDamage replays.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0f)
        {
            Invoke("EnemyDefeat", 0.1f);
            return;
        }
        audioSource.clip = soundDamage;
        audioSource.Play();
    }

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// The fill moves by speed × step time, which is 2 at a 0.02 s step and larger than the whole
    /// 0..1 range, so the bar settles in one step. HP is then clamped to 0..MaxHP, after RefreshHP
    /// has already used the unclamped value.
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
    /// Destroy takes effect only at the end of the frame, so the spawns after it still read this
    /// object's transforms. Each kill adds 18 exp and 35 score to PlayerScript's static totals.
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

        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 18f;
        PlayerScript.Score = PlayerScript.Score + 35f;
    }

    /// <summary>
    /// Both flags rise together. After 0.1 s, movement and non-gatling hits resume; after 0.3 s in
    /// total, gatling hits are accepted again.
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
    /// Hit flash: a tint with less blue for 0.1 s, then a partly transparent white for 0.1 s, then
    /// the normal colour.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>
    /// Editor-only wire circles around the current position for four of the ranges; rangeShoot is
    /// not drawn.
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
