/*
 * Drives one enemy that chases the player, shoots when close, takes damage from tagged projectiles
 * and dies with drops. Start derives max health from the static PlayerScript.PlayerLevel, fills
 * the health bar and finds the object tagged "Player". Each FixedUpdate picks a facing and
 * animation from where the player is, moves toward the player within rangePersecution, eases the
 * bar and calls Attacking. OnTriggerEnter2D subtracts damage, starts short knockback and flash
 * coroutines, and at zero health schedules EnemyDefeat, which grants experience and score. A
 * nonzero PlayerScript.ToEvent stops the chase, the direction flags and new attacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class E09V3HScript : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float MaxHP = 7f;
    public float actualHP;
    public float enemySpeed = 5;
    public float rangeVision = 7;
    public float rangeClose = 2;
    public float rangeShoot = 1;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5;
    float inicialSpeed = 2;
    /// <summary>
    /// Rate for easing the health bar's fillAmount toward actualState; MoveTowards moves it by
    /// Time.deltaTime * 100 per call.
    /// </summary>
    float speed = 100f;
    /// <summary>
    /// Counter cycled by RandomizeDrop; EnemyDefeat spawns the orb only when it is 2.
    /// </summary>
    int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this enemy shares them; the hit,
    /// range and attack flags belong to each enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;
    // Objects, Scripts and Prefabs data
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
    /// <summary>
    /// PLD holds the player level as a float; PLDamage is the base damage a hit takes off, derived
    /// from it in EnemyMaxHP.
    /// </summary>
    public float PLD;
    public float PLDamage;
    //EnemyHPBar data
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction for the health bar, set by RefreshHP and approached in
    /// EnemyHPController.
    /// </summary>
    private float actualState;
    //Canvas position
    public Transform CanvasPos;
    public GameObject CanvasE;
    void Start()
    {
        // Physics2D.IgnoreLayerCollision is a global setting, so it affects every object on these
        // two layers, not just this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP is assigned, or actualHP would keep the inspector MaxHP instead
        // of the level-based one.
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
        // The later assignments win: the bar ends at actualHP / MaxHP, which is 1 here, and
        // RefreshHP makes the target match it, so no easing happens at start.
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    [SerializeField] Vector2 enemyPosition;
    void FixedUpdate()
    {
        
        //Animations Enemy
        if (player.position.x < transform.position.x)
        {
            // enemyPosition is a point one unit from the enemy toward the player, on the
            // horizontal axis first; the vertical cases run only when the x values are exactly
            // equal. Example: enemy at (0,0), player at (3,5) gives (1,0), which selects MoveRight
            // below.
            enemyPosition = new Vector2(transform.position.x - 1, transform.position.y);
        }
        else if (player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1, transform.position.y);
        }
        else if (player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1);
        }
        else if (player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1);
        }
        else if (player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }

        // Exactly one direction flag is set true and the others cleared; during an event (ToEvent
        // nonzero) none of these branches run, so the previous flags stay.
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveLeft", true);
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
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 5;
        }
        playerPos = Vector2.Distance(player.position, rb2D.position);
        //Persecution method
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 temPos = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, temPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }
        // These checks overwrite enemySpeed in turn, so after the step it ends 0 while Attack is
        // set and 5 otherwise; the rangeClose result is replaced by the Attack check.
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 5;
        }
        if (Attack)
        {
            enemySpeed = 0;
        }
        if (!Attack)
        {
            enemySpeed = 5;
        }

        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Keeps the health bar canvas one unit above CanvasPos every physics step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y+1f);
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
        //change direction
        if (player.position.x < transform.position.x)
        {
            // Scale x is 1 when the player is to the left and -1 when to the right, and the canvas
            // gets the matching sign. faceLeft is static, so the last enemy to run this sets it
            // for all.
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        Attacking();
        
        // Started every physics step; calls made while i is not 0 finish at once, so only a call
        // made at 0 advances the cycle.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }
    
    void Attacking()
    {
        // Attack stays true for three seconds via CanAttack, so a new volley can start at most
        // once per cycle. Each volley is one projectile now and one after 0.5 s through Invoke,
        // which looks the method up by the name string.
        if (OnRange == true && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", .5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove returns after 0.5 s; Attack clears 3 s after the volley started, which also ends the
    /// chase pause.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    IEnumerator RandomizeDrop()
    {
        // One cycle: i is 0, becomes 1 after one second, 2 after two, and back to 0 after four, so
        // i is 2 for the last two seconds of each cycle.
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
        // The gatling branch checks EnemyKnockBack, which lasts 0.3 s, while the other tags check
        // EnemyOnKnockBack, which lasts 0.1 s. Gatling hit particles spawn at the bullet, the rest
        // at PointImpact.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy()); ;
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
    }    
    public void DownHP()
    {
        // Damage scales with player level through PLDamage. At level 5, PLDamage is 10.5, so
        // "BulletB" takes 16.5, while Grenade (25) and Splash (26) take fixed amounts.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 26;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= PLDamage + 6;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 10;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        // Death is deferred 0.1 s through Invoke by name; a hit that leaves health above zero
        // plays soundDamage instead.
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat",0.1f);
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
        // Any step of Time.deltaTime * 100 is large compared with the 0 to 1 fill range, so the
        // bar reaches actualState almost at once. The clamps below keep actualHP between 0 and
        // MaxHP after the bar target has already been taken.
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
    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the Instantiate calls and transform
        // reads after it still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // The recovery drop spawns only when DropRecovery is exactly 1.
        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        PlayerScript.PlayerExp += 18;
        PlayerScript.Score += 16;
    }

    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // PLDamage = 2 * level + 0.5. At level 5 it is 10.5, so MaxHP = 11 * 3 + 15 = 48; at level
        // 10 it is 20.5, so MaxHP = 21 * 3 + 10 = 73. Levels other than 5, 10, 15, 20 and 25 keep
        // the inspector MaxHP.
        PLDamage = ((PLD * (2)) + 1) - 0.5f;
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f)* 3 + 15;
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
            MaxHP = (PLDamage + 0.5f) * 3 + 5;
        }
    }


    IEnumerator OutOfKnockBack()
    {
        // EnemyOnKnockBack blocks chasing and most hits for 0.1 s; EnemyKnockBack blocks gatling
        // hits for 0.3 s in total.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);        
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()
    {

        // Tints the sprite for 0.1 s, then shows white at partial alpha for 0.1 s, then restores
        // opaque white.
        Color c = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = c;
        yield return new WaitForSeconds(0.1f);
        Color c1 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = c1;
        yield return new WaitForSeconds(0.1f);
        Color c2 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = c2;        
    }

    void OnDrawGizmos()
    {
        // Draws the vision, close and attack ranges as wire circles around the enemy in the
        // editor.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
