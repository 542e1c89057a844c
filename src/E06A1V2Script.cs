using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ranged enemy scaled to the player's level. It fires at a player close on its left, flashes and
/// plays a sound on hits, and grants experience and chance drops on defeat.
/// </summary>
public class E06A1V2Script : MonoBehaviour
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
    /// faceLeft is static, so all instances of this class share facing; the attack cooldown and
    /// knockback state belong to each enemy.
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

        // MaxHP must be computed before actualHP copies it. The first bar ratio is then 1, a full
        // bar.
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


        // A RandomizeDrop started with i not at 0 does nothing. The cycle from 0 takes 4 seconds:
        // 1s at 0, 1s at 1, 2s at 2.
        StartCoroutine(RandomizeDrop());

        //SImulamos el cambio entre doble animación
        animator.SetBool("Move", true);

        // Shows the maximum HP, not the remaining HP.
        EnemyMaxHPtext.text = "" + MaxHP; //Codido para modificar elHP enemigo
        EnemyHPController(); //Usamos el código del altavoz de abajo => Codigo para aplicar la graduación en la barra de HP OCM3

        // The bar canvas follows CanvasPos, offset one unit up.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        StartCoroutine(RandomizeDrop());

        int posicion;
        // The result ranges from 0 to Length − 1. Only 1 gives a recovery drop, so with 2 entries
        // the chance is 1/2.
        posicion = Random.Range(0, RandomDrop.Length);
        test = posicion;

    }

    void Attacking()
    {
        // The flag goes up before spawning and stays up for 2 seconds, so only one shot per
        // cooldown is fired.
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
        
        // Bullets within 0.1s of the last hit are ignored. DownHP must come before CheckHP so the
        // death check uses reduced HP.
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
        // Example at level 20: PLDamage = 40.5 against MaxHP (41)·7 + 2 = 289, about 8 hits.
        actualHP -= PLDamage; //Resta el total de Danio PD a la vida actual
        RefreshHP(actualHP / MaxHP); //Hacemos la operacion que va musica yy tal para aplicarla en el codigo visual de abajo OCM2.13 xzdd 
        
    }
    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // EnemyDefeat is found by its string name, so a rename breaks this without a compile
            // error. It runs after 0.1s.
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
            // Time.deltaTime here is the fixed step. At 0.02s times 100 the bar moves up to 2 per
            // step, which is effectively instant on a 0–1 fill.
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

        // The object is removed only at the end of the frame, so the drops and rewards below still
        // execute.
        Destroy(gameObject); //Destruimos el prefab del gameobject donde está este script pou? o0xddddd
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb drops only when defeat falls in the 2-second phase where i is 2.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (test == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);

        }

        // Rewards 25 exp and 29 points at level 25 or above, and 18 exp and 15 points below it.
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
        // Example at level 1: PLDamage = 1·2 + 1 − 0.5 = 2.5. MaxHP = (3)·15 + 2 = 47, 19 hits.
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
            MaxHP = (PLDamage + 0.5f) * 5f + 2;
        }

    }

    /// <summary>
    /// Blocks new hits for 0.1s, while EnemyKnockBack remains true for 0.3s in total.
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

        // Hit flash: yellow for 0.1s, then white at alpha 180/255 for 0.1s, then fully opaque
        // white.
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
        // Editor-only. Of the three circles, only rangeAttack is used by the logic.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
    ////////////////////////////

    float inicialSpeed = 2f;
    float speed = 100f;

}
