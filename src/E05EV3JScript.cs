/*
 * Runs a 2D enemy whose health scales with the player's level: it chases the player inside a
 * radius, fires paired projectiles when close, and loses health to tagged triggers. Start sizes
 * MaxHP through EnemyMaxHP and fills the health bar. Each FixedUpdate then eases the bar, moves,
 * turns toward the player and calls Attacking. A hit goes through a DownHP variant and RefreshHP,
 * then CheckHP either plays the hurt sound or schedules EnemyDefeat. Coroutines time the knockback
 * windows, the hit flash, the attack cooldown and the counter i, which decides whether an orb
 * drops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// vida 35 + ((pldamage + 0.5) * 3)

public class E05EV3JScript : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public float enemySpeed = 3.5f;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// Phase counter that RandomizeDrop moves through 0, 1 and 2; EnemyDefeat spawns the orb only
    /// when it reads 2.
    /// </summary>
    int i;

    /// <summary>
    /// EnemyDefeat spawns the recovery pickup only when this is exactly 1; nothing in this class
    /// writes it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    //direccion
    public float playerPos;
    /// <summary>
    /// Static, so all instances share one value, left by whichever enemy updated last.
    /// </summary>
    public static bool faceLeft;

    //detection variables
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;

    /// <summary>
    /// OnRange and Attack belong to each instance, so every enemy of this class has its own attack state.
    /// </summary>
    public bool OnRange;
    public bool Attack;
    public float rangePersecution = 5f;

    //enemy defeat transfonrms
    public static bool enemyDefeated;

    // Knock Back variables
    public bool EnemyOnKnockBack;
    /// <summary>
    /// The knockback flags belong to each instance of this class. A hit on one enemy blocks only its
    /// own movement and hits for the window.
    /// </summary>
    public bool EnemyKnockBack;

    public bool CanMove;

    private float inicialSpeed = 2f;

    // Partic 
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

    public float PLD;
    public float PLDamage;

    /// <summary>
    /// Easing rate for the bar: each call may move fillAmount by Time.deltaTime × 100, which is up
    /// to 2 with a 0.02 s step and more than the whole 0..1 range.
    /// </summary>
    private float speed = 100f;
    public Image EnemyHPBarr;

    public Text EnemyMaxHPtext;

    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;


    // Start is called before the first frame update
    void Start()
    {
        // para que ignore colisiones entre enemigos, hace que la colision no continue
        Physics2D.IgnoreLayerCollision(9, 10, true);

        PLD = PlayerScript.PlayerLevel;
        // EnemyMaxHP has to run before actualHP copies MaxHP, so the enemy starts at full,
        // level-scaled health.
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


        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // With actualHP equal to MaxHP, this leaves the bar at 1 and actualState at 1, so nothing
        // eases until the first hit.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
        
    }

    void FixedUpdate()
    {

        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // mira si el jugador esta en rango
        playerPos = Vector2.Distance(player.position, rb2D.position);


        // enemySpeed is 0 during knockback, and the chase below also checks EnemyOnKnockBack, so
        // the body holds still for that 0.1 s.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 3.5f;
        }


        // MoveTowards caps each step at enemySpeed × deltaTime (for example 3.5 × 0.02 = 0.07
        // units) and never overshoots the player. Chasing stops while Attack is true.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {

            Vector2 targetPos = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, targetPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3.5f;
        }

        // Below rangeAttack with ToEvent at 0, OnRange is set; beyond rangeAttack, it is cleared.
        // The last branch runs only at exactly rangeAttack or when ToEvent is nonzero, so with
        // ToEvent nonzero at distance 2, OnRange keeps its old value.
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

        // The player's side picks the body's x sign and faceLeft, and the canvas takes the same
        // sign at 0.2 scale; at equal x nothing changes.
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

        Attacking();

        // A new RandomizeDrop starts every step; one that finds i nonzero ends at once.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Fires one projectile now and a second 0.5 s later through Invoke, which finds SpawnProjectil
    /// by its name string. CanAttack then keeps Attack true for 3 s.
    /// </summary>
    void Attacking()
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
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// CanMove returns after 0.5 s, once the second shot is out, and Attack clears after 3 s in
    /// total, the shortest gap between attack cycles.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Moves i from 0 to 1 after 1 s, to 2 after 1 s more, and back to 0 after another 2 s.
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
    /// Each damaging tag spawns particles, applies its damage, runs CheckHP, and starts knockback
    /// and the flash. Gatling bullets are gated by EnemyKnockBack, which lasts 0.3 s, and spawn
    /// particles at the bullet itself. The other tags are gated by EnemyOnKnockBack, which lasts
    /// 0.1 s, and use PointImpact.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && EnemyKnockBack != true)
        {
            colPos = (col.transform);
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

        if (col.tag == "Player")
        {
            bool OnHG = PlayerScript.OnHG != 0;
        }
    }

    /// <summary>
    /// Each DownHP variant subtracts its amount (PLDamage alone, PLDamage plus a bonus, or a flat
    /// 30 or 25) and passes the new ratio to RefreshHP. That ratio can be below 0, since
    /// EnemyHPController clamps actualHP only afterwards.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 30;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At level 5 PLDamage is 10.5, so this removes 20.5 of a 68 MaxHP.
    /// </summary>
    public void DownHPb()
    {
        actualHP -= PLDamage + 10;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 6;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 7;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At 0 HP or less, EnemyDefeat runs 0.1 s later; any hit the enemy survives plays soundDamage
    /// instead.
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

   
    /// <summary>
    /// Stores only the target fraction; EnemyHPController moves the visible bar on later steps.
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
    /// Destroy takes effect at the end of the frame, so the lines after it still run: particles,
    /// the orb if i is 2, the pickup, and 22 experience plus 40 score on PlayerScript.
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

        PlayerScript.PlayerExp += 22f;
        PlayerScript.Score += 40f;
    }

    /// <summary>
    /// PLDamage is level × 2 + 0.5. At levels 5, 10, 15, 20 and 25, MaxHP is (PLDamage + 0.5) × 3 +
    /// 35, so level 10 gives 20.5 and 98. At any other level MaxHP keeps its serialized value.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 2 + 1 - 0.5f;

        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 35;

        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 35;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 35;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 35;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 35;
        }
    }

    /// <summary>
    /// Movement and most hits resume when EnemyOnKnockBack clears after 0.1 s; gatling hits wait
    /// until EnemyKnockBack clears 0.2 s later.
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
    /// Shows a yellow tint for 0.1 s, then white at about 70 % alpha for 0.1 s, then opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1f, 1f, 0.66666666f, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1);
    }

    /// <summary>
    /// Draws only the vision, close and attack radii; rangePersecution and rangeShoot are not
    /// shown.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }


}
