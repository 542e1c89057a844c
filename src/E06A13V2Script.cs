using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ranged enemy whose health scales with the player's level. It fires when the player is within
/// rangeAttack on its left, and on defeat grants experience and may drop an orb or a recovery
/// pickup.
/// </summary>
public class E06A13V2Script : MonoBehaviour
{        
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    Transform player;
    int i;
    public float DropRecovery;
    public float[] RandomDrop;


    /////////////////////////////////////////////////
    public float playerPos;
    public float rangeVision = 5f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    /// <summary>
    /// faceLeft is static, so every instance of this class reads and writes the same value. Each
    /// enemy keeps its own attack cooldown and knockback.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;


    //////////////////////////////////////////////////////////
    public float actualHP; //Valor actual de HP
    public float MaxHP; //Total de HP del enemigo
    public Transform EnDefPartic; //POsicion para crear sprite de la explosion y particulas de no tengo ni idea
    public Transform PointImpact; //Punto de impacto de particulas
    public Transform SpawnOrbe; //Punto donde aparece El objeto Orbe de XP
    public Transform ProjectilSpawn; //Punto donde aparece el proyectil
    public Transform SpawnDropRecovery; //Punto donde aparece el drop de recuperacion
    public GameObject EnemyDefeatParticlesPrefab; //PAra mostrar el Sprite de la explosion o chispas no se xddd
    public GameObject HitParticlesPrefab; //Particulas de impacto
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;
    public static bool enemyDefeated; //Para saber si el enemugo se ha derrotdo
    public bool EnemyOnKnockBack; //Acceder vd si seestá recibiendo un golpe
    public bool EnemyKnockBack;   

    public AudioSource audioSource; //Un objete paraa mostrar el audio del sonidoD ddDhh
    public AudioClip soundDamage; //EL clipp del sonido
    Transform colPos; //Posicion delGameobject de col se pondra mas adelante al reecibir daño
    public float PLD; //Variable donde pondre la variable PlayerLevel de PlayerScript
    public float PLDamage; //Variable donde pondre la variable PlayerDamage de PlayerScript

    //Barra de vida del Enemigo
    public Image EnemyHPBarr; //AQui trabajaremos con la barredel enemigo , la imagen sera BarraVidaenemigo
    public Text EnemyMaxHPtext;
    float actualState; //A dondeirá a parar la barra de vida segun la proporcionalidad entre HP y MaxHP de abajo OCM2.4 xd
    public Transform CanvasPos; //Obvio xdd
    public GameObject CanvasE;



    public float test;


    /// <summary>
    /// Order matters here. EnemyMaxHP must set MaxHP before actualHP copies it, and the first ratio
    /// actualHP / MaxHP is then 1, so the bar starts full.
    /// </summary>
    void Start()
    {
        //Obtenemos el nivel actual y se lo damos
        PLD = PlayerScript.PlayerLevel;

        EnemyMaxHP();
        //En el juego al inicio si sale un error
        Physics2D.IgnoreLayerCollision(9, 10, true);
        //Asignamos los valores de las variables
        actualHP = MaxHP;//HP actual
        RefreshHP(actualHP / MaxHP); //Si queremos ahora usaremos una función para actualizar el valor de la porbndalidad con el la actual barra de vida OCM2.5 xddd

        //Uso de RigidBody 2d
        rb2D = GetComponent<Rigidbody2D>();

        //Codigo para no arrastrar al enemigo y kls colliders de los objetos esten flotantes xd
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false; //Que por defecto no se de un por muerto en todos los enemigos
        EnemyOnKnockBack = false; //Enemigo No se está recibiendo golpe por defecto
        Attack = false; //Por defecto no atacar, issni se hace scripting no se le anima esto ni aunq se quede en idle

        //Vuelve más facil el buscar al player
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void FixedUpdate()
    {
        //Codigo para saber si el player está a la vista o no
        playerPos = Vector2.Distance(player.position, rb2D.position);

        //Si el player esta cerca y no esta atacando
        if (playerPos < rangeAttack && Attack == false)
        {
            //Es falso empieza a atacar comprobando que esa viendo izquierda
            if (PlayerScript.ToEvent == 0 && player.position.x < this.transform.position.x)
            {
                Attacking();

            }
        }

        //Si la posicion de el player está a la izquierda del enemigo
        if (player.position.x < this.transform.position.x)
        {
            //Estamos mirando hacqa la izq
            faceLeft = true;
        }
        //Si la posicion de el player está a la derecha del enemigo
        else if (player.position.x > this.transform.position.x)
        {
            //Estamos mirando hacqa la dereza
            faceLeft = false;
        }


        // A RandomizeDrop started while i is not 0 ends at once. Only one started with i at 0
        // advances the 0 → 1 → 2 → 0 cycle, which takes 1s + 1s + 2s.
        StartCoroutine(RandomizeDrop());

        //SImulamos el cambio entre doble animación
        animator.SetBool("Move", true);

        // The label shows MaxHP, not the current HP.
        EnemyMaxHPtext.text = "" + MaxHP; //Codido para modificar elHP enemigo
        EnemyHPController(); //Usamos el código del altavoz de abajo => Codigo para aplicar la graduación en la barra de HP OCM3

        // Keeps the health bar canvas one world unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        StartCoroutine(RandomizeDrop());

        int posicion;
        // The integer Random.Range excludes its upper bound, so the result is 0 to Length − 1.
        // With 4 entries, the chance of a 1, which gives a recovery drop, is 1/4. An array needs
        // at least 2 entries for 1 to be possible.
        posicion = Random.Range(0, RandomDrop.Length);
        test = posicion;


    }

    /// <summary>
    /// Sets the Attack flag before spawning, so no other step can fire again until CanAttack
    /// clears it 2 seconds later.
    /// </summary>
    void Attacking()
    {
        Attack = true; //Muestra que estamos atacando
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation); //Creamos el proyectil
        StartCoroutine(CanAttack()); //Usamos la coroutine
    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2);
        Attack = false;
    }
    IEnumerator RandomizeDrop()
    {

        if (i == 0)
        {
            yield return new WaitForSeconds(1);
            i = 1;

            if (i == 1)
            {
                yield return new WaitForSeconds(1);
                i = 2;

                if (i == 2)
                {
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }

        }


    }

    private void OnTriggerEnter2D(Collider2D col)
    {

        // Hits landing within 0.1s of the previous one are ignored while EnemyOnKnockBack is true.
        // DownHP must run before CheckHP because CheckHP reads the reduced actualHP.
        if (col.tag == "BulletGatlingun" && EnemyOnKnockBack == false)
        {

            colPos = col.transform;
            Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation); //Animacion de impacto                        
            DownHP(); //Bajamos algo
            CheckHP(); //Usamos esto de bajo para el sonde pou el momento nada mas XDDS
            StartCoroutine(OutOfKnockBack()); //Empezamos a ver si empezamos a quitarle el knockback
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Player")
        {

            if (PlayerScript.OnHG != 0)
            {
            }
        }




    }

    public void DownHP()
    {
        // Each hit removes exactly the level-derived PLDamage. The bar target can go below 0
        // before EnemyHPController clamps actualHP.
        actualHP -= PLDamage; //Resta el total de Danio PD a la vida actual
        RefreshHP(actualHP / MaxHP); //Hacemos la operacion que va musica yy tal para aplicarla en el codigo visual de abajo OCM2.13 xzdd 

    }
    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // Invoke looks the method up by its string name, so renaming EnemyDefeat would
            // silently stop defeats. The 0.1s delay lets the hit effects start first.
            Invoke("EnemyDefeat", 0.1f); //Usamos este comando aqui para ver si baja de 0 muera el enemigo
        }
        else
        {
            //Sonido pa(ra dreamfall)
            audioSource.clip = soundDamage; // Ponemos el clib
            audioSource.Play();
        }
    }

    //Para mostrar las actualizaciones como un efecto
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    //Codigo para aplicar la graduacion en la barra de HP OCM3
    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // In FixedUpdate, Time.deltaTime is the fixed step. At the default 0.02s with speed
            // 100, that is 2 per step, so the 0–1 fill reaches its target in one step.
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

        // Destroy takes effect at the end of the frame, so the Instantiate calls below still read
        // valid spawn transforms.
        Destroy(gameObject); //Destruimos el prefab del gameobject donde está este script pou? o0xddddd
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb drops only if defeat lands in the 2-second window of the RandomizeDrop cycle
        // where i is 2.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (test == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);

        }

        // Reward: 25 exp and 29 points at level 25 or above, otherwise 18 and 15.
        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.LevelExp += 25;
            PlayerScript.LevelPoints += 29;

        }
        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.LevelExp += 18;
            PlayerScript.LevelPoints += 15;

        }

        if (GameStatusScript.OnStage == 1)
        {
            Stage0Script.E07InStage = 1;
        }

    }

    //MaxHP del Eenemy
    void EnemyMaxHP()
    {

        PLD = PlayerScript.PlayerLevel; //Recibir dato
        // Example at level 3: PLDamage = 3·2 + 1 − 0.5 = 6.5. MaxHP = (6.5 + 0.5)·15 + 2 = 107,
        // about 17 hits.
        PLDamage = (PLD * 2) + 1 - 0.5f; //Damage del Player por lvl

        //En base al PD se recibe por eso el codigo de abajo se le asigna el MaxHP de manera propociional
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + 0.5f) * 15f + 2;
        }

        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = (PLDamage + 0.5f) * 14f + 2;
        }

        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = (PLDamage + 0.5f) * 12f + 2;
        }

        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = (PLDamage + 0.5f) * 9f + 2;
        }

        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = (PLDamage + 0.5f) * 7f + 2;
        }

        if (PlayerScript.PlayerLevel >= 25)
        {
            // Example at level 25: PLDamage = 50.5, MaxHP = 51·5 + 2 = 257, so 6 hits. The
            // multiplier falls from 15 to 5 as level rises, so fewer hits are needed.
            MaxHP = (PLDamage + 0.5f) * 5f + 2;
        }

    }

    /// <summary>
    /// The hit-immunity flag lasts 0.1s, while EnemyKnockBack stays true for 0.3s in total.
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

    //Coroutine para Dessaparecer
    IEnumerator ChangeColorEnemy()
    {

        // Flash sequence: yellow tint for 0.1s, then white at alpha 180/255 (about 71%) for 0.1s,
        // then back to opaque white. This overrides any other sprite tint.
        Color YellowColor = new Color32(255, 255, 170, 255);
        spriteRenderer.color = YellowColor;
        yield return new WaitForSeconds(0.1f);

        Color GhostColor = new Color32(255, 255, 255, 180);
        spriteRenderer.color = GhostColor;
        yield return new WaitForSeconds(0.1f);

        Color OriColor = new Color32(255, 255, 255, 255);
        spriteRenderer.color = OriColor;
    }

    ///////////////////////////////////////////
    //Ver el rango del player
    void OnDrawGizmos()
    {
        // Draws in the editor only. rangeVision and rangeClose are drawn but not used by the logic
        // here.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
    ////////////////////////////

    float inicialSpeed = 2f;
    float speed = 100f;

}
