/*
 * Drives one enemy in a 2D Unity scene. Each physics step it picks a walk animation and facing
 * from where the player is, chases the player inside rangePersecution, fires projectiles when
 * close, and eases a health bar toward its current fraction. Hits arrive as trigger collisions
 * whose tag picks a fixed damage amount, then start a short knockback and a color flash; health at
 * or below zero schedules EnemyDefeat. Static fields on PlayerScript (ToEvent, level, exp, score)
 * and StageTimeScript's enemy count link it to the rest of the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E08V3BScript : MonoBehaviour
{
    Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    /// <summary>
    /// RandomizeDrop steps this counter through 0, 1 and 2, and EnemyDefeat drops an orb only if it
    /// reads 2 at that moment.
    /// </summary>
    private int i;
    /// <summary>
    /// EnemyDefeat spawns the recovery prefab only when this equals exactly 1; nothing shown here
    /// assigns it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    

    /// <summary>
    /// The distance to the player, recomputed in FixedUpdate and compared against the range fields
    /// below.
    /// </summary>
    public float playerPos;

    /// <summary>
    /// faceLeft and enemyDefeated are static, shared by every E08V3BScript; the rest are per enemy.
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

    /// <summary>
    /// EnemyMaxHP overwrites this in Start only at player levels 5, 10, 15, 20 or 25; at any other
    /// level the inspector value (default 7) stays.
    /// </summary>
    public float MaxHP = 7f;
    public float enemySpeed = 4.5f;
    public float PLD;
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// These are world-unit radii compared with playerPos: rangePersecution gates the chase,
    /// rangeAttack sets OnRange and rangeClose writes enemySpeed. rangeVision, rangeClose and
    /// rangeAttack are also drawn as gizmos.
    /// </summary>
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;
    /// <summary>
    /// This is the health-bar fill target, set by RefreshHP; EnemyHPController eases
    /// EnemyHPBarr.fillAmount toward it.
    /// </summary>
    float actualState;
    float inicialSpeed = 2f;
    /// <summary>
    /// This is the fill change per second. At the default 0.02 s fixed step that is 2 per call,
    /// more than the whole 0 to 1 range, so the bar reaches its target on the next FixedUpdate.
    /// </summary>
    float speed = 100f;

    public Transform CanvasPos;
    public GameObject CanvasE;

    /// <summary>
    /// This is a point one unit toward the player, used only to choose the walk animation.
    /// </summary>
    [SerializeField] Vector2 enemyPosition;

    // Start is called before the first frame update
    void Start()
    {
        // The count goes up here and down in EnemyDefeat, so it tracks the enemies of this type
        // currently alive.
        StageTimeScript.NoEnemiesOnField++;
        // This changes the global Physics2D setting so layers 9 and 10 never collide, for every
        // object, not just this enemy.
        Physics2D.IgnoreLayerCollision(9, 10);
        // EnemyMaxHP must run before the next line so the enemy starts at full, level-scaled
        // health.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // An object tagged Player must exist when Start runs, because FixedUpdate reads player
        // every step.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // Since actualHP was just set to MaxHP, this is 1, and RefreshHP makes actualState match,
        // so the bar starts full with nothing to ease.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        // The x comparison wins. The y branches run only when both x positions are exactly equal.
        // For example, with the player at (3,5) and the enemy at (4,0), enemyPosition becomes
        // (3,0), which selects MoveLeft.
        if (player.position.x < transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x - 1.0f, transform.position.y);
        }
        else if (player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1.0f, transform.position.y);
        }
        else if (player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1.0f);
        }
        else if (player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1.0f);
        }
        else if (player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }

        // Exactly one direction flag is set. While PlayerScript.ToEvent is nonzero none of these
        // run, so the previous flags stay.
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveLeft",true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }
        else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // The chase below moves at this value: 0 while knocked back, otherwise 4.5 units per
        // second.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 4.5f;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Chasing also stops during the attack cooldown (Attack true) and while a player event is
        // active.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
        
            Vector2 targetPosition = new Vector2(player.position.x, player.position.y);
            // MoveTowards caps the step at enemySpeed times deltaTime, for example 4.5 × 0.02 =
            // 0.09 units, and never overshoots the player's position.
            Vector2 PositionEnemy = Vector2.MoveTowards(rb2D.position, targetPosition, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(PositionEnemy); 
        }

        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 4.5f;
        }

        // This check comes last, so Attack decides the enemySpeed value left at the end of the
        // step.
        if (Attack)
        {
            enemySpeed = 0;
        }
        if (!Attack)
        {
            enemySpeed = 4.5f;
        }

        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // With the defaults (rangeAttack 1.5, rangeClose 2), the third branch catches two cases:
        // exactly 1.5 units, and any distance under 1.5 while an event is active. Both set OnRange
        // to false.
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

        // When the x positions are equal, scale and faceLeft keep their old values. Because
        // faceLeft is static, it reflects whichever enemy ran this last.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f,0.2f,1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f,0.2f,1f);
        }

        Attacking();
        
        // A new run starts every step. A run that begins while i is not 0 ends at once, so only
        // runs started while i is 0 advance the counter.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);

    }

    void Attacking()
    {
        // Attack stays true for 3 s after each volley (see CanAttack), so this fires at most once
        // per cooldown.
        if (OnRange && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The second projectile comes 0.5 s after the first. Invoke finds the method by its
            // string name, so renaming SpawnProjectil requires updating this call.
            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack());
        }
    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// CanMove returns after 0.5 s and Attack clears after 3 s in total, which reopens both
    /// Attacking and the chase.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Each assignment makes the next check true. For a run that starts at i = 0, i becomes 1 after
    /// 1 s, 2 after 2 s and 0 again after 4 s, so a defeat in the 2 to 4 s window drops the orb.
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

        // Gatling hits are locked out by EnemyKnockBack for 0.3 s and place particles at the
        // bullet itself. The other tags are locked out by EnemyOnKnockBack for only 0.1 s and use
        // PointImpact. A collider has one tag, so at most one branch runs per contact.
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

    /// <summary>
    /// Damage per tag: Bullet and gatling 23, Grenade 20, Splash 18, B 28, C 33, D 39, E 46. For
    /// example, at MaxHP 52 one Bullet leaves 29 and sets the bar target to 29/52 ≈ 0.56; three
    /// Bullets reach -17 and defeat the enemy.
    /// </summary>
    public void DownHP()
    {
        // Health may go below zero here. EnemyHPController clamps it to 0 on the next FixedUpdate.
        actualHP = actualHP - 23f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP = actualHP - 20f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP = actualHP - 18f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP = actualHP - 28f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP = actualHP - 33f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP = actualHP - 39f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP = actualHP - 46f;
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // Defeat is delayed 0.1 s and called by name. The damage sound plays only on hits that
            // leave health above zero.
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


        // The value is clamped to the range 0 to MaxHP each physics step, after the bar has
        // already been eased for that step.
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

        // Unity destroys the object at the end of the frame, so the lines below still run and can
        // read this enemy's spawn transforms.
        Destroy(gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2) { Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation); }

        if (DropRecovery == 1) { Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation); }

        // Each defeat awards 18 experience and 16 score through PlayerScript's static fields.
        PlayerScript.PlayerExp += 18f;
        PlayerScript.Score += 16;

        StageTimeScript.NoEnemiesOnField--;

    }

    void EnemyMaxHP()
    {
        // Only these exact levels match. This runs once from Start, so leveling up later does not
        // change a live enemy's MaxHP.
        if (PlayerScript.PlayerLevel == 5f)
        {
            MaxHP = 52f;
        }
        if (PlayerScript.PlayerLevel == 10f)
        {
            MaxHP = 56f;
        }
        if (PlayerScript.PlayerLevel == 15f)
        {
            MaxHP = 60f;
        }
        if (PlayerScript.PlayerLevel == 20f)
        {
            MaxHP = 65f;
        }
        if (PlayerScript.PlayerLevel == 25f)
        {
            MaxHP = 70f;
        }
    }

    /// <summary>
    /// Both flags belong to each instance, so knockback on one enemy of this type pauses only the
    /// enemy that was hit.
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
    /// The flash lasts 0.2 s: a yellow tint (blue at 170/255), then white at 180/255 alpha, then
    /// opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color ChangeColorYellow;

        ChangeColorYellow = new Color(1f, 1f, 170f / 255f, 1f);
        spriteRenderer.color = ChangeColorYellow;

        yield return new WaitForSeconds(0.1f);
        Color ChangeColorNormal;

        ChangeColorNormal = new Color(1f, 1f, 1f, 180f / 255f);
        spriteRenderer.color = ChangeColorNormal;

        yield return new WaitForSeconds(0.1f);
        Color ChangeColorOpaque;
        ChangeColorOpaque = new Color(1f, 1f, 1f, 1);
        spriteRenderer.color = ChangeColorOpaque;
    }

    void OnDrawGizmos()
    {
        // These editor-only circles show rangeVision, rangeClose and rangeAttack around the enemy.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
