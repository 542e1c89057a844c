using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Ranged enemy that chases the player inside rangePersecution, fires two shots per attack, takes
/// damage by bullet tag, and on defeat spawns effects and drops and awards 18 experience and 35
/// score.
/// </summary>
public class E06V3EScript : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    //Salud del enemigo.
    public float actualHP;
    public float MaxHP;
    private int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float enemySpeed = 3f; //Velocidad actual del enemigo.
    public float rangeVision = 6f; //Rango de vision del Jugador.
    public float rangeClose = 1f; //Rango cercano al jugador.
    public float rangeShoot = 1.5f; //Rango de ataque del jugador.
    public float rangeAttack = 2.5f; //Rango de ataque del enemigo.
    public float rangePersecution = 5f; //Rango de persecucion del enemigo.
    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every live instance shares one value; the other flags
    /// belong to each enemy, so a hit or attack on one enemy freezes or blocks only that enemy.
    /// </summary>
    public static bool faceLeft; //Saber si el enemigo esta mirando a la izquierda.
    public bool OnRange; //Saber si el enemigo se encuentra en rango de ataque.
    public bool Attack; //Saber si el enemigo esta atacando.
    public static bool enemyDefeated; //Saber si el enemigo ha sido derrotado.
    public bool EnemyOnKnockBack; //Saber si el enemigo esta en un empujon.
    public bool EnemyKnockBack; //Auxiliar para saber si el enemigo esta teniendo un empujon.
    public bool CanMove; //Saber si el enemigo se puede mover.
    public Transform EnDefPartic; //Posicion de la aparicion de la particula de derrota.
    public Transform PointImpact; //Posicion de la aparicion de la particula del impacto.
    public Transform SpawnOrbe; //Posicion de la aparicion de la particula del generador.
    public Transform ProjectilSpawn; //Posicion de la aparicion del proyectil.
    public Transform SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab; //Efecto que aparece al morir el enemigo.
    public GameObject HitParticlesPrefab; //Efecto que aparece al golpear al enemigo.
    public GameObject OrbePrefab; //Orbe que soltara el enemigo al morir
    public GameObject ProjectilPrefab; //Particula del proyectil.
    public GameObject DropRecoveryPrefab;
    public AudioSource audioSource; //Sonido fuente del enemigo.
    public AudioClip soundDamage; //Sonido del daño del enemigo.
    private Transform colPos;
    public float PLD; //Nivel del jugador
    public float PLDamage; //El daño del jugador.
    public Image EnemyHPBarr; //Barra de vida del enemigo.
    public Text EnemyMaxHPtext; //HP maximo del enemigo.
    private float inicialSpeed = 2f;
    private float speed = 100f;
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    private void Start()
    {
        // PlayerLevel is read once here, so MaxHP and PLDamage stay fixed for this enemy even if
        // the player levels up later.
        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        // Turns off collisions between physics layers 9 and 10 for the whole scene, not just for
        // this object.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        // RefreshHP must run after MaxHP is set, or the ratio divides by zero and the bar target
        // becomes NaN.
        RefreshHP(actualHP/MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // Sets the bar straight to the full ratio so it starts full instead of animating in from
        // its prefab value.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        animator.SetBool("Move",true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2 (CanvasPos.position.x, CanvasPos.position.y + 1 );
        //Nos dice cuanta distancia hay entre el jugador y el enemigo.
        playerPos = Vector2.Distance (player.position, rb2D.position);
        // Speed is set here and overwritten again below by the close-range check, so the
        // rangeClose test decides the speed used on the next step.
        if (EnemyOnKnockBack){enemySpeed = 0f;} //Si la variable EnemyOnKnockBack es True el enemigo se queda fijo.
        else if (!EnemyOnKnockBack){enemySpeed = 3f;} //Si es falso, el enemigo puede continuar su accion.
        //Si se cumple las 4 condiciones el enemigo seguira al jugador.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0) //Persecucion de enemigos.
        {
            Vector2 posicion = new Vector2 (player.position.x, player.position.y); //Se crea un vector para que el primero sea la posicion del jugador y el segundo
            Vector2 Newposition = Vector2.MoveTowards(rb2D.position, posicion, enemySpeed * Time.deltaTime); //la posicion del enemigo y sus velocidades en este caso es Move...
            rb2D.MovePosition(Newposition);
        }
        if (playerPos <= rangeClose) //Si la distancia entre el jugador y el rigidbody es menor o igual que el rango cercano
        {
            enemySpeed = 0f;
        }
        else {enemySpeed = 3f;}
        // An exact distance of rangeAttack, or ToEvent not 0 inside range, matches none of the
        // branches and leaves OnRange at its previous value.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;
        }
        else if(playerPos > rangeAttack) //Mayor a
        {
            OnRange = false;
        }
        else if(playerPos < rangeClose) //Menor a
        {
            OnRange = false;
        }
        if (player.position.x < transform.position.x) //Nos dice si el jugador esta atras y desactiva y activa el faceleft.
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            // The canvas is a child, so its x scale flips against the parent's flip to keep the
            // health bar text readable.
            CanvasE.transform.localScale = new Vector3 (0.2f, 0.2f, 1f);
        }else if(player.position.x > transform.position.x) //Lo mismo que el codigo de arriba solo que lo hace al reves para la explicacion del if de arriba.
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }
        Attacking(); //Llamado de la funcion del ataque.
        // Starts a new coroutine every physics step; each one overlaps the others while all share
        // i.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    private void Attacking()//Si el jugador esta en rango de ataque, el enemigo dispara.
    {
        // Attack stays true for 3 seconds from CanAttack, so shots come at most once every 3
        // seconds.
        if(OnRange && !Attack && PlayerScript.ToEvent == 0) //Si la variable OnRange es True y Attack es False el enemigo empezara a atacar.
        {
            Attack = true; //Atacara activando a True.
            CanMove = false; //Al saber que se ataco, se desactiva la habilidad de moverse.
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);//Spawnearemos la bala lenta del enemigo.
            // The second shot comes 0.5 seconds after the first, giving two shots per attack.
            Invoke ("SpawnProjectil", 0.5f);//Spawnearemos la bala lenta del enemigo.
            StartCoroutine(CanAttack());//Llamar el tiempo de espera.
        }
    }
    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);//Vuelvo a Spawnear la bala del enemigo.
    }

    /// <summary>
    /// Frees movement after 0.5 seconds and allows the next attack after 3 seconds in total.
    /// </summary>
    IEnumerator CanAttack()//Se desactiva el ataque al tiempo que trascurrio el que atacaba.
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true; //Se vuelve activar la habilidad de moverse.
        yield return new WaitForSeconds(2.5f);
        Attack = false; //Desactivamos la variable Attack para que el enemigo pueda atacar de nuevo.
    }

    /// <summary>
    /// Cycles i through 0, 1, 2 over about 4 seconds; EnemyDefeat drops the orb only when i is 2 at
    /// that moment.
    /// </summary>
    IEnumerator RandomizeDrop()//Rango de lo que va soltar el enemigo al morir.
    {
        if (i == 0)
        {
            yield return new WaitForSeconds (1);
            i = 1;

            if (i == 1)
            {
                yield return new WaitForSeconds (1);
                i = 2;

                if (i == 2)
                {
                    yield return new WaitForSeconds (2);
                    i = 0;
                    
                }
            }

        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        //Tipos de balas y les aplica un descuento de vida
        
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack) 
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Bullet" && !EnemyOnKnockBack) 
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && !EnemyOnKnockBack) 
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && !EnemyOnKnockBack) 
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && !EnemyOnKnockBack) 
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && !EnemyOnKnockBack) 
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        // Grenade and Splash deal fixed damage that does not scale with the player's level.
        if (col.tag == "Grenade" && !EnemyOnKnockBack) 
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Splash" && !EnemyOnKnockBack) 
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    //Algoritmos del daño.
    public void DownHP()//El daño de la bala del jugador.
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()//El daño de la granada.
    {
        actualHP -= 20;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()//El daño de la explosion de la granada
    {
        actualHP -= 18;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb() //El daño de la evolucion de una de las balas.
    {
        // Example at level 3: PLDamage is 6.5, so this hit takes 13.5.
        actualHP -= PLDamage + 7;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc() //El daño de la evolucion de una de las balas.
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd() //El daño de la evolucion de una de las balas.
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe() //El daño de la evolucion de una de las balas.
    {
        actualHP -= PLDamage + 6;
        RefreshHP(actualHP / MaxHP);
    }

    private void EnemyMaxHP() //Aqui medimos cual es el daño del jugador para aplicarle una vida al enemigo.
    {
        PLD = PlayerScript.PlayerLevel;
        // Example: level 3 gives 3*2 + 1 - 0.5 = 6.5 damage per basic bullet.
        PLDamage = PLD*2+1 - 0.5f;
        // All level bands use the same formula, so MaxHP = (PLDamage + 0.5) * 2 + 35; at level 3
        // that is 7 * 2 + 35 = 49.
        if (PlayerScript.PlayerLevel < 5) {MaxHP = (PLDamage + 0.5f) * 2 + 35;} 
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10) {MaxHP = (PLDamage + 0.5f) * 2 + 35;}
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15) {MaxHP = (PLDamage + 0.5f) * 2 + 35;}
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) {MaxHP = (PLDamage + 0.5f) * 2 + 35;}
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25) {MaxHP = (PLDamage + 0.5f) * 2 + 35;}
        if (PlayerScript.PlayerLevel >= 25) {MaxHP = (PLDamage + 0.5f) * 2 + 35;}
    }
    public void CheckHP() //Si es igual o menor que 0 el enemigo es derrotado, si no el enemigo recibe el sonido de su propia voz.
    {
        enemyDefeated = false;
        if( actualHP <= 0 )
        {
            // Every lethal hit before the 0.1 second delay ends queues another EnemyDefeat, which
            // can grant the rewards more than once.
            Invoke ("EnemyDefeat",0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
            return;
        }
    }

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    private void EnemyHPController()//Funcion para mediar el daño del enemigo y actualizarlo al mismo tiempo.
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // With speed 100 the step is large enough that the bar reaches its target in about one
            // physics step.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // HP is clamped here and not in the damage methods, so until the next step actualHP and
        // the bar ratio can go below zero.
        if(actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }
    public void EnemyDefeat() //Funcion de la derrota del enemigo, al morir este aparece el Spawn del generador, la particula de su muerte y el destruccion de su propio objeto.
    {
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate (OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate (DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        PlayerScript.PlayerExp += 18f;
        PlayerScript.Score += 35f;
    }

    private IEnumerator OutOfKnockBack() //Se activa la siguiente funcion.
    {
        // EnemyOnKnockBack stops movement and blocks most hits for 0.1 seconds; EnemyKnockBack
        // stays on for 0.3 seconds in total.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds (0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds (0.2f);
        EnemyKnockBack = false;
    }

    private IEnumerator ChangeColorEnemy()
    {
        // Tints the sprite, then makes it partly transparent, then restores it, each step lasting
        // 0.1 seconds.
        spriteRenderer.color = new Color (1f, 1f, 0.6666667f, 1f);
        yield return new WaitForSeconds (0.1f);
        spriteRenderer.color = new Color (1f, 1f, 1f, 0.7058824f);
        yield return new WaitForSeconds (0.1f);
        spriteRenderer.color = new Color (1f, 1f, 1f, 1f);
    }

    private void OnDrawGizmos() //Rangos del enemigo.
    {
        //Visualizar los rango de vision, ataque, perseguir, etc.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision); //Rango de vision.
        Gizmos.DrawWireSphere(transform.position, rangeClose); //Rango cercano.
        Gizmos.DrawWireSphere(transform.position, rangeAttack); //Rango de ataque.
        Gizmos.DrawWireSphere(transform.position, rangePersecution); //Rango de persecusion.
    }
}
