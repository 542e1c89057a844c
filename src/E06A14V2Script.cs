using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ranged enemy whose health scales with the player's level. It shoots when the player is within
/// rangeAttack on its left, and rewards experience and possible pickups on defeat.
/// </summary>
public class E06A14V2Script : MonoBehaviour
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
    /// Static fields are shared by all instances, so the facing is common to every enemy of this
    /// class; the attack cooldown and knockback state belong to each enemy.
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
    float actualState; //A dondeirá a parar la barra de vida segun la proporcionalidad entre HP y MaxHP de abajo OCM2.4 xddd
    
    public Transform CanvasPos; //Obvio xdd
    public GameObject CanvasE;

    public float test;


    // Start is called before the first frame update
    void Start()
    {
        //Obtenemos el nivel actual y se lo damos
        PLD = PlayerScript.PlayerLevel;

        // EnemyMaxHP in this class reads PLD without reloading it, so PLD must be assigned on the
        // line above first. actualHP then starts at MaxHP, giving a full bar ratio of 1.
        EnemyMaxHP();
        //En el juego al inicio si sale un error
        Physics2D.IgnoreLayerCollision(9, 10, true);
        //Asignamos los valores de las variables
        actualHP = MaxHP;//HP actual
        RefreshHP(actualHP / MaxHP); //Si queremos ahora usaremos una función para actualizar el valor de la porbndalidad con el la actual barra de vida OCM2.5 xdxddd


        //Uso de RigidBody 2d
        rb2D = GetComponent<Rigidbody2D>();

        //codigo para no arrastrar al enemigo (para que el rigibody acepte el codigo que hace que vaya hacia el player asi xd)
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

        // Only a coroutine that starts while i is 0 runs the cycle 0 → 1 (1s) → 2 (1s) → 0 (2s).
        // Any other ends immediately.
        StartCoroutine(RandomizeDrop());

        //SImulamos el cambio entre doble animación
        animator.SetBool("Move", true);

        // Displays MaxHP rather than actualHP.
        EnemyMaxHPtext.text = "" + MaxHP; //Codido para modificar elHP enemigo
        EnemyHPController(); //Usamos el código del altavoz de abajo => Codigo para aplicar la graduación en la barra de HP OCM3

        // Places the bar canvas one unit above CanvasPos each step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        StartCoroutine(RandomizeDrop());

        int posicion;
        // The integer overload never returns the upper bound, giving an index of 0 to Length − 1.
        // A recovery drop needs index 1, so with 3 entries the chance is 1/3.
        posicion = Random.Range(0, RandomDrop.Length);
        test = posicion;
    }

    void Attacking()
    {
        // Attack is raised before the projectile spawns and stays up for 2 seconds via CanAttack.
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
        
        // A second bullet within 0.1s is ignored. HP is reduced first so CheckHP sees the new
        // value.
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
        // Example at level 3: each hit removes 6.5 from 107 HP.
        actualHP -= PLDamage; //Resta el total de Danio PD a la vida actual
        RefreshHP(actualHP / MaxHP); //Hacemos la operacion que va musica yy tal para aplicarla en el codigo visual de abajo OCM2.13 xzdd 
        
    }
    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // The string must match the EnemyDefeat method name exactly. The 0.1s delay lets the
            // hit particles and flash begin.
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
            // With the default fixed step of 0.02s, the max step is 0.02 × 100 = 2, which covers
            // the whole 0–1 range in one update.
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
        // Destroy is deferred to the end of the frame, so the spawns below still run.
        Destroy(gameObject); //Destruimos el prefab del gameobject donde está este script pou? o0xddddd
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb appears only when defeat happens while the drop cycle holds i at 2, its last 2
        // seconds.
        if (i == 2)
        {
            //Es un LEnemigo ya muerto que sirve para aaprovechar en la explosion y soltar la puta bolita de XP :D
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
            //Suelta el objeto 1 opor
        }

        if (test == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
           
        }

        // Players at level 25 and above get 25 exp and 29 points. Lower levels get 18 and 15.
        if (PlayerScript.PlayerLevel >= 25)
        {
            //Damos el xp total de XP 
            PlayerScript.LevelExp += 25;
            //Damos el total de puntos ded Level Points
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
        // Example at level 10: PLDamage = 20.5, and MaxHP uses multiplier 12, so (21)·12 + 2 =
        // 254, about 13 hits.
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

        // At level 25 or above the multiplier drops to 5. For example, level 30 gives PLDamage
        // 60.5 and MaxHP 61·5 + 2 = 307, 6 hits.
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage + 0.5f) * 5f + 2;
        }

    }

    /// <summary>
    /// Immunity lasts 0.1s. EnemyKnockBack stays set until 0.3s after the hit.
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

        // Yellow flash for 0.1s, then about 71% opacity (180/255) for 0.1s, then opaque white.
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
        // Editor-only gizmos for the three radii. Only rangeAttack affects behaviour.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
    ////////////////////////////

    float inicialSpeed = 2f;
    float speed = 100f;
}
