using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class E08V3JScript : MonoBehaviour
{
    // vida maxima 
    public float MaxHP = 7f, enemySpeed = 4.5f;

    // variables para la distancia 
    public float rangeVision = 7f, rangeClose = 2f, rangeShoot = 1f, rangeAttack = 1.5f, rangePersecution = 5f; // distancias necesarias 

    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;


    //vida actual 
    public float actualHP;
    private float inicialSpeed = 2, speed = 100f; // velocidad de la corrutina de suabizar las caidas no es la de ataque 
    private int i;

    public float DropRecovery;

    public float[] RandomDrop;

    // distancia del player!!! 
    public float playerPos;

    // direccion hacia donde esta mirando // 
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack, EnemyKnockBack, CanMove;
    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn, SpawnDropRecovery;

    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab, DropRecoveryPrefab; // prefabs de particulas 

    
    public AudioSource audioSource; // lo que reproduce todos los audios 
    public AudioClip soundDamage;
    private Transform colPos;
    
    [SerializeField]
    Vector2 enemyPosition;

    public float PLD;
    public float PLDamage;



    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext; // muestra el texto del hp max del enemigo 


    private float actualState;


    public Transform CanvasPos;
    public GameObject CanvasE;

    // Start is called before the first frame update
    private void Start()
    {
        
        // Turns off collisions between physics layers 9 and 10 for the whole scene, not just for
        // this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        // Must run before actualHP is set, because EnemyMaxHP can change MaxHP and PLDamage.
        EnemyMaxHP();
        actualHP = MaxHP; // la vida actual es igual a la vida base del enemigo 


        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        
        //false 
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;

        
        Attack = false;
        
        // necesito una referencia de la posicion del player 
        player = GameObject.FindGameObjectWithTag("Player").transform;

        // barra de salud para interpolar 
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount =
            Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        // los fillsamount es igual 1 por que MaxHP equivale a 100/100 = 1
        EnemyHPBarr.fillAmount = 1;
        // The bar is set straight to the current ratio so it starts full instead of sliding in
        // from the saved fill value.
        EnemyHPBarr.fillAmount = actualHP / MaxHP; // el fillamount siempre se refelja en el hp actual / hp maximo 

        RefreshHP(actualHP / MaxHP); // hp actual / maximo. 
    }

    private void FixedUpdate()
    {
        //direccion enemigo 
        // si player esta atras enemigo 
        if (player.position.x < transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x - 1, transform.position.y);
        }
        //si player esta enfrente 
        else if (player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1, transform.position.y);
        }
        else if (player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1);
        }
        else if (player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1);
        }
        else if (player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }


        // si player mueve hacia izquierda = animacion L ,si no sigue en la misma direccion que ya esta en 
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        //si el player mueve hacia derecha = animacion Rig , si no sigue ah en la misma direccion que se esta moviendo 
        else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        //cerca player  mueve hacia abajo = abajo , si no sigue su direccion actual 
        else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }
        //si el player mueve hacia arriba =  arriba , si no sigue su direccion actual 
        else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }

        // calculo la distancia 
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // dependiendo del knockback sera la velocidad 
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 4.5f;
        }

        //EnemyPersecution

        playerPos = Vector2.Distance(player.position, rb2D.position);
        // The chase stops during knockback, during an attack, and whenever PlayerScript.ToEvent is
        // not 0.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 targetPosition = new Vector2(player.position.x, player.position.y);

            // MoveTowards never overshoots, so the enemy stops on the player's position instead of
            // passing it.
            Vector2 origin = Vector2.MoveTowards(rb2D.position, targetPosition, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(origin); // mueve hacia el jugador. 
        }

        // The enemySpeed values set from here down are all overwritten, since the Attack checks
        // below always leave it at 4.5 or 0. The chase above has already used the value set by the
        // knockback check.
        if (playerPos < rangeClose) // si la distancia del player es menor que la del parado, para el movimiento del enemigo 
        {
            enemySpeed = 0; // velocidad del enemigo 0 = para 
        }
        else
        {
            enemySpeed = 4.5f; // si no es menor a la distancia de parada sigue moviendose y sin tener en cuenta la animacion 
        }

        if (Attack)
        {
            enemySpeed = 0;
        }

        if (!Attack)
        {
            enemySpeed = 4.5f;
        }


        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString(); // texto de la vida maximo 

        // controlador general de la barra de vida, la precentagem del enemigo 
        EnemyHPController();

        // pos fija de la barra de vida 
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // ataque del enemigo 
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose) // si la distancia del player es menor a la distancia de parado no atacar 
        {
            OnRange = false;
        }

        if (player.position.x < transform.position.x) // player si esta por detarŕas de la posicion del enemigo 
        {
            // The sprite is mirrored by flipping the sign of the x scale. The health-bar canvas
            // gets the same sign flip so its text does not show mirrored.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x) // si el player esta enfrente de la posicion del enemigo 
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }


        // ataque cercano 
        Attacking();

        // A new RandomizeDrop coroutine is started on every physics step, so many run at once and
        // all write to i.
        StartCoroutine(RandomizeDrop()); // probabilidad de que el drop de orbe suceda o no 

        // random drop
        Random.Range(0, RandomDrop.Length);
    }

    // Attackings this instance.
    private void Attacking()
    {
        // Attack stays true until CanAttack finishes, so there is at most one volley every 3
        // seconds.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            // instance del bullet 
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", .5f);
            StartCoroutine(CanAttack());
        }
    }

    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    private IEnumerator CanAttack()
    {
        // Movement is allowed again after 0.5 s, but Attack stays true for 3 s in total.
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// i moves through 0 to 1 to 2 and back to 0 over about 4 seconds. EnemyDefeat drops an orb
    /// only if i is 2 at that moment, so orb drops depend on timing.
    /// </summary>
    private IEnumerator RandomizeDrop()
    {
        // Coroutines started while i is not 0 end right away without waiting.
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

    private void OnTriggerEnter2D(Collider2D col) //si colisiono con daño paso al estado en peligro
    {
        // Gatling hits are blocked by EnemyKnockBack, which lasts 0.3 s, while the other weapons
        // are blocked by EnemyOnKnockBack, which lasts only 0.1 s. This limits the rapid-fire
        // weapon's hit rate more strongly.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            // The hit particles spawn where the bullet is, not at PointImpact.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            // el enemigo resta un punto de vida
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // el enemigo resta un punto de vida
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // el enemigo resta un punto de vida
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // el enemigo resta un punto de vida
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // el enemigo resta un punto de vida
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // el enemigo resta un punto de vida
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // el enemigo resta un punto de vida
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Splash" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            // el enemigo resta un punto de vida
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    public void DownHP()
    {
        actualHP -= PLDamage; // daño del player 
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        // Grenade and splash damage are fixed and do not scale with the player's level.
        actualHP -= 20;
        RefreshHP(actualHP / MaxHP);
    }



    public void DownHPS()
    {
        actualHP -= 18;
        RefreshHP(actualHP / MaxHP);
    }


    public void DownHPb()
    {
        // These weapons add a flat bonus on top of the level-scaled damage, for example 10.5 + 5 =
        // 15.5 at level 5.
        actualHP -= PLDamage + 5; // daño del player 
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= PLDamage + 5; // daño del player 
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= PLDamage + 6; // daño del player 
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= PLDamage + 7; // daño del player 
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        // A lethal hit can arrive in several calls before the delayed EnemyDefeat runs, and each
        // one schedules its own Invoke.
        enemyDefeated = false;
        // si el hp es menor o igual a 0 el enemy muere 
        if (actualHP <= 0) // la parte que mas cuesta de entender ......
        {
            // The 0.1 s delay puts off destruction. The damage sound is played only on non-lethal
            // hits.
            Invoke("EnemyDefeat", .1f); // cuando mueere esperar hasta que se ejecute el sonido 
        }
        else
        {
            audioSource.clip = soundDamage; // sonido
            audioSource.Play();
        }
    }

    public void RefreshHP(float healthPercentage)
    {
        // This only stores the target ratio; EnemyHPController moves the bar toward it each
        // physics step.
        actualState = healthPercentage;
    }

    // metodo para no exceder los limites de la vida del enemigo 
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState) // si ehp actual es distinto al state 
        {
            EnemyHPBarr.fillAmount =
                Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
            // si la barra es distinta al estado actual mueva hacia la vida con cierta velocidad 
        }

        // Clamping happens after the ratio was already sent to RefreshHP, so an overkill ratio
        // below 0 can reach actualState; the bar's fill is clamped to 0..1 by Unity UI.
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
        // spawns drops.
        Destroy(gameObject); // destruye el gameobject 

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        //drop de orbe con probabilidad    
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // DropRecovery is never changed here, so a recovery drop depends only on its Inspector
        // value being 1.
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // suma exp on die 
        PlayerScript.PlayerExp += 18;
        PlayerScript.Score += 16;
    }

    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // PLDamage is the per-hit damage the player deals at the current level: level 5 gives 5 *
        // 2 + 1 - 0.5 = 10.5.
        PLDamage = PLD * 2 + 1 - 0.5f;

        // MaxHP is rescaled only when the level is exactly 5, 10, 15, 20 or 25; at any other level
        // it keeps the Inspector value. Level 5 gives (10.5 + 0.5) * 3 + 20 = 53.
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 20;
        }

        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 20;
        }

        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 20;
        }

        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 20;
        }

        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 20;
        }
    }



    private IEnumerator OutOfKnockBack()
    {
        // entrada y salida de knockback 
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        // EnemyOnKnockBack lasts 0.1 s; EnemyKnockBack lasts 0.3 s in total.
        yield return new WaitForSeconds(.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(.2f);
        EnemyKnockBack = false;
    }

    private IEnumerator ChangeColorEnemy()
    {
        // A short two-step flash on hit, then the color returns to opaque white after 0.2 s.
        spriteRenderer.color = new Color(1, 1, 0.6666667f, 1);
        yield return new WaitForSeconds(.1f);
        spriteRenderer.color = new Color(1, 1, 1, 0.7058824f);
        yield return new WaitForSeconds(.1f);
        spriteRenderer.color = new Color(1, 1, 1, 1);
    }

    // how to draw lines from scripts with rays in game view 
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
