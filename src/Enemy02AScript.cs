using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Enemy02AScript : MonoBehaviour
{
    //Variables del Jugador
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    public float enemySpeed;
    public float closeSpeed;
    private int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;

    //Variables de Control
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    //Variables de Instanciaci√≥n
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
    public float MaxHP = 7f;

    //Rangos del enemigo
    public float enemyStandardSpeed = 2.5f;
    public float rangeVision = 6;
    public float rangeClose = 1;
    public float rangeAttack = 3;
    public float rangePersecution = 6.5f;
    private float inicialSpeed = 2;

    //PlayerLEvel y Damage
    public float PLD;
    public float PLDamage;

    //Noseque
    private float speed = 100;

    //Vida Enemiga
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;


    //Referencias UI Mundo
    public Transform CanvasPos;
    public GameObject CanvasE;

    //MetodoStart
    private void Start()
    {
        //EL numero de enemigos, que comparo en el metodo EnemyDefeat para comprobar si eliminarlos del Canvas del mapa...
        //Comienza siendo base, y cada vez que me cargo un enemigo, le resto un valor..
        StageTimeScript.NoEnemiesOnField++;

        //Si compro velocidad de enemigo, en la tienda de GalaxXtraFarm, y eso se guarda como 1, cada vez que carga
        //el enemigo le restar√°, para compensar la velocidad del jugador.
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed =enemyStandardSpeed - 1;
        }

        // Layers 9 and 10 stop colliding with each other for the whole physics world, not just for
        // this enemy, and every spawn sets the same flag again.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();//Llamo a la funcion para que me de valores y se pueda aplicar a la vida actual sin error
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // enemyDefeated is static, so each new enemy of this type resets it for every live
        // instance. The knockback and attack flags belong to this enemy only.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        // Only the last assignment and the RefreshHP call matter here. The bar starts at actualHP
        // / MaxHP, which is 1 because actualHP was just set to MaxHP.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed );
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);

    }

    // MetodoFixedUpdate se ejecutarÔøΩ en un intervalo de tiempo fijo
    private void FixedUpdate()
    {
        //Animaciones
        animator.SetBool("Move", true);
        // The text is rewritten every physics step, but MaxHP only changes in Start.
        EnemyMaxHPtext.text = MaxHP.ToString();

        //Donde encontrar√° el enemigo la barra de HP en la b√∫squeda del asset de HP
        EnemyHPController();

        //Canvas del mundo para la barra de HP varios
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        //Traduce la posici√≥n del enemigo con respecto al Player para saber qu√© su posici√≥n con respecto a este es la correcta.
        playerPos = Vector2.Distance(player.position, rb2D.position);


        //Establecer la velocidad de entrada
        if ((EnemyOnKnockBack) == true)
        {
            // The speed chosen here is used for this step's movement. The next block overwrites
            // enemySpeed afterwards, so that value only matters to code that reads the field.
            enemySpeed= closeSpeed;
        }
        else if ((EnemyOnKnockBack) == false)
        {
            enemySpeed = enemyStandardSpeed;// actualizando en esta funcion la velocidad,me aseguro que est√© puesta 
                                //en el FixedUpdate, para que siempre est√© en consonancia con el intervalo, y no sea un 
                                //valor confuso para la salida.
        }

        //Si la distancia con respecto al Player es menor que la establecida, me lo lleva a la posici√≥n deseada.
        if ((playerPos <= rangePersecution) && (EnemyOnKnockBack == false) && (Attack == false) && (PlayerScript.ToEvent == 0))
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            // The step uses Time.deltaTime, which inside FixedUpdate equals the fixed timestep. At
            // 2.5 speed and 0.02 s, that is 0.05 units per step.
            Vector2 newPostion = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPostion);
        }

        //Establecer la velocidad de salida
        if (playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }
        else
        {
            enemySpeed = enemyStandardSpeed;   // actualizando en esta funcion la velocidad,me aseguro que est√© puesta 
                                               //en el FixedUpdate, para que siempre est√© en consonancia con el intervalo, y no sea un 
                                               //valor confuso para la salida.
        }


        //Para los parametros de Ataque del Enemigo...
        if ((playerPos < rangeAttack) && (PlayerScript.ToEvent == 0))
        {
            OnRange = true; //Si es menor, pues que est√© en rango de atacar.
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false; //Si es mayor, de sobra y mamando.
        }
        else if (playerPos < rangeClose)
        {
            OnRange = false; //Si es menor que el cuerpo a cuerpo, entonces ya no de disparar, para eso el cuerpo a cuerpo.
        }


        //Donde mira el Sprite dependiendo de la posici√≥n del Player
        if (player.position.x <= transform.position.x)
        {
            // Flipping the scale flips child transforms as well. The canvas is counter-flipped to
            // keep the bar from mirroring.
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


        //Llamada al metodo de ataque (lo mas abajo posible)
        Attacking();


        //Llamada al metodo de drop por suerte...
        StartCoroutine(RandomizeDrop());
    }

    //Metodo de Ataque, en este caso, a distancia...
    private void Attacking() //M√©todo para atacar al player.
    {
        if ((OnRange) && (Attack == false) && (PlayerScript.ToEvent == 0)) //si est√° en rango
        {
            // Attack stays true for 3 s in total, via CanAttack. That is the spacing between
            // volleys, and each volley fires two shots 0.5 s apart.
            Attack = true; //Est√° atacando.
            CanMove = false; //Mientras ataque, la Clase check se me va por otro lado momentaneamente, para que no huya de la diana del player.
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation); //Instancia balas en la posici√≥n y rotaci√≥n abstracta
            Invoke("SpawnProjectil", 0.5f); //L√≠mite temporal para generar el ataque (que aparezca el sprite y demore un poco en  volver a sacar otro)
            StartCoroutine(CanAttack()); //Corutina para ejecutar animaciones y tiempos para instanciar ataques.
        }
    }

    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    //Corutina CanAttack
    private IEnumerator CanAttack()
    {
        //Corutina para darme tiempo a ejecutar la animaci√≥n y a cambiar el encargado de movimiento.
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }


    //Metodo pensado para retirar un objeto del mundo con el une podr√°s optar a otro objeto u orbe(Orbe de Experiencia).
    private IEnumerator RandomizeDrop() //Coroutine de Randomizador de Drop.
    {
        if (i == 0) //si i es 0
        {
            yield return new WaitForSeconds(1f); //Espera 1 segundo.
            i = 1;  //Le doy el valor de 1

            if (i == 1) //Si es 1...
            {
                yield return new WaitForSeconds(1f);//Espera 1 segundo
                i = 2;  //Le doy el valor de 2

                if (i == 2) // Si es dos
                {
                    yield return new WaitForSeconds(2f); //Espera 2 segundos y
                    i = 0; //Le devuelve el valor 0
                }
            }
        }
    }

    //Metodo  relacionado con las colisiones, usando un OnTriggerEnter obtengo un objeto de referencia y me descuenta una cantidad
    //De la barra de vida del enemigo y comprueba si est√° su vida debajo de '0' para luego destruir el objeto
    private void OnTriggerEnter2D(Collider2D col) //Metodo Para las Colisiones
    {
        // The Gatling check uses EnemyKnockBack, which stays true for 0.3 s. The other weapons
        // check EnemyOnKnockBack, which clears after 0.1 s. Gatling hits therefore land less
        // often.
        if (col.tag == "BulletGatlingun" && (EnemyKnockBack == false)) //Colisiona con el tag Bullet (Balas del jugador y no KnockBackea si puedes)
        {
            // Gatling sparks spawn at the bullet's position. The other weapons use the fixed
            // PointImpact transform.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation); //Instancia las part√≠culas de impacto en mitad de donde lo recibe
            DownHP(); //Funci√≥n para la reducci√≥n de vida
            CheckHP(); //Funcion de Comprobaci√≥n de HP
            StartCoroutine(OutOfKnockBack()); //Salir de la oleada de retroceso
            StartCoroutine(ChangeColorEnemy()); //Cambio de color para ejecutar el retroceso visualmente.
        }
        // The branches are separate ifs, not else-ifs. The knockback flag is only set inside the
        // coroutine, so a collider matching one tag triggers exactly one branch.
        if (col.tag == "Bullet" && (EnemyOnKnockBack == false)) //Colisiona con el tag Bullet (Balas del jugador y no KnockBackea si puedes)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //Instancia las part√≠culas de impacto en mitad de donde lo recibe
            DownHP(); //Funci√≥n para la reducci√≥n de vida
            CheckHP(); //Funcion de Comprobaci√≥n de HP
            StartCoroutine(OutOfKnockBack()); //Salir de la oleada de retroceso
            StartCoroutine(ChangeColorEnemy()); //Cambio de color para ejecutar el retroceso visualmente.
        }
        if (col.tag == "BulletB" && (EnemyOnKnockBack == false)) //Colisiona con el tag Bullet (Balas del jugador y no KnockBackea si puedes)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //Instancia las part√≠culas de impacto en mitad de donde lo recibe
            DownHPb(); //Funci√≥n para la reducci√≥n de vida
            CheckHP(); //Funcion de Comprobaci√≥n de HP
            StartCoroutine(OutOfKnockBack()); //Salir de la oleada de retroceso
            StartCoroutine(ChangeColorEnemy()); //Cambio de color para ejecutar el retroceso visualmente.
        }
        if (col.tag == "BulletC" && (EnemyOnKnockBack == false)) //Colisiona con el tag Bullet (Balas del jugador y no KnockBackea si puedes)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //Instancia las part√≠culas de impacto en mitad de donde lo recibe
            DownHPc(); //Funci√≥n para la reducci√≥n de vida
            CheckHP(); //Funcion de Comprobaci√≥n de HP
            StartCoroutine(OutOfKnockBack()); //Salir de la oleada de retroceso
            StartCoroutine(ChangeColorEnemy()); //Cambio de color para ejecutar el retroceso visualmente.
        }
        if (col.tag == "BulletD" && (EnemyOnKnockBack == false)) //Colisiona con el tag Bullet (Balas del jugador y no KnockBackea si puedes)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //Instancia las part√≠culas de impacto en mitad de donde lo recibe
            DownHPd(); //Funci√≥n para la reducci√≥n de vida
            CheckHP(); //Funcion de Comprobaci√≥n de HP
            StartCoroutine(OutOfKnockBack()); //Salir de la oleada de retroceso
            StartCoroutine(ChangeColorEnemy()); //Cambio de color para ejecutar el retroceso visualmente.
        }
        if (col.tag == "BulletE" && (EnemyOnKnockBack == false)) //Colisiona con el tag Bullet (Balas del jugador y no KnockBackea si puedes)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //Instancia las part√≠culas de impacto en mitad de donde lo recibe
            DownHPe(); //Funci√≥n para la reducci√≥n de vida
            CheckHP(); //Funcion de Comprobaci√≥n de HP
            StartCoroutine(OutOfKnockBack()); //Salir de la oleada de retroceso
            StartCoroutine(ChangeColorEnemy()); //Cambio de color para ejecutar el retroceso visualmente.
        }
        if ((col.tag == "Grenade") && (EnemyOnKnockBack == false)) //Colisiona con el tag Grenade (Granadas del jugador)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //Instancia las part√≠culas de impacto en mitad de donde lo recibe
            DownHPG(); //Funci√≥n para la reducci√≥n de vida, si me da la granada, me equivale todo el Da√±o de la granada en vida
            CheckHP(); //Funcion de Comprobaci√≥n de HP
            StartCoroutine(OutOfKnockBack());//Salir de la oleada de retroceso
            StartCoroutine(ChangeColorEnemy());//Cambio de color para ejecutar el retroceso visualmente.
        }
        if ((col.tag == "Splash") && (EnemyOnKnockBack == false)) //Colisiona con el tag Bullet (Balas del jugador y no KnockBackea si puedes)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //Instancia las part√≠culas de impacto en mitad de donde lo recibe
            DownHPS(); //Funci√≥n para la reducci√≥n de vida
            CheckHP(); //Funcion de Comprobaci√≥n de HP
            StartCoroutine(OutOfKnockBack()); //Salir de la oleada de retroceso
            StartCoroutine(ChangeColorEnemy()); //Cambio de color para ejecutar el retroceso visualmente.
        }
        if (col.tag == "Player") //Colisiona con el tag Player (Jugador)
        {
            if (PlayerScript.OnHG != 0)
            {
            }
        }
    }

    //M√©todo Publico DownHP, para retirar vida, es llamado desde la colisi√≥n.
    public void DownHP() //M√©todo P√∫blico para retirar vida
    {
        // Every hit subtracts a fixed amount, and each one already exceeds MaxHP at level 30,
        // which is 29. Any single hit therefore brings HP to zero or below.
        actualHP = actualHP - 27;
        RefreshHP(actualHP / MaxHP);
    }

    //DownHPG, para quitar vida a traves de granadas para determinadas cantidades
    public void DownHPG()
    {
        actualHP = actualHP - 25;
        RefreshHP(actualHP / MaxHP);
    }

    //DownHPS, para quitar vida a traves de granadas para determinadas cantidades
    public void DownHPS()
    {
        actualHP = actualHP - 15;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP = actualHP - 17;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP = actualHP - 18;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP = actualHP - 23;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP = actualHP - 24;
        RefreshHP(actualHP / MaxHP);
    }


    //M√©todo control de las Etapas... Seg√∫n el nivel del player, los enemigos tendr√°n unas condiciones u otras.
    private void EnemyMaxHP()
    {

        // Health depends only on player level, read once in Start. Level 3 gives 22, 12 gives 25,
        // 30 gives 29. A level change later does not affect an enemy already spawned.
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = 22;
        }
        if ((PlayerScript.PlayerLevel >= 5) && (PlayerScript.PlayerLevel < 10))
        {
            MaxHP = 23;
        }
        if ((PlayerScript.PlayerLevel >= 10) && ( PlayerScript.PlayerLevel < 15)) //2-10 Etapa
        {
            MaxHP = 25;
        }
        if ((PlayerScript.PlayerLevel >= 15) && (PlayerScript.PlayerLevel < 20))
        {
            MaxHP = 26;
        }
        if (PlayerScript.PlayerLevel >= 20 && (PlayerScript.PlayerLevel < 25))
        {
            MaxHP = 27;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = 29;
        }

    }

    //M√©todo CheckHP para identificar la defunci√≥n del enemigo
    public void CheckHP()
    {
        enemyDefeated = false; //Define que no est√° muerto el enemigo por defecto
        // This can be reached more than once before the 0.1 s delay ends, for example by a Gatling
        // hit after 0.3 s. Each call queues another EnemyDefeat.
        if (actualHP <= 0) //Si la vida es menor o igual a 0
        {
            // The delay lets the hit flash and particles start before the object is removed.
            Invoke("EnemyDefeat", 0.1f); //Muerte del enemigo
        }
        else //y si no, le hace un sonido de dolor
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    //M√©todo para refrescar la vida del enemigo y que los valores cambien con el tiempo y el fillamount
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    //M√©todo del control de la barra de vida a traves de M√©todos
    private void EnemyHPController()
    {
        // Mathf.MoveTowards steps at most deltaTime * 100 per call, so at the 0.02 s fixed step
        // the bar can move 2.0 per call. Any change within 0 to 1 is reached in a single update.
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // Clamping happens here, after damage and CheckHP have already run. The death check
        // therefore sees values below zero before they are clamped.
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
        // Destroy takes effect at the end of the frame, so the rest of this method still runs and
        // can read the transforms.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation); //(podr√≠a procesarlo en el enmigo apartir
        //de la aparici√≥n del orbe)
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation); //Instancia el orbe de 100 si le  da 2 en el randomizeDrop
        }

        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.LevelExp = PlayerScript.LevelExp + 15; //a√±ade exp por matarlo.
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 12; //a√±ade puntos por matarlo
        // This balances the increment in Start. Running EnemyDefeat more than once decrements the
        // count more than once.
        StageTimeScript.NoEnemiesOnField--;
    }


    /*Corutinas de Control...*/

    private IEnumerator OutOfKnockBack() //Corutina de Retroceso Virtual (afecta a la actualizacion de velocidad).
    {
        // Both flags are per enemy, so a hit pauses movement and blocks hits only on this one.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    //Corutina Para el cambio de color del enemigo cuando recibe el impacto (pintura sobre el personaje)...
    private IEnumerator ChangeColorEnemy()
    {
        // A yellow tint for 0.1 s, then 70% opacity for 0.1 s, then normal. Overlapping hits
        // restart the sequence, and whichever coroutine finishes last sets the final colour.
        Color color = new Color(1, 1f, 0.6666667f, 1);
        spriteRenderer.color = color;
        yield return new WaitForSeconds(0.1f);
        Color color2 = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = color2;
        yield return new WaitForSeconds(0.1f);
        Color color3 = new Color(1, 1, 1, 1);
        spriteRenderer.color = color3;
    }

    /// <summary>
    /// Only the four ranges are drawn. rangeVision is drawn but no logic here uses it.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeClose);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeAttack);

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangePersecution);


    }
}
