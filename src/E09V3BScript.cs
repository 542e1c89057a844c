/*
 * Drives a ranged enemy that chases the player, fires projectiles and takes damage from tagged
 * triggers. Start adds it to the stage's enemy count, scales its maximum HP by player level and
 * fills the HP bar. Each physics step then picks a walking animation, moves toward the player
 * inside pursuit range, updates the bar and starts an attack when close. Trigger hits subtract a
 * fixed amount per tag, and coroutines time the knockback, flash and attack cooldown through
 * instance flags. Reaching zero HP schedules EnemyDefeat, which destroys the object, may drop
 * items and pays out experience and score.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E09V3BScript : MonoBehaviour
{    
    //Transfromar el player.
    private Transform player;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    //Movimiento---------------------------------------------------------------------
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    //Vida------------------------------------------------------------------------------
    public float actualHP;
    /// <summary>
    /// Replaced only when the player level is exactly 5, 10, 15, 20 or 25 at spawn; any other level
    /// keeps this serialized value.
    /// </summary>
    public float MaxHP = 7;

    //Drops
    private int i;

    //Velocidad y distancia------------------------------------------------------------------
    public float enemySpeed = 4.5f;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Rate of the HP bar slide per second; at 100 and a 0.02 s step the bar may move 2 per step,
    /// so it crosses its whole 0 to 1 range at once.
    /// </summary>
    private float speed = 100f;
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;
    public float DropRecovery;
    public float[] RandomDrop;

    /// <summary>
    /// Distance from the player to the rigidbody, recomputed each physics step.
    /// </summary>
    public float playerPos;

    //Direccion
    public static bool faceLeft;
    /// <summary>
    /// These flags belong to each enemy, so every instance reads and writes its own values.
    /// </summary>
    public bool OnRange;
    /// <summary>
    /// True from an attack's start until CanAttack clears it 3 s later; while set it blocks both
    /// chasing and new attacks.
    /// </summary>
    public bool Attack;

    //Knockback
    public static bool enemyDefeated;
    /// <summary>
    /// Set for 0.1 s after a hit; stops the chase and gates every bullet tag except
    /// BulletGatlingun.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// Set for 0.3 s after a hit; gates only BulletGatlingun hits.
    /// </summary>
    public bool EnemyKnockBack;
    public bool CanMove;

    //Prefabs.
    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
    /// <summary>
    /// Each prefab spawns at the transform in the same position on the line above, e.g.
    /// ProjectilPrefab at ProjectilSpawn.
    /// </summary>
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;

    //Audio.
    public AudioSource audioSource;
    public AudioClip soundDamage;

    //Rango de golpe
    private Transform colPos;

    public float PLD;
    public float PLDamage;

    //Barra de vida.
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction set by RefreshHP; EnemyHPController slides the bar toward it.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    private void Start()
    {
        // Paired with the decrement in EnemyDefeat, the only place here that lowers the count.
        StageTimeScript.NoEnemiesOnField += 1;
        // This is a global 2D physics setting, so it affects every object on these two layers, not
        // just this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP is set so the enemy starts at its level-scaled maximum; at
        // level 10, for example, both become 56.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // Static, so every spawn resets this flag for all enemies.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Throws if no object tagged Player exists when Start runs.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        //Barra de vida.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState,
        Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // Sets the bar straight to the full-HP fraction; RefreshHP then aims the per-step slide at
        // the same value.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// A point one unit from the enemy toward the player, used only to choose the walking
    /// animation.
    /// </summary>
    [SerializeField]
    private Vector2 enemyPosition;

    private void FixedUpdate()
    {
        // X wins over Y: the vertical checks run only when both x values are exactly equal.
        // Example: player at (3,10) and enemy at (5,0) give (4,0) and the left animation, though
        // the player is mostly above.
        if (player.position.x < transform.position.x)//Detecta a la izquierda.
            {
                enemyPosition = new Vector2(transform.position.x - 1, transform.position.y);
            }
        else if (player.position.x > transform.position.x)//Detecta a la derecha.
            {
                enemyPosition = new Vector2(transform.position.x + 1, transform.position.y);
            }
        else if (player.position.y < transform.position.y)//Detecta abajo.
            {
                enemyPosition = new Vector2(transform.position.x, transform.position.y - 1);
            }
        else if (player.position.y > transform.position.y)//Detecta arriba.
            {
                enemyPosition = new Vector2(transform.position.x, transform.position.y + 1);
            }
        else if (player.position.x == transform.position.x)//Detecta Sobre.
            {
                enemyPosition = new Vector2(transform.position.x, transform.position.y);
            }
        else if (player.position.y == transform.position.y)//Detecta Arriba.
            {
                enemyPosition = new Vector2(transform.position.x, transform.position.y);
            }

        // Sets exactly one direction bool. While PlayerScript.ToEvent is nonzero no branch runs,
        // and the previous bools stay.
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0)//estoy a la izquierda y detectado sale a la izquierda
            {
                animator.SetBool("MoveLeft", true);
                animator.SetBool("MoveRight", false);
                animator.SetBool("MoveUp", false);
                animator.SetBool("MoveDown", false);
            }
        else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0)//estoy a la derecha y detectado sale a la derecha
            {
                animator.SetBool("MoveRight", true);
                animator.SetBool("MoveLeft", false);
                animator.SetBool("MoveUp", false);
                animator.SetBool("MoveDown", false);
            }
        else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0)//estoy abajo y detectado sigue abajo
            {
                animator.SetBool("MoveDown", true);
                animator.SetBool("MoveUp", false);
                animator.SetBool("MoveRight", false);
                animator.SetBool("MoveLeft", false);
            }
        else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0)//estoy y detectado sigue arriba
            {
                animator.SetBool("MoveUp", true);
                animator.SetBool("MoveDown", false);
                animator.SetBool("MoveRight", false);
                animator.SetBool("MoveLeft", false);
            }

        //Movimiento---------------------------------------------------
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // The chase below reads the speed set here, so knockback freezes movement for its 0.1 s.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if(!EnemyOnKnockBack)
        {
            enemySpeed = 4.5f;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // MoveTowards caps each step at enemySpeed times the step time, so at 4.5 and 0.02 s the
        // enemy moves at most 0.09 units and never overshoots the player.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 targetPosition = new Vector2(player.position.x, player.position.y);
            Vector2 newEnemyPosition = Vector2.MoveTowards(rb2D.position, targetPosition, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newEnemyPosition);
        }

        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else { enemySpeed = 4.5f; }

        // Attack is checked last, so whatever the range check set, the speed left after the step
        // is 0 during an attack and 4.5 otherwise.
        if (Attack)
        {
            enemySpeed = 0f;
        }
        if (!Attack)
        {
            enemySpeed = 4.5f;
        }

        animator.SetBool("Move", true);

        //Mostrar la barra de vida.
        EnemyMaxHPtext.text = MaxHP.ToString();
        // Slides the bar toward actualState and clamps actualHP once per step.
        EnemyHPController();

        //Changing WalkingE direction ( Move )----------------------------------------------------
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // Example with rangeAttack 1.5: at distance 1.0 during an event the first test fails and
        // the third sets false; at exactly 1.5 no branch runs and OnRange keeps its last value.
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

        // Negates the x scale of both the body and the canvas together; equal x values leave both
        // unchanged.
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

        // Runs after OnRange is updated, so an attack starts on the same step the player comes
        // into range.
        Attacking();

        // Starts a new RandomizeDrop every physics step; only runs that begin while i is 0 change
        // the counter.
        StartCoroutine(RandomizeDrop()); 
        
        Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Fires two shots: one now and one 0.5 s later through Invoke, which looks up SpawnProjectil
    /// by name, so renaming that method loses the second shot. Attack stays true for 3 s, so with
    /// the player kept in range this repeats every 3 s.
    /// </summary>
    private void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Times the attack phases: CanMove returns after 0.5 s, and Attack clears 3 s after the start,
    /// which lets Attacking fire again.
    /// </summary>
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// From the start of a run, the counter becomes 1 after 1 s, 2 after 2 s and 0 after 4 s. The
    /// inner checks always pass because i was just set.
    /// </summary>
    private IEnumerator RandomizeDrop()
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

    /// <summary>
    /// Every tag follows the same order: hit particles, damage, CheckHP, knockback, flash. Gatling
    /// bullets spawn particles at the bullet and use the 0.3 s flag; the other tags use PointImpact
    /// and the 0.1 s flag.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        //Bullet.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        //Grenade
        if (col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Splash" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    /// <summary>
    /// Damage by tag: Bullet and BulletGatlingun 23, Grenade 20, Splash 18, BulletB 28, BulletC 33,
    /// BulletD 39, BulletE 46. Example with MaxHP 56: one BulletE hit leaves 10, a bar fraction of
    /// about 0.18.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - 23;
        RefreshHP(actualHP / MaxHP);
    }
    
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

    public void DownHPb()
    {
        actualHP = actualHP - 28;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - 33;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - 39;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - 46;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Death waits 0.1 s through an Invoke that finds EnemyDefeat by name; a hit that leaves HP
    /// above zero plays soundDamage instead. Resetting the static enemyDefeated here affects all
    /// enemies.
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
    /// actualState is computed before this clamp, so it can be negative after a killing hit;
    /// Image.fillAmount is itself held to 0 to 1, so the bar shows empty. The clamp affects only
    /// later reads of actualHP.
    /// </summary>
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState,
            Time.deltaTime * speed);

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
    /// Destroy takes effect at the end of the frame, so the spawns, rewards and counter decrement
    /// below still run. The orb drops only if defeat lands while i is 2, and the recovery item only
    /// when DropRecovery is exactly 1.
    /// </summary>
    public void EnemyDefeat()
    {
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
        
        // Each defeat adds 18 experience and 16 score to the player's static totals.
        PlayerScript.PlayerExp += 18;
        PlayerScript.Score += 16;

        StageTimeScript.NoEnemiesOnField -= 1;
    }

    /// <summary>
    /// Matches exact levels only, so at level 12, for example, the serialized MaxHP stays.
    /// </summary>
    private void EnemyMaxHP()
    {
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 52f;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 56f;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 60f;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 65f;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 70f;
        }
    }

    /// <summary>
    /// Each hit starts its own run, so an earlier run can clear the flags before a later hit's
    /// window has passed.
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
    /// Flashes pale yellow for 0.1 s, then partly transparent white for 0.1 s, then opaque white,
    /// which replaces any color the renderer had before.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {
        Color ColorDefault1 = new Color(1f, 1f, 0.6666667f, 1);
        spriteRenderer.color = ColorDefault1;
        yield return new WaitForSeconds(0.1f);

        Color ColorDefault2 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = ColorDefault2;
        yield return new WaitForSeconds(0.1f);

        Color ColorDefault3 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = ColorDefault3;
    }

    /// <summary>
    /// Editor drawing of the vision, close and attack radii; pursuit range is not drawn.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
