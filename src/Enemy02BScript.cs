using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Enemy02BScript : MonoBehaviour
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
        //Si compro velocidad de enemigo, en la tienda de GalaxXtraFarm, y eso se guarda como 1, cada vez que carga
        //el enemigo le restar√°, para compensar la velocidad del jugador.
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed = enemyStandardSpeed - 1;
        }

        // Layers 9 and 10 stop colliding with each other globally. Unlike the A type, this type
        // does not add itself to StageTimeScript.NoEnemiesOnField.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();//Llamo a la funcion para que me de valores y se pueda aplicar a la vida actual sin error
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // Attack and knockback belong to each instance, so spawning one enemy resets them for that
        // enemy only; the static enemyDefeated is shared by every instance of this class.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        // Only the final value matters. The bar starts full because actualHP equals MaxHP at this
        // point.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);

    }

    // MetodoFixedUpdate se ejecutar√° en un intervalo de tiempo fijo
    private void FixedUpdate()
    {
        //Animaciones
        animator.SetBool("Move", true);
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
            enemySpeed = closeSpeed;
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
            // In FixedUpdate, Time.deltaTime is the fixed step. At 2.5 speed and 0.02 s, that is
            // 0.05 units per step. With the purchase the speed is 1.5, or 0.03 units per step.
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
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            // The canvas scale is negated with the parent so the health bar reads the same way
            // whichever direction the enemy faces.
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
            // A 3 s lockout in total. Two projectiles go out per volley, the second after 0.5 s
            // through Invoke.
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
        // Gatling uses the 0.3 s EnemyKnockBack gate. Every other weapon uses the 0.1 s
        // EnemyOnKnockBack gate.
        if (col.tag == "BulletGatlingun" && (EnemyKnockBack == false)) //Colisiona con el tag Bullet (Balas del jugador y no KnockBackea si puedes)
        {
            // Gatling sparks appear at the bullet. The others use the fixed PointImpact point.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation); //Instancia las part√≠culas de impacto en mitad de donde lo recibe
            DownHP(); //Funci√≥n para la reducci√≥n de vida
            CheckHP(); //Funcion de Comprobaci√≥n de HP
            StartCoroutine(OutOfKnockBack()); //Salir de la oleada de retroceso
            StartCoroutine(ChangeColorEnemy()); //Cambio de color para ejecutar el retroceso visualmente.
        }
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
        // Damage scales with the level read at spawn, so it stays in step with MaxHP for this
        // enemy's whole life.
        actualHP = actualHP - PLDamage; //Equivalente al PLD que tendr√° el jugador.
        RefreshHP(actualHP / MaxHP);
    }

    //DownHPG, para quitar vida a traves de granadas para determinadas cantidades
    public void DownHPG()
    {
        // Grenade and Splash damage does not scale. At high levels, 25 or 15 is a small share of
        // MaxHP; at level 20 it is less than a third of 83.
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
        // Weapon bonuses are added on top of the base damage, for B through E. At level 4, BulletE
        // deals 8.5 + 6 = 14.5.
        actualHP = actualHP - (PLDamage + 2);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 3);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 5);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 6);
        RefreshHP(actualHP / MaxHP);
    }


    //M√©todo control de las Etapas... Seg√∫n el nivel del player, los enemigos tendr√°n unas condiciones u otras.
    private void EnemyMaxHP()
    {

        PLD = PlayerScript.PlayerLevel;
        // Damage per base hit is 2 * level + 0.5. Level 4 gives 8.5, and level 20 gives 40.5.
        PLDamage = (PLD * 2) + 1 - 0.5f;
        if (PlayerScript.PlayerLevel < 5)
        {
            // MaxHP is three base hits plus a margin. At level 4 that is (8.5 + 0.5) * 3 + 1 = 28,
            // which takes 4 base hits. The first four level bands use the same formula.
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }
        if ((PlayerScript.PlayerLevel >= 5) && (PlayerScript.PlayerLevel < 10))
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }
        if ((PlayerScript.PlayerLevel >= 10) && (PlayerScript.PlayerLevel < 15)) //2-10 Etapa
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }
        if ((PlayerScript.PlayerLevel >= 15) && (PlayerScript.PlayerLevel < 20))
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 1;
        }
        if (PlayerScript.PlayerLevel >= 20 && (PlayerScript.PlayerLevel < 25))
        {
            // From level 20 the multiplier drops. Level 20 gives (40.5 + 0.5) * 2 + 1 = 83, which
            // takes 3 hits. Level 25 gives 51 + 1 = 52, which takes 2 hits.
            MaxHP = (PLDamage + 0.5f) * 2 + 1;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = (PLDamage + 0.5f) * 1 + 1;
        }

    }

    //M√©todo CheckHP para identificar la defunci√≥n del enemigo
    public void CheckHP()
    {
        enemyDefeated = false; //Define que no est√° muerto el enemigo por defecto
        if (actualHP <= 0) //Si la vida es menor o igual a 0
        {
            // The death is delayed by 0.1 s. Another hit that lands while HP is still at or below
            // zero queues an extra EnemyDefeat, and each one grants experience and points.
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
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // At a 0.02 s step the bar can move up to 2.0 per call, so it reaches the target fill
            // in a single update.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // Clamping runs after CheckHP, so negative HP is visible to the death check first.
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
        // Destroy is deferred until the end of the frame, so the drops and rewards below still
        // run.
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

        // Rewards are the same as for the A type, but no enemy-count decrement happens here.
        PlayerScript.LevelExp = PlayerScript.LevelExp + 15; //a√±ade exp por matarlo.
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 12; //a√±ade puntos por matarlo
    }


    /*Corutinas de Control...*/

    private IEnumerator OutOfKnockBack() //Corutina de Retroceso Virtual (afecta a la actualizacion de velocidad).
    {
        // These flags belong to this instance. A hit on one enemy halts only its own movement
        // and gates only its own hits.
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
        // Yellow tint, then 70% alpha, then opaque white, each step lasting 0.1 s.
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
    /// Editor-only drawing of the four radii. rangeVision has no effect on behaviour.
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
