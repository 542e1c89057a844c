using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Boss enemy whose health scales with the player's level; hits from "BulletGatlingun" triggers
/// cost PLDamage each, and reaching zero destroys it and grants experience and points.
/// </summary>
public class E015BV2Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    //--------------------------ATRIBUTOS-HP-----------------------------
    //VIDA GENERAL DEL ENEMIGO
    public float actualHP;
    public float MaxHP;
    //--------------------------ATRIBUTOS-DE-LOOT------------------------
    //SORTEO DE DROP DE PARTE DE UNA RECUPERACION
    private int i;
    //QUE ENEMIGO DROPEA UN OBJETO RECUPERADOR
    public float DropRecovery;
    //EL OBJETO RECUPERADOR A DROPEAR PUEDE SER UN CUADRADO O UN HEXAGONO
    //ENTRE CADA UNO DE ESTOS HAY UNA RELACION 3;1
    public float[] RandomDrop;
    //--------------------------ATRIBUTOS-ENEMIGOS-----------------------
    //DAÑO DE SETEO DE QUE MANERA PUEDES MATARLO
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    private float inicialSpeed = 2f;
    private float speed = 100;
    //CALCULO PARA DESABNE LAS DECISIONES DEL ENEMIGO
    public float playerPos;
    //-------------------------------------------------------------------
    //DIRECCION DONDE MIRA
    public static bool faceLeft;
    //DISTANCIA RESPECTO DEL JUGADOR
    public bool OnRange;
    //DISTANCIA DE ATAQUE COMPATIBLE CON RangieAttack
    public bool Attack;
    //VERIFICA SI EL ENEMIGO ESTA DERROTADO
    public static bool enemyDefeated;
    //VERIFICA QUE EL ENEMIGO SE ENCUENTE REACIONANDO AL ATAQUE O NO
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    //VERIFICA QUE ENEMIGO PUEDA O NO POSEER PERSECUCION
    public bool CanMove;
    //--------------------------DESAROLLO-DENTRO-DE-CAMPO-----------------------
    //DESARROLLO DE COMPARACION DE POSICIONAMIENTO DE SU CONTROL
    //EL ENEMIGO VERIFICA CUANDO SU PLAYER ESTA EN UN CAMPO VISUAL
    //SI EL JUGADOR SALE DEL CAMPO VISUAL DEJARA DE WATCHEAR AL JUGADOR Y
    //DEJARA DE PERSEGUIRLO
    //SI EL JUGADOR ENTRA EN CAMPO VISUAL, EL ENEMIGO SALE DE IDLE Y EMPIEZA
    //A ATACAR AL JUGADOR
    //-----------------------------------------------------------------------------
    //LUGAR DEL SPAWN DE LAS PARTICULAS CUANDO EL ENEMIGO MUERE
    public Transform EnDefPartic;
    //SPAWN DE IMPACTO SOBRE EL ENEMIGO
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform SpawnDropRecovery;
    //PARTICULAS DE IMPACTO SOBRE EL ENEMIGO AL SER ATACADO
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject DropRecoveryPrefab;
    //SONIDOS DEL ENEMIGO AL SER ATACADO O MUERTO
    public AudioSource audioSource;
    public AudioClip soundDamage;
    //VERIFICACION DE DAÑO RECIBIDO
    private Transform colPos;
    //------------------------CALCULO-NIVEL-DEL-JUGADOR-CON-ENEMIGO-------------
    //SETEA EL CALCULO DE COMO MATARLO Y EL NIVEL DE DAÑO
    public float PLD;
    //CALCULO DE DAÑO DEL ENEMIGO; EL DAÑO DEBE ESTAR CALCULADO
    //O A PARTIR DEL NIVEL DEL JUGADON
    public float PLDamage;
    //-------------------------------------------------------------------------
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;
    //-------------------------------------------------------------------------
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // Turns off collisions between layers 9 and 10 for the whole physics world, not just this
        // object, and it stays off after this enemy is gone.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // Must run before actualHP is set, because actualHP copies MaxHP on the next line.
        EnemyMaxHP();                                                       //EVALUACION DE VIDA DEL ENEMIGO

        actualHP = MaxHP;                                                   //HP DEL ENEMIGO
        rb2D = GetComponent<Rigidbody2D>();                                 //COMPOSICION DE RIGIDBODY2D DEL ENEMIGO
        transform.position = new Vector2(transform.position.x,              //POSICION DEL ENEMIGO
                                         transform.position.y);
        enemyDefeated = false;         //EL ENEMIGO NO ESTA DERROTADO
        EnemyOnKnockBack = false;      //EL ENEMIGO NO ESTA EN UN CONTROL DE KNOCKBACK
        EnemyKnockBack = false;
        CanMove = true;                //EL ENEMIGO PUEDE MOVERSE
        Attack = false;                //EL ENEMIGO NO ESTA ATACANDO
        player = GameObject.FindGameObjectWithTag("Player").transform;      //VERIFICACION DE QUE SI EL CONTROL DEL JUGADOR ENTRE A LA CAJA COLLIDER 2D
                                                                            //PARA QUE EL ENEMIGO SALGA DE IDLE Y COMIENZE A PERSEGUIRLO
        actualState = EnemyHPBarr.fillAmount;

        // The bar is overwritten twice right after this, so only the last assignment decides the
        // starting fill; with actualHP equal to MaxHP it starts full at 1.
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // If PlayerLevel gives a MaxHP of zero this divides by zero, but every band in EnemyMaxHP
        // adds a positive constant, so for levels of zero or more MaxHP stays positive.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Runs every physics step, so the HP text, bar easing and canvas follow are refreshed at the
    /// fixed rate rather than per rendered frame.
    /// </summary>
    void FixedUpdate()
    {
        animator.SetBool("Move", true);                                     //SE NECESITA EL ANIMATOR PARA ACTIVAR O DETECTAR SI EL ENEMIGO ESTA MOVIENDOSE


        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        // Keeps the health canvas one unit above CanvasPos so it tracks the enemy without being
        // parented to its flipping scale.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x,
                                                  CanvasPos.position.y + 1f);

        //----------------------DESARROLLO-DE-DECISIONES-DEL-BOT-------------------
        playerPos = Vector2.Distance(player.position, rb2D.position);       //VARIABLE QUE CALCULA LA DISTANCIA DEL JUGADOR A TRAVEZ UN VECTOR 2
                                                                            //PARA COMPROBAR LA DISTANCIA ENTRE EL ENEMIGO Y EL JUGADOR

        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0f)          //SI LA POSICION DEL JUGADOR SEA MENOR AL CAMPO VISUAL DEL ENEMIGO
        {
            OnRange = true;                                                 // Y EL TOEVENT ES IGUAL A 0 UN ENUMERADOR ON RANGE ES IGUAL A TRUE
        }                                                                   // ESTO ENUMERA PARA QUE EL ENEMIGO EMPIECE A ACTIVARSE
        else if (playerPos > rangeAttack)                                   // SI LA POSICION DEL JUGADOR SEA MAYOR AL CAMPO VISUAL DEL ENEMIGO
        {                                                                   // OnRange PASARA A SER FALSE
            OnRange = false;
        }                                                                   // SI LA DISTANCIA DEL JUGADOR SEA MENOR A RANGIE_CLOSE EL ENEMIGO NO DETECTARA AL JUGADOR
        else if (playerPos < rangeClose)                                    // POR LO TANTO EL ENEMIGO QUEDARA EN IDLE
        {
            OnRange = false;
        }

        Attacking();

        // A new RandomizeDrop coroutine is started every physics step; those started while i is
        // not 0 end at once, and several started while i is 0 can overlap and each move i through
        // 1, 2 and back to 0.
        StartCoroutine(RandomizeDrop());                                    // LEVANTAMIENTO DEL SISTEMA DE ALEATORIO DE PARTES DE DROP
        // The random index is computed and discarded, so it has no effect; it throws only if
        // RandomDrop is null.
        Random.Range(0, RandomDrop.Length);                                 // ALEATORIEDAD QUE DEPENDE DEL SISTEMA DE DROP
    }
    /// <summary>
    /// Starts at most one attack at a time: Attack stays true for 3 seconds (0.5 plus 2.5 in
    /// CanAttack), blocking new ones until then.
    /// </summary>
    private void Attacking()
    {
        if ((OnRange == true) && (Attack == false) && (PlayerScript.ToEvent == 0f))                                                 // SE COMPRUEBA SI EL ENEMIGO PUEDE HACER UN ATAQUE A TRAVEZ DE LA ENUMERACION ON RANGE COMPROBANDOLO
        {
            Attack = true;                                                  // SI ON RANGE ES TRUE EL ENEMIGO EMPEZARA A ATACAR, POR CONSIGUIENTE SE HACE INVOKE PARA QUE COMIENZE A
            CanMove = false;                                                //  DISPARAR O ATACAR AL JUGADOR SEGUN LO QUE SE DESARROLLE, NO EL ATAQUE PUASTO QUE DEPNDE DE ESTO, TAMBIEN 
            Invoke("SpawnProjectil", 0.5f);                                 // AL ESTAR EN EL ANIMATOR DISPARANDO SE LO DETECTA COMO MOVIMIENTO MAS EL ANIMATOR CAMBIAR LA LOGICA
            StartCoroutine(CanAttack());                                    // SP EN TRUE, POR CONSIGUIENTE EL ENEMIGO EMPISA A DISPARAR DESDE EL SPAWNPOINT
        }
    }
    private void SpawnProjectil()
    {
    }
    /// <summary>
    /// Releases movement 0.5 seconds after an attack starts and allows the next attack 2.5 seconds
    /// after that.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);                              // FUNCION DE REACTIVAR EL SISTEMA DE ATAQUE
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Cycles i from 0 to 1 after 1 second, to 2 after another second, then back to 0 after 2 more
    /// seconds; EnemyDefeat drops the orb only if i is 2 at that moment, so the orb depends on the
    /// time of death within this 4 second cycle.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        //------------------------SORTEO-DE-PARTES-A-DROPEAR-------------------------
        if (i == 0)                                                         // SE CREA 3 ENUMERADORES DIFERENTES EL CUAL SE LES DA ESPACIO PARA DROPEAR PARTES 
        {                                                                   // AL JUGADOR, ESTA FUNCION SE ADEME QUE ESTA SETEADA DE MANERA TAL MODO QUE SE 
            yield return new WaitForSeconds(1f);                            // ENLAZA CON EL SIGUIENTE ENUMERADOR SIN EL USO DE ESPACIO ENTRE CADA ENUMERADOR I
            i = 1;                                                          // SI EL ENUMERADOR LLEGA A COMPLETAR AL MAX/MIN, ESTE DESCARTA EL SPAWNEO DE LA PARTE
            if (i == 1)                                                     // ESTO PORQUE LO TOMA COMO NO SORTEADO Y LO RESETEA A 0
            {                                                               // ADEMAS, YA QUE SE PLASMAN 3 ENUMERADORES CON UNA CONDICION SOLO SE CREA UN
                yield return new WaitForSeconds(1f);                        // ALEATORIO QUE PIERDE MUCH LA COMPATIBILIDAD DE SORTEO YA QUE ST SOLO SE TIENE 
                i = 2;                                                      // UNA CONDICION ALEATORIA POR CADA ENUMERADOR -> POR CONSIGUIENTE COMO EN CADA 
                if (i == 2)                                                 // ENUMERADOR SE TIENE UNA CONDICION MINIMA Y MAXIMA DE ALEATORIEDAD ELEVAMOS 
                {                                                           // LA CANTIDAD DE SORTEOS A TRAVEZ DE 3 ENUMERADORES.
                    yield return new WaitForSeconds(2f);
                    i = 0;
                }
            }
        }
    }
    /// <summary>
    /// Only "BulletGatlingun" triggers hurt this enemy, and only while EnemyKnockBack is false,
    /// giving about 0.3 seconds of invulnerability after each hit.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)                           //FUNCION DE ATAQUE DEL JUGADOR AL ENEMIGO
    {
        //-----------------------VERIFICACIONES-DE-ATAQUE-Y-ENEMIGO------------------

        if ((col.tag == "BulletGatlingun") && (!EnemyKnockBack))            //POR CONSIGUIENTE SE VERIFICA EL TIPO DE ATAQUE -> EN ESTE CASO ES UN ATAQUE DE PROYECTIL
        {                                                                   //SE VERIFICA SI EL ENEMIGO NO ESTA DERROTADO, ESTO PORQUE EN CASO QUE SEA TRUE SE EJECUTARA
            colPos = col.transform;                                         //UN FUNCIONAMIENTO DIFERENTE
            Instantiate(HitParticlesPrefab, colPos.position,                //EJECUCION DE PARTICULAS DEL PROYECTIL Y DE DAÑO EN EL ENEMIGO
                               colPos.rotation);
                                                                            //* SI LA POSICION DEL ATAQUE CONTACTA CON EL CAMPO DEL ENEMIGO, A TRAVEZ DEL TAG LE DIRA "BulletGatlingun"
            DownHP();                                                       //* AL ENTRAR DIRECTAMENTE LLAMARA A LA FUNCION DownHP -> ESTA FUNCION LLAMA "NEXT"
            CheckHP();                                                      //* POR CONSIGUIENTE ESTA FUNCION IRA AL SIGUIENTE PASO, QUE ES "CheckHP", ESTA FUNCION TIENE COMBO
            // Starting knockback right after the damage means a second bullet entering in the same
            // step is still accepted, because the flag is set only when the coroutine first runs
            // here.
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());                             //* ESTA FUNCION DONDE ENLAZA AL ENUMERADOR PARA SALIR DEL IDLE DEL ENEMIGO, PARA QUE COMIENZE A CORRER HACIA EL JUGADOR Y LO ATAQUE
        }

    }
    /// <summary>
    /// Subtracts one hit of PLDamage and retargets the health bar; the bar then eases toward the
    /// new fraction in EnemyHPController.
    /// </summary>
    public void DownHP()                                                    //SE HACE LLAMANDA LA FUNCION DownHP QUE USA EN UN PROCESO HASTA EL CHECK DE VIDA
    {                                                                       //FUNCION DonwHP ES LA QUE EJECUTA LA RESTA DE VIDA SEGUN EL DAÑO QUE SE HACE
        // actualHP can go below zero here; the clamp to 0 only happens in the next FixedUpdate.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Decides between defeat and a hurt sound after each hit.
    /// </summary>
    public void CheckHP()                                                   //FUNCION OPCIONAL DE DAÑO MINIMO, PARA QUE EL ENEMIGO CHECKE LA VIDA CON CONDICIONALES
    {                                                                       //FLECHAS, BALA, ESPADA. SEGUN ESTE DAÑO PUEDE HACER QUE EL DAÑO SEA MINIMO COMO MAXIMO
        enemyDefeated = false;                                              //PUEDE VARIAR LA FUNCION

        if (actualHP <= 0)
        {
            // The 0.1 second delay lets the hit flash and particles start first; since knockback
            // blocks further hits for 0.3 seconds, EnemyDefeat is not scheduled twice by bullets
            // alone.
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    /// <summary>
    /// Only sets the target fraction; the visible fill moves toward it in EnemyHPController.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    /// <summary>
    /// MoveTowards with speed 100 times deltaTime moves up to 2 units per 0.02 second step, far
    /// more than the 0 to 1 fill range, so the bar in practice jumps to the target in one step.
    /// </summary>
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState,
                                     Time.deltaTime * speed);
        }

        // Clamps HP into 0 to MaxHP each step; values from DownHP can be out of range until this
        // runs.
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
    /// Destroy is deferred to the end of the frame, so the particles, drops and rewards below still
    /// run after it is called.
    /// </summary>
    public void EnemyDefeat()                                               //FUNCION OPCIONAL DONDE EL ENEMIGO AL LLEGAR A 0 DE VIDA SE "Destroy"
    {                                                                       //A CONTINUACION SE LEE LAS PARTICULAS ACUMULADAS DE MUERTE

        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);


        // Orb drops only when the RandomizeDrop cycle is in its last 2 second phase.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // DropRecovery is an inspector value; only exactly 1 spawns the recovery pickup.
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Rewards are fixed here regardless of the player's level.
        PlayerScript.LevelExp += 18f;
        PlayerScript.LevelPoints += 12f;
    }
    /// <summary>
    /// Sets PLDamage from the player's level and MaxHP from one of six level bands; the bands are
    /// half-open, so each level picks exactly one.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // PLDamage is 2 times level plus 0.5; level 3 gives 6.5 and level 10 gives 20.5.
        PLDamage = (PLD * 2 + 1) - 0.5f;
        //---------------PRIMERA-CONDICION------------------       // DEPENDIENDO DEL NIVEL DE DAÑO DEL JUGADOR SE HACE UNA QUITA DE 
        if (PlayerScript.PlayerLevel < 5f)                         // PROPORCION EN EL HP DEL ENEMIGO; EN ESTE CASO SE CONDICIONA SI EL
        {                                                          // NIVEL ES MENOR A 5 EL ENEMIGO ES MAS DIFICIL
            // Below level 5: level 3 gives (6.5 + 0.5) * 6 + 25 = 67 HP, about 11 hits of 6.5.
            MaxHP = (PLDamage + 0.5f) * 6f + 25f;
        }
        //---------------SEGUNDA-CONDICION------------------
        if ((PlayerScript.PlayerLevel >= 5f) &&
            (PlayerScript.PlayerLevel < 10f))
        {
            // Levels 5 to 9: level 5 gives (10.5 + 0.5) * 5 + 20 = 75 HP.
            MaxHP = (PLDamage + 0.5f) * 5f + 20f;
        }
        //---------------TERCERA-CONDICION-----------------
        if ((PlayerScript.PlayerLevel >= 10f) &&
            (PlayerScript.PlayerLevel < 15f))
        {
            // Levels 10 to 14: level 10 gives (20.5 + 0.5) * 3 + 15 = 78 HP, about 4 hits.
            MaxHP = (PLDamage + 0.5f) * 3f + 15f;
        }
        //-------------CUARTA-CONDICION-------------
        if ((PlayerScript.PlayerLevel >= 15f) &&
            (PlayerScript.PlayerLevel < 20f))
        {
            // Levels 15 to 19: level 15 gives (30.5 + 0.5) * 2 + 10 = 72 HP.
            MaxHP = (PLDamage + 0.5f) * 2f + 10f;
        }
        //-------------QUINTA-CONDICION-------------
        if ((PlayerScript.PlayerLevel >= 20f) &&
            (PlayerScript.PlayerLevel < 25f))
        {
            // Levels 20 to 24: level 20 gives (40.5 + 0.5) + 5 = 46 HP, about 2 hits.
            MaxHP = (PLDamage + 0.5f) * 1f + 5f;
        }
        //-------------SEXTA-CONDICION--------------
        if (PlayerScript.PlayerLevel >= 25f)
        {
            // Level 25 and above: level 25 gives (50.5 + 0.5) + 1 = 52 HP, so HP is always just
            // over one hit's damage.
            MaxHP = (PLDamage + 0.5f) * 1f + 1f;
        }

    }
    /// <summary>
    /// EnemyOnKnockBack lasts 0.1 seconds; EnemyKnockBack, which blocks further hits, lasts 0.3
    /// seconds in total.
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
    //---------------FUNCION-ALTERNATIVA-PARA-COMPLEMENTO-DE-CAMBIO-DE-COLOR-------------
    IEnumerator ChangeColorEnemy()
    {
        Color color1 = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = color1;
        yield return new WaitForSeconds(0.1f);
        Color color2 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = color2;
        yield return new WaitForSeconds(0.1f);
        Color color3 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = color3;
    }
    //-------------------RANGO-DE-CONTROLAR-AL-ENEMIGO-CUANDO-ESTA-DENTRO-DEL-CAMPO------------
    // SE CREA UN CAMPO VISUAL DELIMITADO POR MI MISMO DONDE EL ENEMIGO PUIEDE O NO DETECTAR AL JUGADOR
    private void OnDrawGizmos()
    {
        //----------------------OBJETOS--------------------------
        Gizmos.color = Color.green;                                         //-> (VERDE)
        // Drawn in the editor only; rangeVision, rangeShoot and rangePersecution are not used by
        // the decision code here.
        Gizmos.DrawWireSphere(transform.position, rangeVision);             //-> RANGO DE CAMPO VISUAL
        Gizmos.DrawWireSphere(transform.position, rangeClose);              //-> RANGO DE PERSECUCION CERCANA
        Gizmos.DrawWireSphere(transform.position, rangeAttack);             //-> RANGO DE ATAQUE - SE DEBE RESPETAR LA EXISTENCIA Y AJUSTE AL RANGE CLOSE
        Gizmos.DrawWireSphere(transform.position, rangePersecution);        //-> RANGO DE PERSECUCION
    }
}
