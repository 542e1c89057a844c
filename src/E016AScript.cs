using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Charging enemy that moves left every physics step, scales its HP with the player's level and
/// removes itself after 25 seconds if not defeated.
/// </summary>
public class E016AScript : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    //--------------------------ATRIBUTOS-HP-----------------------------
    //VIDA GENERAL DEL ENEMIGO
    public float actualHP;
    /// <summary>
    /// The 10 is replaced in Start by EnemyMaxHP, since every level falls in one of its bands.
    /// </summary>
    public float MaxHP = 10f;
    //--------------------------ATRIBUTOS-DE-LOOT------------------------
    //SORTEO DE DROP DE PARTE DE UNA RECUPERACION
    private int i;
    //QUE ENEMIGO DROPEA UN OBJETO RECUPERADOR
    public float DropRecovery;
    //EL OBJETO RECUPERADOR A DROPEAR PUEDE SER UN CUADRADO O UN HEXAGONO
    //ENTRE CADA UNO DE ESTOS HAY UNA RELACION 3;1
    public float[] RandomDrop;
    //--------------------------ATRIBUTOS-ENEMIGOS-----------------------
    //VELCIDAD DEL ENEMIGO
    public float enemySpeed = 3.5f;
    //DAÑO DE SETEO DE QUE MANERA PUEDES MATARLO
    public float rangeVision = 9f;
    public float rangeClose = 1f;
    public float rangeShoot = 2f;
    public float rangeAttack = 6f;
    public float rangePersecution = 3.5f;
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
        // Turns off collisions between layers 9 and 10 for the whole physics world, and it stays
        // off after this enemy is gone.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        EnemyMaxHP();                                                       //EVALUACION DE VIDA DEL ENEMIGO

        // Must follow EnemyMaxHP so it copies the level-scaled MaxHP.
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

        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // Bar starts at actualHP over MaxHP, which is 1 here since actualHP was just set to MaxHP.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);

        // Lifetime cap: the object is removed 25 seconds after Start even if never hit, with no
        // drops or rewards.
        Destroy(gameObject, 25f);
    }
    void FixedUpdate()
    {
        animator.SetBool("Move", true);                                     //SE NECESITA EL ANIMATOR PARA ACTIVAR O DETECTAR SI EL ENEMIGO ESTA MOVIENDOSE

        
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x,
                                                  CanvasPos.position.y + 1f);

        //----------------------DESARROLLO-DE-DECISIONES-DEL-BOT-------------------
        playerPos = Vector2.Distance(player.position, rb2D.position);       //VARIABLE QUE CALCULA LA DISTANCIA DEL JUGADOR A TRAVEZ UN VECTOR 2
                                                                            //PARA COMPROBAR LA DISTANCIA ENTRE EL ENEMIGO Y EL JUGADOR

        if (EnemyOnKnockBack)                                               //FUNCION DEL QUE NO EN EL EVENTO DEL KNOCKBACK EL ENEMIGO NO TENGA MOVIMIENTO
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 5f;
        }

        // Moves only when not in knockback and ToEvent is zero; it always moves left, whatever
        // side the player is on.
        if (!EnemyOnKnockBack && (PlayerScript.ToEvent == 0f))              //FUNCION DE CONTROL DE MOVIMIENTO DEL ENEMIGO; CUANDO EL ENEMIGO NO ESTA EN CONTROL DE REACCION DE ATAQUE Y
        {                                                                   // SIEMPRE SE DESARROLLE EL PERSEGUIMIENTO AL JUGADOr, POR CONSIGUIENTE EL ENEMIGO SE LE CALCULA EL MOVIMIENTO DECIMAL
            // Target is one unit to the left, so MoveTowards advances enemySpeed times deltaTime
            // each step, 5 * 0.02 = 0.1 units at the default fixed step.
            Vector2 targetPos = new Vector2(rb2D.position.x - 1, rb2D.position.y);   // EN DIRECCION DONDE MIRA, PARA QUE NO HAYA GIROS " INSTANT " QUE POR CONSIGUIENTE LO DETECTE COMO DAÑO
            Vector2 leftDir = Vector2.MoveTowards(rb2D.position, targetPos, enemySpeed * Time.deltaTime);   // SE LE SETA LA POSICION DONDE MIRA O LA DIRECCION DE MOVIMIENTO A LA INVERSA
            rb2D.MovePosition(leftDir);                                     // LUEGO SE BUSCA ESE VECTOR AVANZATUVO DECIMAL Y ADICIONAL LO CALCULA CON EL TIEMPO CRONOMETRICO
            animator.SetBool("Move", true);
        }

        // This speed change happens after the move above, so it only affects the next step, and
        // the knockback check at the top of that step overwrites it again.
        if (playerPos < rangeClose)                                         //CUANDO ESTE EN EL RANGO DE PERSECUCION, EL ENEMIGO COMIENZA A PERDER TODO CONTROL DE MOVIMIENTO
        {                                                                   // CON ESTO HACE QUE SI EL JUGADOR HACE QUE EL ENEMIGO SALGA DE CONTROL DE MOVIMIENTO, SE DETENGA COMPLETAMENTE EL ENEMIGO

            enemySpeed = 0f; 
        }                                                                   // SIN ESTAS MISMAS, EL ENEMIGO NO DEENEMIGO NO DETECTARA AL JUGADOR
        else
            enemySpeed = 5f;


        //--------FUNCIONES-PARA-DECIDIR-HACIA-DONDE-MIRA-SU-SPRITE---------------
        //EL SRPITE ES UN SPRITE SIMPLE, NO PUEDE INVERTIRSE POR NI CRUZANDO EJE X o Y
        //POR CONSIGUIENTE SE CREAN VARIACIONES SIMPLES PARA QUE SE ACTUVEN AL DETECTAR LAS ENUMERACIONES
        //                SI LA PLAYER POS <  SER LA POSICION QUE SE ESTA DESARROLLANDO ENTON ES FALSE
        //                SI LA PLAYER POS >  SER LA POSICION QUE SE ESTA DESARROLLANDO ENTON ES TRUE

        if (player.position.x < transform.position.x)              
        {                                                                   //SE LE SETEA UNA VARIACION DE OBJETO PARA PODER SER INVERTIDO DENTRO DE DEL JUEGO
            transform.localScale = new Vector3(1, 1, 1);                    // POR CONSIGUIENTE SE DA EL SET "new Vector3" PARA QUE EL OBJETO SE VUELVA SE UN SPRITE INVERTIDO

            faceLeft = true;
            // The canvas scale is flipped together with the body so the health text is not
            // mirrored.
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {                                                                   //COMO LA SPRITE SIMPLE EL ENEMIGO SE LE HACE UN CREADO DE ANIMACION
            transform.localScale = new Vector3(-1, 1, 1);                   // TAMBIEN SE LA CREA "new Vector3" DONDE A NEGATIVO EL EJE X EL SPRITE SE INVIERTE EN SU DIRECCION HORIZONTAL

            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        // A new RandomizeDrop coroutine is started every physics step; several started while i is
        // 0 can overlap.
        StartCoroutine(RandomizeDrop());                                    // LEVANTAMIENTO DEL SISTEMA DE ALEATORIO DE PARTES DE DROP
        // The random index is computed and discarded; it throws only if RandomDrop is null.
        Random.Range(0, RandomDrop.Length);                                 // ALEATORIEDAD QUE DEPENDE DEL SISTEMA DE DROP

    }
    /// <summary>
    /// Sets the Attack and CanMove flags when in range.
    /// </summary>
    private void Attacking()
    {
        if ((OnRange == true) && (Attack == false) && (PlayerScript.ToEvent == 0f))                                                 // SE COMPRUEBA SI EL ENEMIGO PUEDE HACER UN ATAQUE A TRAVEZ DE LA ENUMERACION ON RANGE COMPROBANDOLO
        {
            Attack = true;                                                 // SI ON RANGE ES TRUE EL ENEMIGO EMPEZARA A ATACAR
            CanMove = false;
        }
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
    /// Cycles i 0, 1, 2, 0 over 1, 1 and 2 seconds; the orb drops only if i is 2 at defeat.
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
    /// Only "BulletGatlingun" triggers hurt this enemy, and only outside the 0.3 second
    /// EnemyKnockBack window.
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
            // Also stops the charge for 0.1 seconds through EnemyOnKnockBack.
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());                               //* ESTA FUNCION DONDE ENLAZA AL ENUMERADOR PARA SALIR DEL IDLE DEL ENEMIGO, PARA QUE COMIENZE A CORRER HACIA EL JUGADOR Y LO ATAQUE
        }

    }
    /// <summary>
    /// Subtracts one hit of PLDamage; actualHP may go below zero until the next clamp.
    /// </summary>
    public void DownHP()                                                    //SE HACE LLAMANDA LA FUNCION DownHP QUE USA EN UN PROCESO HASTA EL CHECK DE VIDA
    {                                                                       //FUNCION DonwHP ES LA QUE EJECUTA LA RESTA DE VIDA SEGUN EL DAÑO QUE SE HACE
        actualHP -= PLDamage;                                                       //PUEDE VARIAR LA FUNCION
        RefreshHP(actualHP / MaxHP);
    }
    public void CheckHP()                                                   //FUNCION OPCIONAL DE DAÑO MINIMO, PARA QUE EL ENEMIGO CHECKE LA VIDA CON CONDICIONALES
    {                                                                       //FLECHAS, BALA, ESPADA. SEGUN ESTE DAÑO PUEDE HACER QUE EL DAÑO SEA MINIMO COMO MAXIMO
        enemyDefeated = false;                                              //PUEDE VARIAR LA FUNCION

        if (actualHP <= 0)
        {
            // Invoked by name after 0.1 seconds; the 25 second Destroy from Start can remove the
            // object first, and then no defeat runs.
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
    /// With speed 100 the fill in practice jumps to its target at once; HP is then clamped into 0
    /// to MaxHP.
    /// </summary>
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState,
                                     Time.deltaTime * speed);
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
    /// Unlike the E015 scripts, Destroy is called last here; either order works because Destroy is
    /// deferred to the end of the frame.
    /// </summary>
    public void EnemyDefeat()                                               //FUNCION OPCIONAL DONDE EL ENEMIGO AL LLEGAR A 0 DE VIDA SE "Destroy"
    {                                                                       //A CONTINUACION SE LEE LAS PARTICULAS ACUMULADAS DE MUERTE

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position,
                                                EnDefPartic.rotation);

        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position,  SpawnOrbe.rotation);
        }
        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // The two checks cover every level exactly once: 25 and above gives 20 experience and 15
        // points, below 25 gives 15 and 12.
        if(PlayerScript.PlayerLevel >= 25f)
        {
            PlayerScript.LevelExp += 20f;
            PlayerScript.LevelPoints += 15f;
        }
        if (PlayerScript.PlayerLevel < 25f)
        {
            PlayerScript.LevelExp += 15f;
            PlayerScript.LevelPoints += 12f;
        }

        Destroy(gameObject);
    }
    /// <summary>
    /// Sets PLDamage from the player's level and MaxHP from one of six half-open level bands, each
    /// adding 1.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // Same as 2 times level plus 0.5; level 3 gives 6.5, level 25 gives 50.5.
        PLDamage = 0.5f + (PLD * 2f) - 1;
        //---------------PRIMERA-CONDICION------------------       // DEPENDIENDO DEL NIVEL DE DAÑO DEL JUGADOR SE HACE UNA QUITA DE 
        if (PlayerScript.PlayerLevel < 5f)                         // PROPORCION EN EL HP DEL ENEMIGO; EN ESTE CASO SE CONDICIONA SI EL
        {                                                          // NIVEL ES MENOR A 5 EL ENEMIGO ES MAS DIFICIL
            // Below level 5: level 3 gives (6.5 + 0.5) * 9 + 1 = 64 HP, about 10 hits.
            MaxHP = (PLDamage + 0.5f) * 9f + 1f;
        }
        //---------------SEGUNDA-CONDICION------------------
        if ((PlayerScript.PlayerLevel >= 5f) &&
            (PlayerScript.PlayerLevel < 10f))
        {
            MaxHP = (PLDamage + 0.5f) * 7f + 1f;
        }
        //---------------TERCERA-CONDICION-----------------
        if ((PlayerScript.PlayerLevel >= 10f) &&
            (PlayerScript.PlayerLevel < 15f))
        {
            // Levels 10 to 14: level 10 gives 21 * 6 + 1 = 127 HP, about 7 hits.
            MaxHP = (PLDamage + 0.5f) * 6f + 1f;
        }
        //-------------CUARTA-CONDICION-------------
        if ((PlayerScript.PlayerLevel >= 15f) &&
            (PlayerScript.PlayerLevel < 20f))
        {
            MaxHP = (PLDamage + 0.5f) * 5f + 1f;
        }
        //-------------QUINTA-CONDICION-------------
        if ((PlayerScript.PlayerLevel >= 20f) &&
            (PlayerScript.PlayerLevel < 25f))
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 1f;
        }
        //-------------SEXTA-CONDICION--------------
        if (PlayerScript.PlayerLevel >= 25f)
        {
            // Level 25 and above: level 25 gives 51 * 2 + 1 = 103 HP, about 3 hits.
            MaxHP = (PLDamage + 0.5f) * 2f + 1f;
        }

    }
    /// <summary>
    /// EnemyOnKnockBack stops the charge for 0.1 seconds; EnemyKnockBack blocks hits for 0.3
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
        // Drawn in the editor only; only rangeClose feeds the decision code here.
        Gizmos.DrawWireSphere(transform.position, rangeVision);             //-> RANGO DE CAMPO VISUAL
        Gizmos.DrawWireSphere(transform.position, rangeClose);              //-> RANGO DE PERSECUCION CERCANA
        Gizmos.DrawWireSphere(transform.position, rangeAttack);             //-> RANGO DE ATAQUE - SE DEBE RESPETAR LA EXISTENCIA Y AJUSTE AL RANGE CLOSE
        Gizmos.DrawWireSphere(transform.position, rangePersecution);        //-> RANGO DE PERSECUCION
    }
}
