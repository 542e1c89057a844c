using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ranged enemy that faces the player, fires a projectile when the player is within rangeAttack,
/// then waits two seconds before it may fire again; scales its health from the player level and
/// grants experience on death.
/// </summary>
public class E07A4Script : MonoBehaviour
{
    [Header("EnemyComponents")]
    [SerializeField] public SpriteRenderer spriteRenderer;
    [Space(10)]
    [SerializeField] public Animator animator;
    [SerializeField] public Rigidbody2D rb2D;
    [SerializeField] public Collider2D colaider;
    [SerializeField] private Transform player;

    [Header("EnemyCharacteristics")]
    //atributos con valores predefinidos
    [SerializeField] private int i = 0;

    [SerializeField] public float DropRecovery = 0;
    [SerializeField] public float[] RandomDrop;
    [SerializeField] public float playerPos;

    //rango de vision, de ataque y de cercania a la plyaer del enemigo podran ser ajustados a cada enemigo.
    [SerializeField] public float rangeVision = 6;
    [SerializeField] public float rangeClose = 1f;
    [SerializeField] public float rangeAttack = 2f;

    [SerializeField] public float MaxHP = 29;
    //Atributos que ajustan que direccion mirara y atacara el enemigo
    public static bool faceLeft = false;

    /// <summary>
    /// These flags belong to each instance of this class, so one enemy's attack cooldown or
    /// knockback window gates only that enemy.
    /// </summary>
    public bool OnRange = false;
    public bool Attack = false;

    [SerializeField] public float actualHP;

    [Header("EnemyDependencies")]
    //PreFabs
    [Space(10)]
    //Efecto de particulas al destruirce
    [SerializeField] public Transform EnDefPartic;

    [SerializeField] public Transform PointImpact;
    [SerializeField] public Transform SpawnOrbe;
    [SerializeField] public Transform ProjectilSpawn;
    [SerializeField] public Transform SpawnDropRecovery;

    [SerializeField] public GameObject EnemyDefeatParticlesPrefab;
    [SerializeField] public GameObject HitParticlesPrefab;
    [SerializeField] public GameObject OrbePrefab;
    [SerializeField] public GameObject ProjectilPrefab;
    [SerializeField] public GameObject DropRecoveryPrefab;

    public static bool enemyDefeated = false;
    //bool para igonrar el knockback
    public bool EnemyOnKnockBack = false;

    public bool EnemyKnockBack = false;

    [Header("AudioComponents")]
    public AudioSource audioSource;

    public AudioClip soundDamage;

    //De dano
    private Transform colPos;

    //De acuerdo a la vida maxima del jugador y su nivel su el enemigo morira mas pronto o no, pero no mucho
    public float PLD;

    public float PLDamage;

    [Header("Barra de vida")]
    public Image EnemyHPBarr;

    public Text EnemyMaxHPtext;

    //Vida de la vaina que se actualiza con la vida del player para que despues baje lentamente en animacion
    private float actualState;

    private float inicialSpeed = 2;
    private float speed = 100f;

    public Transform CanvasPos;
    public GameObject CanvasE;
    public float test;

    // Start is called before the first frame update
    private void Start()
    {
        // Every Start increments the live enemy count; EnemyDefeat decrements it, so an enemy
        // removed without EnemyDefeat leaves the count one too high.
        StageTimeScript.NoEnemiesOnField++;
        //Se lleva a cabo el estudio de los atributos de dano del player para que se ajuste la vida del enemigo a atacar
        PLD = PlayerScript.PlayerLevel;

        // Must run before actualHP is set, otherwise actualHP starts from the serialized MaxHP
        // instead of the level-scaled one.
        EnemyMaxHP();

        //ignoramos la alerta de venir desde la layer penetrables a la layer enemiga
        Physics2D.IgnoreLayerCollision(9, 10);

        //Atributos padentes a la Vida del enemigo y el indicador de vida
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);

        //Atributos pendientes a la posicion del enemigo en Y para con su sprite puesto en cero
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;

        //Se corrige la vida del enemigo, lo anterior esta involucrado con las bandas de vida
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // Start ends with the bar filled to actualHP / MaxHP, which is 1 on a fresh enemy, so no
        // drain animation plays on spawn.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        //Inicio al estado caminando del enemigo, la mecanica de caminar es para que el enemigo tenga movimiento en el eje x en parte simple
        animator.SetBool("Move", true);

        //Se anade el atributo de vida maxima al texto y recarga la barr de la vida del enemigo
        EnemyMaxHPtext.text = MaxHP.ToString();
        // Clamps actualHP into 0..MaxHP and moves the bar one step; with speed 100 a fixed step of
        // 0.02 s allows a change of 2 per call, so the bar reaches its target in a single call.
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        //Esta es la variable o el rango del enemigo con respecto a la posicion del player las flechas indican las direcciones, estas pueden crecer o no y tambien la linea roja en Playerpos
        playerPos = Vector2.Distance(player.position, rb2D.position);

        //Condicional comun en el.
        if (playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }
        //Condiciones que determinan hacia que lado mirar, importantes para el enemigo y en este caso no para el enemigoST
        if (player.position.x < transform.position.x)
        {
            // Only the left-facing branch sets scale; nothing here flips the sprite back when the
            // player moves to the right.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            faceLeft = false;
        }

        // Starts a new coroutine every physics step; only the one that sees i == 0 advances the
        // cycle, the rest end at once. The orb drop on death depends on i being 2 at that moment.
        StartCoroutine(RandomizeDrop());

        // Random.Range with int bounds excludes the upper bound, so with a RandomDrop of 3 entries
        // this yields 0, 1 or 2; with an empty array it yields 0.
        var test2 = Random.Range(0, RandomDrop.Length);
        test = test2;
    }

    private void Attacking()
    {
        //El player en rango de ataque por lo tanto comenzara el llamado de ataque
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }

    private IEnumerator CanAttack()
    {
        //Ataque del enemigo se rige de un tiempo, no puede atacar de seguida
        yield return new WaitForSeconds(2f);
        //Tiempo entre ataque
        Attack = false;
    }

    /// <summary>
    /// Cycles i through 0, 1, 2 over four seconds: 1 s at 0, 1 s at 1, 2 s at 2, then back to 0.
    /// Dying during the 2 s window at i == 2 drops an orb.
    /// </summary>
    private IEnumerator RandomizeDrop()
    {
        //Parcial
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

    private void OnTriggerEnter2D(Collider2D col)
    {
        //Cuando se toque con el tag y se detecte Recibe dano y puede estar o no en Knockback pendiente de la fuente del primer cambio de estado
        if (col.tag == "BulletGatlingun")
        {
            // Gatling hits use the longer 0.3 s EnemyKnockBack window, while other weapons use the
            // 0.1 s EnemyOnKnockBack window, so rapid gatling bullets are throttled more.
            if (EnemyKnockBack == false)
            {
                colPos = col.transform;
                Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
                DownHP();
                CheckHP();

                StartCoroutine(OutOfKnockBack());

                StartCoroutine(ChangeColorEnemy());
            }
        }
        // A single trigger can match only one tag, so at most one block runs per contact.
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

    //Metodo para reducir la vida a enemigo
    public void DownHP()
    {
        actualHP -= 18; //NORMAL
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP -= 20; //NORMAL
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 18; //NORMAL
        RefreshHP(actualHP / MaxHP);
    }

    //B
    public void DownHPb()
    {
        actualHP -= 25; //GANBA
        RefreshHP(actualHP / MaxHP);
    }

    //C
    public void DownHPc()
    {
        actualHP -= 34; //CORE
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= 39; //FORM
        RefreshHP(actualHP / MaxHP);
    }

    //E
    public void DownHPe()
    {
        actualHP -= 45; //BLUE
        RefreshHP(actualHP / MaxHP);
    }

    //Vida maxima del enemigo
    private void EnemyMaxHP()
    {
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = 36;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = 37;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = 39;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = 42;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = 47;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = 49;
        }
    }

    //Confimacion de estado actual del enemigo solo para efectos extra
    public void CheckHP()
    {
        enemyDefeated = false;

        // Each lethal hit arriving within the 0.1 s delay queues another Invoke, so EnemyDefeat
        // can run more than once for one death.
        if (actualHP <= 0)
        {
            //Esto indica o invoca al comando enemydefeat en un periodo de tiempo en este caso 0.1 segundos
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            //Sonido de daño
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    //Actualizar la barrita de vida con la actualizacion de la vida
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    //Transicion entre un estado de vida a otro no es visualmente importante
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // actualHP can go below zero after a hit until the next physics step clamps it; the bar
        // target is computed before that, so it can be negative for that step.
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }

    //Estado de el enemigo muerto el poder obtener datos de este es necesario (en mi opinion, pero creo que es necesario para expander las resolucion a la que se ejecuta el juego)
    public void EnemyDefeat()
    {
        //destruye este objeto;
        Destroy(gameObject);
        //instancia part
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i == 2)
        {
            //Instanciar drop de orbe, cada 1s y 3s saldra uno, sin cuestiones sexuales o cambios de estado
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            //Me parece muy complicado acordarme de los prefabs del drops
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Rewards and the field count change on every call to EnemyDefeat.
        PlayerScript.LevelExp += 15f;
        PlayerScript.LevelPoints += 12f;
        StageTimeScript.NoEnemiesOnField--;
    }

    /// <summary>
    /// Opens a 0.1 s window that blocks ordinary weapons and a 0.3 s window that blocks the gatling
    /// gun.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
        //Enemigo knockback true, no agrega salto
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    private IEnumerator ChangeColorEnemy()
    {
        //Cambio de color en la animacion del dano
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);
        yield return new WaitForSeconds(.1f);
        // Yellow tint for 0.1 s, then partial transparency for 0.1 s, then back to normal.
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
        yield return new WaitForSeconds(.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    //Rango de dibujo
    [ExecuteInEditMode]
    private void OnDrawGizmos()
    {
        //Vista en rango
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);

        //Cerca en rango
        Gizmos.DrawWireSphere(transform.position, rangeClose);

        //Ataque en rango
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
