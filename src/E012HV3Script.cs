/*
 * Drives a 2D enemy that tracks the object tagged Player on each physics step, approaching within
 * rangePersecution and shooting a projectile in rangeAttack no more than once per two seconds.
 * Trigger hits from weapon tags reduce actualHP, open brief knockback windows that suspend
 * movement and later hits, and tint the sprite. After each hit CheckHP plays a hurt clip or
 * schedules EnemyDefeat, which spawns effects, optional drops, and experience and score for the
 * player. Start scales maximum health and hit damage from PlayerScript.PlayerLevel before filling
 * health, and the HP bar follows the stored ratio through EnemyHPController.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chasing enemy that fires projectiles in attack range and loses health to weapon hits. Only the
/// faceLeft and enemyDefeated flags below are static and shared; the others are held per enemy.
/// </summary>
public class E012HV3Script : MonoBehaviour
{
    // Variables low
    public float enemySpeed = 3f;
    /// <summary>
    /// Start replaces this value: it is decremented when EnemySpeedPurchased is 1 (3 becomes 2) and
    /// set to 2 otherwise.
    /// </summary>
    public float enemyStandardSpeed = 3f;

    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    /// <summary>
    /// The enemy moves only when the player is this close or closer. Farther away, Move is turned
    /// off.
    /// </summary>
    public float rangePersecution = 6.5f;
    public float MaxHP = 40f;
    float inicialSpeed = 2f;
    /// <summary>
    /// This rate is scaled by the frame time for the bar's MoveTowards. At a 0.02 s step the
    /// allowed change of 2 exceeds the 0–1 range, so the bar settles in one call.
    /// </summary>
    float speed = 100f;

    // components
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    // localizacion del target
    private Transform player;
    /// <summary>
    /// Used as the movement speed while EnemyOnKnockBack holds.
    /// </summary>
    public float closeSpeed;
    /// <summary>
    /// RandomizeDrop advances this from 0 to 1 to 2 and back. The orb spawns on defeat only at 2.
    /// </summary>
    int i;

    // Cosas al morir 
    public float DropRecovery;
    public float[] RandomDrop;

    // Enemigo Player
    public float playerPos;
    /// <summary>
    /// Static, so every instance reads and writes one shared facing value.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public float actualHP;

    // Position
    public Transform EnDefPartic; // EnemyDefeatParticlesPrefab
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;

    // Prefabs
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;

    // Verifications
    public static bool enemyDefeated;
    /// <summary>
    /// True for the first 0.1 s after a hit. It blocks chasing and all weapon tags except gatling.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    Transform colPos;

    // Enemy Level & Damage
    public float PLD;
    /// <summary>
    /// Base damage per hit, equal to 3 × level + 0.5.
    /// </summary>
    public float PLDamage;

    // Canvas Black red
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// The ratio the HP bar is easing toward.
    /// </summary>
    float actualState;

    // Cnavas E
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // With the default 3, both branches leave enemyStandardSpeed at 2.
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed--;
        }
        else
        {
            enemyStandardSpeed = 2f;
        }
        PLD = PlayerScript.PlayerLevel;
        // Must precede setting actualHP so the enemy starts at its scaled maximum.
        EnemyMaxHP();

        // A physics-wide setting that turns off collisions between layers 9 and 10 for all
        // objects.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;

        // Animations
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // The ratio is 1 here, matching the target stored by RefreshHP.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        // Movimiento
        animator.SetBool("Move", true);

        // Enemy Final state HP
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        // Canvas facing
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        // All range checks below compare this rigidbody-to-player distance.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        //Velocidad cuando recibe KnockBack activa
        if (EnemyOnKnockBack == true)
        {
            // Chosen before the chase step so knockback speed applies in the same step.
            enemySpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = enemyStandardSpeed;
        }

        //si la posicion del jugador es menor que que el rango de vista y si el estado de base es identificar se cambiaa persiguir
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && PlayerScript.ToEvent == 0)
        {
            // Moves at most enemySpeed × frame time per step, and only outside knockback with
            // PlayerScript.ToEvent equal to 0.
            Vector2 targetPos = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, targetPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
            animator.SetBool("Move", true);
        }
        //si la dist es mayor se queda en base
        if (playerPos > rangePersecution)
        {
            animator.SetBool("Move", false);
        }
        //si la posicion del jugador esta dentro del rango de ataque reducira su velocidad
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
            // Within rangeClose the Move animation is forced off.
            animator.SetBool("Move", false);
        }
        else
        {
            enemySpeed = 3f;
        }
        // si la posicion del jugador esta dentro del rango y el estado de base es atacar se cambia a atacar
        if ((playerPos <= rangeAttack) && (Attack == false) && PlayerScript.ToEvent == 0)
        {
            // Fires only when no attack is pending and ToEvent is 0.
            Attacking();
        }
        //game object del enemigo sigue la posicion del jugador
        if (player.position.x < transform.position.x)
        {
            // Facing is kept when the x positions are equal, and the canvas x-scale sign follows
            // the body's.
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

        //al morir da enemigo drop aleatorio de tokens
        StartCoroutine(RandomizeDrop());

        var MaxValue = RandomDrop.Length;
        var randomVar = Random.Range(0, MaxValue);
    }

    void Attacking()
    {
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }
    //TIEMPO ANTES DE HACER OTRO ATAQUE
    IEnumerator CanAttack()
    {
        // After this delay the attack gate reopens.
        yield return new WaitForSeconds(2f);
        Attack = false;
    }
    void CheckMoving()
    {
        // este void era una solucion si con las condiciones de las otras lineas de codigo no era posible romper la velocidad = 0 cuando todavia no dropeaba el fragmento de token roto
        if (i != 0 && i != 1)
        {
            _ = i;
        }
    }

    /// <summary>
    /// Started every physics step, but only runs beginning at i = 0 proceed: 1 s later i becomes 1,
    /// another 1 s makes it 2, and 2 s after that it returns to 0.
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
    // Armas que hacen daño
    void OnTriggerEnter2D(Collider2D col)
    {
        // STATUS INFLICADOS POR ARMAS
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            // The gatling branch uses the 0.3 s EnemyKnockBack gate and spawns particles at the
            // bullet, unlike the other tags.
            colPos = col.transform; // la posicion de la bala se multiplica con las particulas de impacto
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
    // Sistema de bajada de total del MaxHP 
    public void DownHP()
    {
        // At level 4, PLDamage is 12.5 and MaxHP is 38, so one Bullet leaves 25.5, a ratio of
        // about 0.67.
        actualHP = actualHP - (PLDamage);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        // Flat amounts that do not scale with level: grenade 20, splash 12.
        actualHP = actualHP - 20f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP = actualHP - 12f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        // B through E add 1, 2, 3 and 5 to the base damage.
        actualHP = actualHP - (PLDamage + 1f);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 2f);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 3f);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 5f);
        RefreshHP(actualHP / MaxHP);
    }
    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // The 0.1 s Invoke calls EnemyDefeat by its string name. A killing hit plays no hurt
            // sound.
            Invoke("EnemyDefeat", 0.1f);
            return;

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
    /// Each step eases the bar, then keeps actualHP within 0..MaxHP.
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
    public void EnemyDefeat()
    {
        // Destruction happens at frame end, so the spawns below still use this enemy's transforms.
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
        // Players at level 25 or above gain 20 exp and 23 score; below that they gain 16 and 19.
        if (PlayerScript.PlayerLevel >= 25f)
        {
            PlayerScript.PlayerExp = PlayerScript.PlayerExp + 20f;
            PlayerScript.Score = PlayerScript.Score + 23;
        }
        if (PlayerScript.PlayerLevel < 25f)
        {
            PlayerScript.PlayerExp = PlayerScript.PlayerExp + 16f;
            PlayerScript.Score = PlayerScript.Score + 19;
        }
    }
    // Max HP = Enemy level
    private void EnemyMaxHP()
    {
        // All bands share one formula, MaxHP = 9 × level + 2; at level 4 that gives (13 × 3) − 1 =
        // 38.
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 3f + 1f) - 0.5f;

        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) - 1;
        }

    }

    // Sistema de KnockBack
    IEnumerator OutOfKnockBack()
    {
        // Both flags are raised together and lowered at 0.1 s and 0.3 s respectively.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    // Cambiar el color del enemigo al recibir un ataque exitoso
    IEnumerator ChangeColorEnemy()
    {
        // Flash sequence: reduced blue, then semi-transparent white, each for 0.1 s, then normal.
        spriteRenderer.color = new Color(1f, 1f, 170f / 255f, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 180f / 255f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    // Dibujar las alertas
    void OnDrawGizmos()
    {
        // Draw green wire spheres at the transform's position
        Gizmos.color = Color.green;
        // Editor-only circles that show each configured range around the enemy.
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
