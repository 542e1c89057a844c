using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SlimeBossV2Script : MonoBehaviour
{
    // ATRIBUTOS
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;

    public BoxCollider2D Colaider;
    public Transform player;

    // PREFABS PROJECTILE
    public GameObject ProjectilAPrefab;

    public GameObject ProjectilBPrefab;
    public Transform ProjectilASpawn;
    public Transform ProjectilBSpawn;
    public Transform ProjectilCSpawn;
    public Transform ProjectilDSpawn;
    public Transform ProjectilESpawn;
    public Transform ProjectilFSpawn;

    private int i;

    public float playerPos;
    public bool Attack; // Estado de atacando
    public float actualHP; // Vida actual - HP
    public float MaxHP; // Vida máxima - HP
    public static bool enemyDefeated; // Enemigo derrotado
    public bool EnemyOnKnockBack; // Estado de knockback del enemigo
    public AudioSource audioSource;
    public AudioClip soundDamage;

    // ATRIBUTOS PATRULLA
    public float[] SelectAttack;
    public int RandomAttack;
    public float rangeVision = 5f; // DISTANCIA DE VISIÓN DEL ENEMIGO
    public float rangeClose = 2f; // DISTANCIA CERCANA PARA DISPARAR EN MOVIMIENTO
    public float rangeAttack = 2f; // DISTANCIA DE ATAQUE
    public float speed = 1f; // VELOCIDAD DE MOVIMIENTO
    public float SpeedRePosition = 1.5f; // VELOCIDAD DE REPPOSIONAMIENTO
    public float waitTime; // TIEMPO DE ESPERA ENTRE MOVIMIENTOS
    public float startWaitTime = 1f; // TIEMPO DE INICIO DE PATRULLA

    public float enemySpeed = 3.5f;
    private float inicialSpeed = 2f;

    private Vector2 WayPointA;
    private Vector2 WayPointB;
    private Vector2 WayPointC;
    private Vector2 WayPointD;
    private Vector2 WayPointE;
    public Vector2[] wayPoint;

    public Transform[] moveWayPointA;
    public Transform[] moveWayPointB;

    public static bool RePosition;

    public Transform SpawnDrop;

    public GameObject BossDropPrefab;
    public static bool CanAttack;
    public bool CanMove;

    public float[] SelectSpawn;
    public int RandomSpawn;
    public GameObject SlimeAPrefab;
    public GameObject SlimeBPrefab;
    public Transform spawnSlimeA;
    public Transform spawnSlimeB;
    public static float CanSpawn;
    public float CanSpawnfloat;
    public static float SlimesOnStage;

    [SerializeField]
    private Vector2 enemyPosition;
    public float SlimesOnStagefloat;
    public static float SlimesDefeated;
    public float SlimesDefeatedfloat;
    public static float totalSlimesDefeated;
    public float totalSlimesDefeatedfloat;
    public static float SpawnCooldown;
    public float SpawnCooldownfloat;
    public float DropRecovery;
    public float[] RandomDrop;
    public bool OnRange;
    public bool EnemyKnockBack;

    // ATRIBUTOS PROYECTILES
    public Transform EnDefPartic,
        PointImpact,
        SpawnOrbe,
        ProjectilSpawn;
    public Transform SpawnDropRecovery;

    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab,
        OrbePrefab,
        ProjectilPrefab;
    public GameObject DropRecoveryPrefab;

    private Transform colPos;

    public float PLD,
        PLDamage;

    public Image EnemyHPBarr; // Barra de HP
    public Text EnemyMaxHPtext;
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;
    public static float CanSpawnAttack;
    public float CanSpawnAttackfloat;
    public static float AttackA;
    public float AttackAfloat;
    public static float AttackB;
    public float AttackBfloat;

    private void Start()
    {
        // The player level is read only once here, so damage and MaxHP stay fixed for this fight
        // even if the level changes later.
        PLD = PlayerScript.PlayerLevel;

        BossMaxHP(); //MÉTODO Vida máxima del enemigo - HP

        // The static flags are reset here because static fields keep their values across scene
        // loads, so a second fight would otherwise start with the last fight's state.
        AttackA = 0;
        AttackB = 0;
        CanAttack = false;
        CanMove = true;
        waitTime = startWaitTime; // TIEMPO DE ESPERA ENTRE MOVIMIENTOS
        RePosition = false;

        // FALSE
        EnemyOnKnockBack = false; // Estado de knockback del enemigo

        CanSpawn = 0;

        SlimesOnStage = 0;
        CanSpawnfloat = CanSpawn;
        SlimesOnStagefloat = SlimesOnStage;
        SlimesDefeatedfloat = SlimesDefeated;
        totalSlimesDefeatedfloat = totalSlimesDefeated;

        // IgnoreLayerCollision is a global Physics2D setting, so layers 9 and 10 ignore each other
        // for every object until something turns it back on.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // This must run after BossMaxHP, which sets MaxHP from the player level.
        actualHP = MaxHP; // Vida actual igual a la vida máximauna vez que se llama al script
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y); // Actualizar la posición al cambio de nivel

        enemyDefeated = false; // Enemigo derrotado
        EnemyOnKnockBack = false; // Estado de knockback del enemigo
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false; // Estado de atacando
        player = GameObject.FindGameObjectWithTag("Player").transform; // Referencia al jugador con el tag Playe

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // actualHP was just set to MaxHP, so the bar starts full (1), and actualState is set to
        // the same value so the bar does not animate at spawn.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    // Método de comportamiento, patrulla / ataque.
    private void FixedUpdate()
    {
        // The distance is refreshed every physics tick even while ToEvent is non-zero, so
        // playerPos stays current during events when the patrol and attacks are paused.
        playerPos = Vector2.Distance(player.position, rb2D.position);
        if (PlayerScript.ToEvent == 0)
        {
            MovingB();
            Attacking();
        }
        // A new RandomizeDrop coroutine starts every physics tick, and each one keeps its own
        // local index, separate from the field i that MovingB uses as its waypoint index.
        StartCoroutine(RandomizeDrop());
        int random = Random.Range(0, RandomDrop.Length);

        EnemyMaxHPtext.text = MaxHP.ToString();
        // This keeps the health bar canvas one world unit above CanvasPos, so it follows the boss
        // as it moves.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        playerPos = Vector2.Distance(player.position, rb2D.position);
        playerPos = Vector2.Distance(player.position, rb2D.position);
        animator.SetBool("Move", true);

        // This runs every tick so the bar keeps easing toward actualState and actualHP stays
        // between 0 and MaxHP.
        EnemyHPController();
        CanSpawnAttackfloat = CanSpawnAttack;
        AttackAfloat = AttackA;
        AttackBfloat = AttackB;
    }

    private void MovingA()
    {
        // Moverse hacia el siguiente punto de patrulla
        transform.position = Vector2.MoveTowards(
            transform.position,
            moveWayPointA[i].transform.position,
            speed * Time.deltaTime
        );

        // Verificar si el enemigo ha llegado al punto de patrulla
        if (Vector2.Distance(transform.position, moveWayPointA[i].transform.position) < 0.1f)
        {
            if (waitTime <= 0)
            {
                // Waypoints are compared as Transform references, so if the same Transform appears
                // twice, the patrol wraps to 0 at its first copy.
                if (moveWayPointA[i] != moveWayPointA[moveWayPointA.Length - 1])
                {
                    i++; // Incrementar el contador de puntos de patrulla
                }
                else
                {
                    i = 0; // Reiniciar el contador de puntos de patrulla
                }
                waitTime = startWaitTime;
            }
            else
            {
                waitTime -= Time.deltaTime;
            }
        }
    }

    private void MovingB()
    {
        // Moverse hacia el siguiente punto de patrulla
        transform.position = Vector2.MoveTowards(
            transform.position,
            moveWayPointB[i].transform.position,
            speed * Time.deltaTime
        );

        // Verificar si el enemigo ha llegado al punto de patrulla
        if (Vector2.Distance(transform.position, moveWayPointB[i].transform.position) < 0.1f)
        {
            // waitTime counts down only while the boss is within 0.1 units of the waypoint, so it
            // pauses startWaitTime seconds at each stop before moving on.
            if (waitTime <= 0)
            {
                // After the last waypoint the index wraps to 0, so the patrol loops; an empty
                // moveWayPointB throws on the first MoveTowards call.
                if (moveWayPointB[i] != moveWayPointB[moveWayPointB.Length - 1])
                {
                    i++; // Incrementar el contador de puntos de patrulla
                }
                else
                {
                    i = 0; // Reiniciar el contador de puntos de patrulla
                }
                waitTime = startWaitTime;
            }
            else
            {
                waitTime -= Time.deltaTime;
            }
        }
    }

    // COMPORTAMIENTO DE ATAQUE
    private void Attacking()
    {
        // COMPORTAMIENTO CUANDO ATACA
        if (!Attack)
        {
            StartCoroutine(OnAttack());
        }
    }

    private void SpawnSlimes()
    {
        // Nothing changes while no spawn is pending, no cooldown is running and fewer than three
        // slimes are on stage.
        if (CanSpawn == 0f && SpawnCooldown == 0f && (SlimesOnStage == 0f || SlimesOnStage == 1f || SlimesOnStage == 2f))
        {
            return;
        }
        // With three slimes on stage, CanSpawn is set to the sentinel value 5 instead of a random
        // spawn.
        if (SlimesOnStage == 3f)
        {
            CanSpawn = 5f;
            return;
        }
        CanSpawn = RandomSpawn;
    }

    private void SpawnSlimeB() { }

    private void RandomizeAttack()
    {
        int attackIndex = Random.Range(0, SelectAttack.Length);
    }

    private void RandomizeSpawn()
    {
        int spawnIndex = Random.Range(0, SelectSpawn.Length);
    }

    private IEnumerator OnAttack()
    {
        // RandomAttack 0 fires one ProjectilB from the F spawn, then waits 2.1 s. RandomAttack 1
        // fires six ProjectilA shots from spawns A to F, 0.1 s apart, then waits 0.5 s. After
        // either pattern there is another 0.5 s before CanMove is set again.
        int RandomAttack = Random.Range(0, SelectAttack.Length);

        RandomizeSpawn();
        // This flag gates Attacking, so only one volley coroutine is active at a time.
        Attack = true;
        if (RandomAttack == 0)
        {
            CanMove = false;
            Instantiate(ProjectilBPrefab, ProjectilFSpawn.position, ProjectilFSpawn.rotation);
            yield return new WaitForSeconds(0.2f);

            yield return new WaitForSeconds(1.9f);
            CanSpawnAttack = 0;
            Attack = false;
        }
        if (RandomAttack == 1)
        {
            CanMove = false;
            yield return new WaitForSeconds(0.2f);
            Instantiate(ProjectilAPrefab, ProjectilASpawn.position, ProjectilASpawn.rotation);
            yield return new WaitForSeconds(0.1f);
            Instantiate(ProjectilAPrefab, ProjectilBSpawn.position, ProjectilBSpawn.rotation);
            yield return new WaitForSeconds(0.1f);
            Instantiate(ProjectilAPrefab, ProjectilCSpawn.position, ProjectilCSpawn.rotation);
            yield return new WaitForSeconds(0.1f);
            Instantiate(ProjectilAPrefab, ProjectilDSpawn.position, ProjectilDSpawn.rotation);
            yield return new WaitForSeconds(0.1f);
            Instantiate(ProjectilAPrefab, ProjectilESpawn.position, ProjectilESpawn.rotation);
            yield return new WaitForSeconds(0.1f);
            Instantiate(ProjectilAPrefab, ProjectilFSpawn.position, ProjectilFSpawn.rotation);
            yield return new WaitForSeconds(0.5f);
            CanSpawnAttack = 0;
            Attack = false;
        }
        yield return new WaitForSeconds(0.5f);

        CanMove = true;
    }

    private IEnumerator SpawnSlimesCooldown()
    {
        SpawnCooldown = 1;
        yield return new WaitForSeconds(5);
        SpawnCooldown = 0;
    }

    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    private IEnumerator CanAttackCooldown()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    private IEnumerator RandomizeDrop()
    {
        int i = 0;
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

    // COMPORTAMIENTO DE HP
    private void OnTriggerEnter2D(Collider2D col)
    {
        // EnemyKnockBack stays true for 0.3 s after a hit, so bullets arriving in that window do
        // no damage and make no flash.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation); // Instanciar vfx de impacto de bala
            // DownHP must come before CheckHP so the check sees the health after this hit.
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    public void DownHP()
    {
        actualHP -= PLDamage; // Reducir la vida actual en función del daño recibido
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        if (actualHP <= 0 && !enemyDefeated)
        {
            // The defeat runs 0.1 s later and sets enemyDefeated itself, so the knockback window
            // is what stops a second hit from scheduling it twice.
            Invoke("EnemyDefeat", 0.1f); // LLamanoda método de perder vida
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

    private void EnemyHPController()
    {
        // The bar moves at most speed units per second toward actualState; with speed 1, a drop
        // from full to empty takes one second.
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(
                EnemyHPBarr.fillAmount,
                actualState,
                Time.deltaTime * speed
            );
        }
        // This clamps actualHP to the range 0 to MaxHP after damage, so later ratios stay between
        // 0 and 1.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }

    // COMPORTAMIENTO AL ENEMIGO MUERTO

    public void EnemyDefeat()
    {
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation); // Instanciar vfx de Muerte al enemigo
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // A defeat grants 15 experience and 12 level points, and sets the global flags that mark
        // the boss beaten and the level cleared.
        PlayerScript.LevelExp = PlayerScript.LevelExp + 15;
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 12;

        GameStatusScript.bossSlimeV2 = 1;
        GameStatusScript.UnlockGalleryV2 = 1;
        PlayerScript.ClearLevel = 1;
        enemyDefeated = true;
    }

    private void BossMaxHP()
    {
        // Damage per bullet is 2·level + 0.5. For example, level 3 gives 6.5.
        PLDamage = PLD * 2 + 1 - 0.5f;
        // MaxHP is (damage + 0.5) × multiplier + 1, where the multiplier drops with the level
        // tier: 12, 7, 5, 3, 2 and 1. For example, level 3 gives 7 × 12 + 1 = 85 HP, about 13
        // hits, and level 12 gives 25 × 5 + 1 = 126 HP, about 6 hits.
        if (PlayerScript.PlayerLevel < 5f)
        {
            MaxHP = (PLDamage + 0.5f) * 12 + 1f;
        }
        if (PlayerScript.PlayerLevel < 10 && PlayerScript.PlayerLevel >= 5)
        {
            MaxHP = (PLDamage + 0.5f) * 7 + 1f;
        }
        if (PlayerScript.PlayerLevel < 15 && PlayerScript.PlayerLevel >= 10)
        {
            MaxHP = (PLDamage + 0.5f) * 5 + 1f;
        }
        if (PlayerScript.PlayerLevel < 20 && PlayerScript.PlayerLevel >= 15)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 1f;
        }
        if (PlayerScript.PlayerLevel < 25 && PlayerScript.PlayerLevel >= 20)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 1f;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage + 0.5f) * 1 + 1f;
        }
    }

    IEnumerator OutOfKnockBack()
    {
        // EnemyOnKnockBack lasts 0.1 s, and the hit guard EnemyKnockBack lasts 0.3 s in total.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()
    {
        // Parpadeo en amarillo
        Color yellowColor = new Color(1f, 1f, 0.6666667f, 1f); // Amarillo
        // The flash lasts 0.2 s and always ends on opaque white, which overwrites any other tint
        // set on the sprite.
        spriteRenderer.color = yellowColor;
        yield return new WaitForSeconds(0.1f); // Tiempo de parpadeo en amarillo
                                               // Parpadeo en blanco transparente
        Color semiTransparent = new Color(1f, 1f, 1f, 0.7058824f); // Blanco transparente
        spriteRenderer.color = semiTransparent;
        yield return new WaitForSeconds(0.1f); // Tiempo de parpadeo en blanco transparente
                                               // Volver al color original
        Color originalColor = new Color(1f, 1f, 1f, 1f); // Blanco sin transparencia
        spriteRenderer.color = originalColor;
    }

    // VISUALIZACIÓN DE LOS RANGOS EN EL MAPA
    private void OnDrawGizmos()
    {
        // All three radii are drawn in the same colour, so rangeClose and rangeAttack overlap when
        // both keep their default of 2.
        Gizmos.color = Color.green;

        // Dibujar el rango de visión
        Gizmos.DrawWireSphere(transform.position, rangeVision);

        // Dibujar el rango cercano
        Gizmos.DrawWireSphere(transform.position, rangeClose);

        // Dibujar el rango de ataque
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
