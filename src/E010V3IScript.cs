/*
 * Drives a 2D enemy that walks toward the player, fires projectiles at close range, takes damage
 * from tagged triggers, and dies with optional drops and rewards. Start sets MaxHP from the
 * player's level and fills the health bar. FixedUpdate then picks the walking animation, moves
 * through the Rigidbody2D, updates the health UI, decides whether the player is in range and calls
 * Attacking. Damage arrives through OnTriggerEnter2D, goes through a DownHP variant and RefreshHP
 * into actualState, and EnemyHPController slides the bar toward it. CheckHP schedules EnemyDefeat.
 * The static faceLeft and enemyDefeated are shared by every instance.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E010V3IScript : MonoBehaviour
{
    // Member fields
    public float MaxHP = 7f;
    public float enemySpeed = 3f;
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5f;

    private float inicialSpeed = 2f;
    /// <summary>
    /// Maximum change in bar fill per second. At 100 times a 0.02 s step, the fill can move 2 in
    /// one step, more than its whole 0 to 1 range, so the bar snaps to its target in one step.
    /// </summary>
    private float speed = 100f;

    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float actualHP;

    /// <summary>
    /// Phase counter for RandomizeDrop. EnemyDefeat spawns an orb only if it is 2 at death.
    /// </summary>
    private int i;
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;

    /// <summary>
    /// Static, so every enemy of this type reads and writes one value, and the last instance to
    /// turn wins.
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

    public float PLD;
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction (current HP over MaxHP) that EnemyHPController moves the bar toward.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    [SerializeField]
    private Vector2 enemyPosition;

    private void Start()
    {
        // Changes a global physics setting: layers 9 and 10 stop colliding with each other for the
        // whole scene, not just this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before the next line, because it can replace MaxHP and actualHP has to start
        // from the final value.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 to a Vector3 sets z to 0, so this keeps x and y and flattens the
        // enemy onto z = 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // If no object carries the Player tag, reading .transform throws and the rest of Start
        // does not run.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // Actualizar la barra de vida
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        // Decrementar la barra de % de vida
        EnemyHPBarr.fillAmount = 1;
        // actualHP equals MaxHP at this point, so the bar starts full.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;

        // Actualizar el estado de vida
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        // Dirección hacia el jugador
        if (player.position.x < transform.position.x)
        {
            // The horizontal side wins whenever x differs. Vertical direction is used only when x
            // matches exactly, and the target equals the enemy's own position only when both
            // coordinates match.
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

        // When the target equals the current position or PlayerScript.ToEvent is non-zero, no
        // branch runs and the four direction flags keep last step's values.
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

        // Si el enemigo es recibido un knockback
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        // De lo contrario...
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Movimiento
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 TargetCoords = new Vector2(player.position.x, player.position.y);
            // Moves at most enemySpeed × Time.deltaTime per step. Inside FixedUpdate that is the
            // fixed timestep, so 3 × 0.02 gives 0.06 units per step at the default rate.
            Vector2 NewPos = Vector2.MoveTowards(rb2D.position, TargetCoords, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(NewPos);
        }

        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3;
        }

        if (Attack == true)
        {
            enemySpeed = 0;
        }

        if (Attack == false)
        {
            enemySpeed = 3;
        }

        animator.SetBool("Move", true);

        // UI
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Holds the health canvas one unit above the CanvasPos marker every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // Si el enemigo está en rango, ataca
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // With the default ranges (attack 1.5, close 2), any case that misses this first
            // branch leaves OnRange false, including a nearby player while ToEvent is non-zero.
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

        // Cambiar el sprite
        if (player.position.x < transform.position.x)
        {
            // Mirrors the sprite with the x scale sign: 1 when the player is to the left, -1 when
            // to the right. The canvas x scale sign follows the same way. An equal x leaves both
            // unchanged.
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

        // A new coroutine is started on every physics step. One started while i is not 0 ends at
        // once. One started while i is 0 moves i through 1 and 2 and back to 0 over four seconds.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    // Disparar al jugador
    private void Attacking()
    {
        // Attack acts as a lock: while it is true no new volley starts, and CanAttack releases it.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;

            // Fires one projectile now and a second one 0.5 s later. Invoke looks the method up by
            // its name string, so renaming SpawnProjectil silently stops the second shot.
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
    /// Sets CanMove back to true after 0.5 s and clears Attack after 3 s in total, giving at most
    /// one volley every 3 seconds.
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

    // Colisiones
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling hits are gated by EnemyKnockBack, which lasts 0.3 s, while the other tags use
        // EnemyOnKnockBack, which lasts 0.1 s. The gatling particles also spawn at the bullet
        // itself, not at PointImpact. A collider has one tag, so at most one branch runs per
        // contact.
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
    }

    // Hacer daño
    public void DownHP()
    {
        // PLDamage is 2 × level + 0.5. At level 5 that is 10.5. The b, c, d and e variants add 9,
        // 9, 7 and 5 to it, while grenade and splash deal a flat 28 and 25.
        actualHP -= PLDamage;
        // Example at level 5: MaxHP is 32, and a BulletB hit removes 19.5, leaving 12.5, so the
        // bar target becomes 12.5 / 32 = 0.390625.
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP -= 28;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP -= (PLDamage + 9);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= (PLDamage + 9);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= (PLDamage + 7);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= (PLDamage + 5);
        RefreshHP(actualHP / MaxHP);
    }

    // Comprobar el HP
    public void CheckHP()
    {
        // Writes the static flag shared by all instances, so any hit on any enemy of this type
        // resets it.
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // Destruction waits 0.1 s. Until then the object stays in the scene and keeps running
            // FixedUpdate.
            Invoke("EnemyDefeat", 0.1f); // Si morir
        }
        else
        {
            audioSource.clip = soundDamage; // Si no
            audioSource.Play();
        }
    }

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    // Controlador de la vida del enemigo
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // Because of the large speed, this reaches actualState in a single step in practice.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
    
        // The clamp runs after damage and RefreshHP, so the bar target can already hold a ratio
        // outside 0 to 1 from the unclamped value.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
    
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }

    // Destruir al enemigo y aplicar efectos adicionales
    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the particle, drop and score lines
        // below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // Spawns a recovery pickup only when DropRecovery is exactly 1. This class never assigns
        // it, so its value comes from the inspector or other scripts.
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Each kill adds 25 experience and 12 score to the shared PlayerScript statics.
        PlayerScript.PlayerExp += 25;
        PlayerScript.Score += 12;
    }

    // Calcular la vida máxima
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel; // Nivel del jugador actualmente
        // Example at level 5: PLD 5 gives PLDamage 10.5, and the formula below gives MaxHP (10.5 +
        // 0.5) × 2 + 10 = 32.
        PLDamage = (PLD * 2) + 1 - 0.5f; // Daño del jugador

        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }

        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }

        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }

        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }

        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 10;
        }
    }

    // Salir del del KnockBack
    IEnumerator OutOfKnockBack()
    {
        // For 0.1 s the enemy neither moves nor takes non-gatling hits. For 0.3 s it ignores
        // gatling hits.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    // Cambiar de color al enemigo
    IEnumerator ChangeColorEnemy()
    {
        // Hit flash: a yellow tint for 0.1 s, then partly transparent white for 0.1 s, then opaque
        // white again.
        Color HitYellow = new Color(1, 1, 0.6666667f, 1);
        spriteRenderer.color = HitYellow;
        yield return new WaitForSeconds(0.1f);

        Color HitInvis = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = HitInvis;
        yield return new WaitForSeconds(0.1f);

        Color stopHit = new Color(1, 1, 1, 1);
        spriteRenderer.color = stopHit;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Editor-only circles for the vision, close, attack and pursuit ranges. rangeShoot is not
        // drawn.
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
