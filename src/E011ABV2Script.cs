/*
 * Controls a ranged enemy that walks toward the player, shoots in two-shot volleys and loses HP to
 * the player's projectiles. FixedUpdate updates the HP bar and canvas, follows the player inside
 * rangePersecution, decides OnRange and facing, then hands off to Attacking. OnTriggerEnter2D maps
 * each projectile tag to a damage method, then CheckHP, a knockback coroutine and a color flash;
 * reaching zero HP leads to EnemyDefeat after 0.1 s. Start has to run before the first step,
 * because it sets MaxHP from the player level and caches the player transform.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E011ABV2Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// Default maximum, kept only when EnemyMaxHP finds no exact level match.
    /// </summary>
    public float MaxHP = 7;
    public float actualHP;
    /// <summary>
    /// Counter cycled by RandomizeDrop; an orb is spawned on death only while it equals 2.
    /// </summary>
    private int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float enemySpeed = 3f; // Walk Speed
    private float inicialSpeed = 2f;
    public float rangeVision = 6;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 3f;
    public float rangePersecution = 5f;
    public float playerPos;

    /// <summary>
    /// faceLeft and enemyDefeated are static and shared; each enemy's Start resets its own flags.
    /// </summary>
    public static bool faceLeft = false;
    public bool OnRange = false; // Rango de ataque
    public bool Attack = false;  //Atacando con el arma
    public static bool enemyDefeated = false; //Variable para derrotar el enemigo
    public bool EnemyOnKnockBack = false; //Enemigo retrocediendo
    public bool EnemyKnockBack = false; // enemigo puede retrocedre
    public bool CanMove = true;  // Enemigo puede moverse
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab; //Apariencia de destrucción
    public GameObject HitParticlesPrefab; //Apariencia de choque
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;  // Posición de colisión

    /// <summary>
    /// The HP fill moves by Time.deltaTime * 100 per call; with a 0.02 s physics step that is 2, so
    /// any change in the 0..1 fill finishes in one call.
    /// </summary>
    private float speed = 100f;

    public float PLD, PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fill fraction the HP bar is moving toward, set by RefreshHP.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;
    private void Start()
    {
        // Counts this enemy on the field; EnemyDefeat is the only place in this class that
        // decrements it.
        StageTimeScript.NoEnemiesOnField++;
        // This setting is global to the physics world, not per object, so every body on those
        // layers stops colliding with the other layer.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // Runs before actualHP is assigned, so the starting HP uses the level-based maximum.
        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Requires an object tagged Player in the scene at this point; otherwise reading
        // .transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;

        // Since actualHP was just set to MaxHP, this is 1, and actualState matches it so no easing
        // happens on the first step.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }
    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // A single distance in world units, reused by the chase, close-range and attack-range
        // checks.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3;
        }

        // The move happens only within rangePersecution, with no knockback, no attack cycle
        // running and PlayerScript.ToEvent at 0. At speed 3 and a 0.02 s step it covers 0.06 units
        // per step.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);

            // Moves the body through Rigidbody2D so the physics engine handles the motion.
            rb2D.MovePosition(newPos);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3;
        }
        // OnRange keeps its previous value when the distance equals rangeAttack, or lies from
        // rangeClose up to rangeAttack while an event is active; it is cleared below rangeClose
        // during an event.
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
        // When the player is to the left the body uses x scale 1 and faceLeft becomes true; to the
        // right it uses -1. An equal x changes nothing. The canvas x scale gets the opposite sign
        // at 0.2.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }
        Attacking();
        // A new RandomizeDrop is started each step; a run does something only if i is 0 when it
        // begins.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }
    /// <summary>
    /// One volley fires a projectile immediately and a second 0.5 s later through Invoke. Attack
    /// then stays true for 3 s via CanAttack, so chasing and new volleys wait.
    /// </summary>
    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The method is found by its string name, so this string must change along with any
            // rename of SpawnProjectil.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }

    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// CanMove goes false for the first 0.5 s of a volley; Attack clears after another 2.5 s, which
    /// makes the volley interval at least 3 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// If i is 0 at start, it waits 1 s and sets 1, waits 1 s and sets 2, then waits 2 s and resets
    /// to 0; if i is not 0, the run ends immediately.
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
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }
    /// <summary>
    /// Each contact carries one tag, so at most one branch applies. The Gatling branch checks
    /// EnemyKnockBack, which blocks repeats for 0.3 s; all other tags check EnemyOnKnockBack, which
    /// blocks for 0.1 s.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            // Only Gatling hits place particles at the bullet itself; the other tags use
            // PointImpact.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            DownHP();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //generar efecto de impacto Jugador

            DownHP();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //generar efecto de impacto Jugador

            DownHPb();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //generar efecto de impacto Jugador

            DownHPc();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //generar efecto de impacto Jugador

            DownHPd();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //generar efecto de impacto Jugador

            DownHPe();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //generar efecto de impacto Jugador

            DownHPG();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //generar efecto de impacto Jugador

            DownHPS();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    /// <summary>
    /// Damage per tag: Bullet 20, Grenade 25, Splash and BulletB 22, BulletC 31, BulletD 38,
    /// BulletE 43. With MaxHP 29, a BulletC hit leaves -2 and a negative fraction; the HP value is
    /// clamped to 0 on the next step.
    /// </summary>
    public void DownHP()
    {
        actualHP -= 20;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 22;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= 22;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= 31;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= 38;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= 43;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// At zero or below, EnemyDefeat is scheduled 0.1 s ahead through Invoke, which needs the
    /// method name to stay unchanged; otherwise the damage sound plays.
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
    /// Eases the displayed fill toward actualState and keeps actualHP within 0..MaxHP.
    /// </summary>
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
    /// Destroy is deferred until the end of the frame, so the code below still runs and can read
    /// this object's spawn points.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // An orb needs i to be 2 right now. The recovery drop needs DropRecovery to be exactly 1,
        // a value that comes only from the serialized field because this class never sets it.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Grants 15 experience and 12 points, and undoes the field count added in Start.
        PlayerScript.LevelExp += 15;
        PlayerScript.LevelPoints += 12;
        StageTimeScript.NoEnemiesOnField--;
    }
    /// <summary>
    /// PLDamage = level * 2 + 0.5, so level 10 gives 20.5. MaxHP is replaced only when the level is
    /// exactly 5, 10, 15, 20 or 25; a level such as 12 keeps the serialized value.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 2 + 1 - 0.5f;
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 26;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 29;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 38;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 43;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 51;
        }
    }
    /// <summary>
    /// Sets both flags at the hit. EnemyOnKnockBack clears after 0.1 s, restoring speed and the
    /// chase; EnemyKnockBack clears after 0.3 s in total, after which Gatling hits register again.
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
    /// The flash lasts 0.2 s: a yellowish tint, then semi-transparent white, then fully opaque
    /// white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color yellow = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = yellow;
        yield return new WaitForSeconds(0.1f);
        Color WiteAlterT = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = WiteAlterT;
        yield return new WaitForSeconds(0.1f);
        Color NoW = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = NoW;
    }
    /// <summary>
    /// Draws scene-view circles for rangeVision, rangeClose and rangeAttack; the chase radius
    /// rangePersecution is not shown.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
