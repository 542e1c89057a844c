/*
 * Controls a single ranged enemy that pursues the player, shoots in pairs when close, loses health
 * to tagged trigger hits, and on death leaves particles, possible drops and experience for the
 * player. Start derives health from the player's level and fills the bar. Each physics step
 * FixedUpdate moves, flips, attacks and eases the bar toward actualState. OnTriggerEnter2D maps a
 * tag to a damage method, which lowers actualHP and passes the new fraction to RefreshHP; CheckHP
 * then plays the hurt sound or schedules EnemyDefeat. Coroutine-driven knockback flags gate
 * movement and further hits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class E012A9V2Script : MonoBehaviour
{
    /// <summary>
    /// Health used when the player's level fits none of EnemyMaxHP's cases; that method otherwise
    /// overwrites it.
    /// </summary>
    public float MaxHP = 7;

    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;

    /// <summary>
    /// RandomizeDrop cycles this value; EnemyDefeat drops the orb only if it equals 2 at death.
    /// </summary>
    private int i;

    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this class shares them; the
    /// other flags are per instance, so a hit or attack on one enemy changes only its own state.
    /// </summary>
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

    private Transform colPos;

    public float enemySpeed = 3.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;

    private float inicialSpeed = 2f;

    public float PLD;
    /// <summary>
    /// Per-hit base damage computed from the player's level; the lettered bullet methods add a
    /// fixed bonus on top.
    /// </summary>
    public float PLDamage;

    /// <summary>
    /// Health bar rate. Times the fixed step it is larger than the 0 to 1 fill range (0.02 s gives
    /// 2), so the bar jumps to its target in one call.
    /// </summary>
    private float speed = 100f; 
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fill fraction the health bar moves toward; RefreshHP sets it and EnemyHPController follows
    /// it.
    /// </summary>
    private float actualState = 0;
    public Transform CanvasPos;
    public GameObject CanvasE;

    // Start is called before the first frame update
    void Start()
    {
        // A global physics setting: every object on layers 9 and 10 is affected, not only this
        // enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Has to come before actualHP is assigned, since it can change MaxHP.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;
        // With actualHP equal to MaxHP here, the bar and actualState both end at a fraction of 1.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    void FixedUpdate()
    {
        // Done every physics step in any state: the Move flag is kept on, and the max-HP text and
        // the canvas, set 1 unit above CanvasPos, are updated.
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack)
        {
            // Only the chase step reads this value in this call; enemySpeed is reassigned further
            // down before the next step.
            enemySpeed = 0f;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3f;
        }

        //Persegue
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            // Moves toward the player by up to enemySpeed * deltaTime per step (3 * 0.02 = 0.06
            // units). It runs only inside rangePersecution, when not knocked back and not
            // attacking, and while PlayerScript.ToEvent is 0.
            Vector2 target = new Vector2(player.position.x, player.position.y);

            Vector2 newEnemyPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newEnemyPos);
        }

        //Se detem
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 2.5f;
        }

        //Em range
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // OnRange becomes true under rangeAttack only while ToEvent is 0. At a distance of
            // exactly rangeAttack, or with ToEvent not 0 and the player between rangeClose and
            // rangeAttack, no branch runs and the old value stays.
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)
        {
            // Only reached with ToEvent not 0 and the player inside rangeClose.
            OnRange = false;
        }

        //Face the player
        if (player.position.x < transform.position.x)
        {
            // A scale of 1 faces left toward the player. Equal x positions match neither branch,
            // so the facing is unchanged. faceLeft is shared by all instances, so whichever enemy
            // updates last decides it.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            // The canvas x scale carries the same sign as the enemy's flip.
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        Attacking();

        // Every physics step launches another RandomizeDrop coroutine; one does work only if i is
        // 0 when it starts.
        StartCoroutine(RandomizeDrop());

        Random.Range(0, RandomDrop.Length);
    }
    void Attacking()
    {
        // Attack remains true for 3 s after a volley, until CanAttack resets it, which spaces out
        // volleys; chasing is also suspended meanwhile.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;

            // Fires one projectile now and a second 0.5 s later via the Invoke by name, making two
            // shots per volley.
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
    /// Restores CanMove after 0.5 s, in step with the second shot, and clears Attack after another
    /// 2.5 s, 3 s overall.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Steps i from 0 to 1 after 1 s, to 2 after 1 s more, then to 0 after a further 2 s, so i is 2
    /// for the final 2 s of a 4 s cycle.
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

    void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling bullets check EnemyKnockBack, held for 0.3 s. All other tags check
        // EnemyOnKnockBack, held for 0.1 s, so they can hit again sooner.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            // Gatling hit particles appear at the bullet's transform; other tags spawn them at
            // PointImpact.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // Health drops before CheckHP runs, so the death check uses the updated value.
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

    //Dano Recebido
    public void DownHP()
    {
        // At player level 5, PLDamage is 10.5: a plain bullet removes 10.5 of 45 health.
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        // Grenade and Splash remove fixed amounts that ignore the player's level.
        actualHP = actualHP - 25;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - 22;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        // The B, C, D and E variants add 12, 9, 7 and 5 to PLDamage; at level 5 BulletB removes
        // 22.5.
        actualHP = actualHP - (PLDamage + 12f);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 9f);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 7f);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 5f);
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        // The flag is static, so this clears it for all instances.
        enemyDefeated = false;

        if (actualHP <= 0f)
        {
            // The enemy is defeated 0.1 s later, and no damage sound plays on the fatal hit.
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
            // This clamps actualHP into 0 to MaxHP on each physics step.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0f)
        {
            actualHP = 0;
        }
    }

    public void EnemyDefeat()
    {
        // Unity defers Destroy to the end of the frame, so the lines below still execute.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // The recovery item spawns only when DropRecovery is exactly 1.
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // A defeat grants 25 LevelExp and 30 LevelPoints through PlayerScript's static fields.
        PlayerScript.LevelExp = PlayerScript.LevelExp + 25;
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 30;
    }

    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;

        // PLDamage equals level * 2 + 0.5, for example 10.5 at level 5 and 20.5 at level 10.
        PLDamage = (PLD * 2)+1 -0.5f;

        // MaxHP changes only at levels 5, 10, 15, 20 and 25. Level 5 gives 11 * 3 + 12 = 45 and
        // level 10 gives 21 * 3 + 10 = 73; other levels leave the component's value.
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 12;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 10;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 9;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 7;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 6;
        }
    }

    /// <summary>
    /// Raises both flags together: after 0.1 s the chase pause and hit block end, and after 0.3 s
    /// overall the gatling block ends.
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
    /// Tints the sprite for 0.1 s, fades it to translucent for 0.1 s, then sets it to opaque white
    /// regardless of its earlier color.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color ColorActual = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = ColorActual;
        yield return new WaitForSeconds(0.1f);
        ColorActual = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = ColorActual;
        yield return new WaitForSeconds(0.1f);
        ColorActual = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = ColorActual;
    }
        
    void OnDrawGizmos() //eids do alcance do inimigo
    {
        // Draws the vision, close and attack radii as circles in the editor.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
