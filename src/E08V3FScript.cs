/*
 * Controls a 2D enemy that chases the player, fires projectiles and takes damage from tagged
 * triggers. Each physics step, FixedUpdate picks a movement animation from the player's side,
 * steps toward the player inside pursuit range, faces the player, updates the health bar and calls
 * Attacking. OnTriggerEnter2D subtracts health through the DownHP variant matching the collider's
 * tag, then CheckHP either plays a damage sound or schedules EnemyDefeat. EnemyDefeat adds
 * experience and score to PlayerScript statics. Coroutines set and clear the flags Attack,
 * CanMove, EnemyOnKnockBack and EnemyKnockBack after fixed delays.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class E08V3FScript : MonoBehaviour
{
    //MAIN DATA ENEMY
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// MaxHP starts at 7, and EnemyMaxHP in Start replaces it only at player levels 5, 10, 15, 20
    /// and 25.
    /// </summary>
    public float actualHP, MaxHP = 7f;
    /// <summary>
    /// RandomizeDrop cycles this counter 0, 1, 2, 0; EnemyDefeat spawns an orb only if it reads 2
    /// at death.
    /// </summary>
    private int i;
    /// <summary>
    /// A recovery pickup spawns on defeat only when this is exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// playerPos is the distance to the player, recomputed every FixedUpdate; the range fields are
    /// radii in world units compared against it.
    /// </summary>
    public float enemySpeed = 4.5f, playerPos, rangeVision = 7f, rangeClose = 2f, rangeShoot = 1f, rangeAttack = 1.5f,
                 rangePersecution = 5f;
    /// <summary>
    /// faceLeft and enemyDefeated are static, shared by every instance; the others are per enemy.
    /// </summary>
    public static bool faceLeft, enemyDefeated;
    public bool OnRange, Attack, EnemyOnKnockBack, EnemyKnockBack, CanMove;
    /// <summary>
    /// speed is the per-second rate of the HP bar fill; with a 0.02 s step it moves 2 per call, so
    /// a 0-to-1 fill reaches its target in one call.
    /// </summary>
    private float inicialSpeed = 2f, speed = 100.0f;
    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;
    /// <summary>
    /// PLD is the player level as a float; PLDamage, derived from it in EnemyMaxHP, is the damage
    /// of a plain bullet.
    /// </summary>
    public float PLD, PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction of the HP bar, set by RefreshHP and approached in EnemyHPController.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
    /// <summary>
    /// A point one unit from the enemy toward the player, used only to choose the movement
    /// animation.
    /// </summary>
    [SerializeField] private Vector2 enemyPosition;
    void Start()
    {
        // This turns off collisions between layers 9 and 10 for all of Physics2D, not only for
        // this object.
        Physics2D.IgnoreLayerCollision(9, 10, true);//enemy , item
        // Runs before actualHP = MaxHP so health starts at the level-scaled maximum.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // If no object is tagged Player, .transform on the null result throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1.0f;
        // actualHP equals MaxHP here, so the fill is 1, and RefreshHP sets the same target so the
        // bar does not animate at start.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        // x is tested before y, so the horizontal direction wins whenever the x positions differ;
        // y is used only when x matches exactly, and the enemy's own position only when both
        // match.
        if (player.position.x < transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x - 1f, transform.position.y);
        }
        else if (player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1f, transform.position.y);
        }
        else if (player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1f);
        }
        else if (player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1f);
        }
        else if (player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        // The direction bools change only while PlayerScript.ToEvent is 0; otherwise, or when
        // enemyPosition equals the enemy's position, the previous animation flags stay set.
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0)//Left
        {
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else
       if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0)//Right
        {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else
        if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0)//Down
        {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }
        else
        if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0)//Up
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }
        //ENEMY MOVEMENT
        playerPos = Vector2.Distance(player.position, rb2D.position);//distance beetwen player and enemy
        // enemySpeed is overwritten several times below; the pursuit step uses the value set here,
        // which is 0 during knockback.
        if (EnemyOnKnockBack)//can move?
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 4.5f;
        }
        playerPos = Vector2.Distance(player.position, rb2D.position);//distance beetwen player and enemy
        // MoveTowards caps each step at enemySpeed * deltaTime, for example 4.5 * 0.02 = 0.09
        // units, and never passes the player.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 Point = new Vector2(player.position.x, player.position.y);
            Vector2 NewPoint = Vector2.MoveTowards(rb2D.position, Point, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(NewPoint);
        }
        if (playerPos < rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 4.5f;
        }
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
        //Canvas
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        //Enemy vs Player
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
        //FaceTo
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);//canvasE
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);//canvasE
        }
        //Attack
        Attacking();
        // Each call starts a new coroutine, which does anything only if i is 0 when it begins.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }
    void Attacking()
    {
        // Attack blocks re-entry, so a volley can fire at most every 3 s, the time until CanAttack
        // clears it.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true; CanMove = false;
            // One projectile fires now and a second 0.5 s later through Invoke, each from
            // ProjectilSpawn's pose at its own spawn time.
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    IEnumerator CanAttack()
    {
        // CanMove returns after 0.5 s, and Attack clears after another 2.5 s.
        yield return new WaitForSeconds(0.5f); CanMove = true;
        yield return new WaitForSeconds(2.5f); Attack = false;
    }
    /// <summary>
    /// A single run sets i to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 more s;
    /// runs started on later steps overlap with it.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1f); i = 1;
            if (i == 1)
            {
                yield return new WaitForSeconds(1f); i = 2;
                if (i == 2)
                {
                    yield return new WaitForSeconds(2f); i = 0;
                }
            }
        }
    }
    //Enemy Received Damage PLayer
    private void OnTriggerEnter2D(Collider2D col)//onTrigger
    {
        // A gatling bullet is gated by EnemyKnockBack, which stays set 0.3 s, while the other tags
        // check EnemyOnKnockBack, set only 0.1 s. Its particles spawn at the bullet's own
        // transform, not at PointImpact.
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
        { if (PlayerScript.OnHG != 0) { } } }//hardgame
    /// <summary>
    /// Plain hit: at level 5, PLDamage is 10.5 and MaxHP is 53, so five hits leave 0.5 and the
    /// sixth defeats the enemy.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    //explosive hp diference
    public void DownHPG()
    {
        actualHP -= 20.0f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 18.0f;
        RefreshHP(actualHP / MaxHP);
    }
    //new hp diference
    public void DownHPb()
    {
        actualHP -= PLDamage + 5f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 5f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 6f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 7f;
        RefreshHP(actualHP / MaxHP);
    }
    public void CheckHP()
    {
        enemyDefeated = false;
        // This test reads the unclamped health. Defeat is delayed 0.1 s by Invoke, and only hits
        // that leave health above zero play the damage sound.
        if (actualHP <= 0)
        { Invoke("EnemyDefeat", 0.1f); }
        else { audioSource.clip = soundDamage; audioSource.Play(); }
    }
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    //Enemy HP Controller
    void EnemyHPController()
    {
        // The fill moves toward actualState by at most deltaTime * speed per call.
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // Health is clamped to 0..MaxHP here, after the damage and defeat checks have already run.
        if (actualHP >= MaxHP)
        { actualHP = MaxHP; }
        if (actualHP < 0) { actualHP = 0; }
    }
    public void EnemyDefeat()//Enemy Deafeat
    {
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(gameObject); Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        { Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation); }
        if (DropRecovery == 1)
        { Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation); }
        PlayerScript.PlayerExp += 18.0f;
        PlayerScript.Score += 16.0f;
    }
    /// <summary>
    /// PLDamage = 2 * level + 0.5, so level 10 gives 20.5. At the listed levels, MaxHP = (PLDamage
    /// + 0.5) * 3 + 20 = 6 * level + 23, so level 10 gives 83.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1f - 0.5f;
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 20f;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 20f;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 20f;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 20f;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 20f;
        }
    }
    //enumerators
    IEnumerator OutOfKnockBack()
    {
        // Pursuit stops for the first 0.1 s because enemySpeed is 0 during EnemyOnKnockBack;
        // EnemyKnockBack stays set for 0.3 s in total.
        EnemyOnKnockBack = true; EnemyKnockBack = true; yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false; yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }
    IEnumerator ChangeColorEnemy()//change color enemy
    {
        // The hit flash shows a yellow tint for 0.1 s, then partly transparent white for 0.1 s,
        // then ends on opaque white.
        Color EnemyColorHit1 = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = EnemyColorHit1;
        yield return new WaitForSeconds(0.1f);
        Color EnemyColorHit2 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = EnemyColorHit2;
        yield return new WaitForSeconds(0.1f);
        Color EnemyColorHit3 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = EnemyColorHit3;
    }
    void OnDrawGizmos()
    {
        // These circles are editor gizmos showing rangeVision, rangeClose and rangeAttack around
        // the enemy.
        Gizmos.color = Color.green; Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
