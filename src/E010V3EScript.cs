/*
 * Drives one enemy that chases and shoots at the object tagged Player, takes damage from
 * projectiles by tag, and rewards the player when destroyed. Start sizes MaxHP from the static
 * PlayerScript.PlayerLevel, resets the flags and fills the HP bar. Each FixedUpdate picks a move
 * animation, chases inside rangePersecution, flips to face the player, sets OnRange and calls
 * Attacking. OnTriggerEnter2D subtracts HP, starts knockback and flash coroutines and calls
 * CheckHP, which schedules EnemyDefeat at zero HP. The HP bar follows actualState, which RefreshHP
 * sets and EnemyHPController approaches; movement and attacks pause while PlayerScript.ToEvent is
 * nonzero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E010V3EScript : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float enemySpeed = 3f;
    public float MaxHP = 7;
    public float actualHP;
    /// <summary>
    /// Phase counter cycled by RandomizeDrop; EnemyDefeat spawns an orb only while it equals 2.
    /// </summary>
    private int i;

    public float rangeVision = 7;
    public float rangeClose = 2;
    public float rangeShoot = 1;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5;


    public float DropRecovery;
    public float[] RandomDrop;

    private float inicialSpeed = 2;
    /// <summary>
    /// Rate at which the HP bar fill moves toward actualState, scaled by the step time.
    /// </summary>
    private float speed = 100;
    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this enemy reads and writes the
    /// same value; the other flags belong to each enemy and its Start resets them.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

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

    /// <summary>
    /// Copy of the player level, used as a float by EnemyMaxHP to derive PLDamage.
    /// </summary>
    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;

    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target fill ratio (actualHP / MaxHP) for the HP bar, written by RefreshHP.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    [SerializeField]
    private Vector2 enemyPosition;

    private void Start()
    {
        // This is a global Physics2D setting, so it turns off contacts between layers 9 and 10 for
        // every object in the scene, not just this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Runs before actualHP is set so that actualHP starts at the MaxHP chosen for the current
        // player level.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        // actualHP was just set to MaxHP, so the ratio is 1 and both the bar and actualState start
        // full.
        EnemyHPBarr.fillAmount = 1; EnemyHPBarr.fillAmount = actualHP / MaxHP; RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        //CALCULAR DIRECCION DE PLAYER CON MOVIMIENTO DEL ENEMIGO PARA LA ANIMACION 
        if (player.position.x < transform.position.x) { enemyPosition = new Vector2(transform.position.x - 1, transform.position.y); }
        else if (player.position.x > transform.position.x) { enemyPosition = new Vector2(transform.position.x + 1, transform.position.y); }
        else if (player.position.y < transform.position.y) { enemyPosition = new Vector2(transform.position.x, transform.position.y - 1); }
        else if (player.position.y > transform.position.y) { enemyPosition = new Vector2(transform.position.x, transform.position.y + 1); }
        else if (player.position.x == transform.position.x) { enemyPosition = new Vector2(transform.position.x, transform.position.y); }
        else if (player.position.y == transform.position.y) { enemyPosition = new Vector2(transform.position.x, transform.position.y); }

        //ANIMACIONES DE MOVIMIENTOS
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0)
        {
            // Each branch sets one direction bool true and clears the other three, so the Animator
            // sees a single direction at a time.
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else
        if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else
        if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }
        else
        if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }

        //DISTANCIA ENTRE JUGUADOR Y ENEMIGO 
        playerPos = Vector2.Distance(player.position, rb2D.position);

        //COMPROBAR DE ENEMIGO ESTA EN HITKNOCK PARA NO MOVERSE
        if (EnemyOnKnockBack)
        {
            // Knockback sets the speed to zero before the chase step below reads it.
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack) //SI NO ESTA EN HITKNOCK MOVERSE A VELOCIDAD DE 3F
        {
            enemySpeed = 3f;
        }

        //MIENTRAS DISTANCIA ENTRE JUGUADOR Y ENEMIGO SEA MENOR A 5 PERSEGUIRLO 
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Chase needs all four conditions: within rangePersecution, not in the 0.1 s knockback
        // window, not in an attack cycle, and no player event running.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 goalPosition = new Vector2(player.position.x, player.position.y);
            // MoveTowards caps the step at enemySpeed times the step time, so the enemy never
            // overshoots the player's position.
            Vector2 enemyMovement = Vector2.MoveTowards(rb2D.position, goalPosition, enemySpeed * Time.deltaTime);
            // MovePosition moves the Rigidbody2D through physics, so the move is applied in the
            // physics step.
            rb2D.MovePosition(enemyMovement);
        }

        if (playerPos < rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 3f;
        }
        if (Attack)
        {
            enemySpeed = 0f;
        }
        if (!Attack)
        {
            enemySpeed = 3f;
        }

        //VOLVER INICIAL LA ANIMACION 
        animator.SetBool("Move", true);

        //MOSTRAR VIDA MAXIMA Y HACER ACTUALISACION DE BARRA DE VIDA 
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        //MANTENER CANVAS DE ENEMIGO POR ENCIMA DE ENEMIGOS 
        CanvasE.transform.position = new Vector2(CanvasPos.transform.position.x, CanvasPos.transform.position.y + 1);

        //ESTAR EN RANGO PARA ATACAR 
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)
        {
            OnRange = false;
        }

        //GIRO DEL ENEMIGO PARA SIEMPRE MIRAR AL PLAYER 
        if (player.position.x < transform.position.x)
        {
            // The unflipped sprite is the one that faces left, so x scale 1 means facing left and
            // -1 mirrors it to face right.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            // The canvas x scale is flipped along with the body's facing.
            CanvasE.transform.localScale = new Vector3(.2f, .2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-.2f, .2f, 1);
        }

        //LLAMAR A FUNCION ATAQUE 
        Attacking();

        //IEnumeres / LLAMAR A CORUTINA
        StartCoroutine(RandomizeDrop());

        //SORTEO DE DROP RECUPERACION 
        Random.Range(0, RandomDrop.Length);
    }

    void Attacking() //FUNCION DE ENEMIGO TIPO ESPECIAL 
    {
        // Attack stays true for three seconds after a volley (see CanAttack), so a new volley can
        // start at most once every three seconds.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation); //DISPARAR PROYECTIL                                                                                   
            // The second shot comes half a second after the first, so each volley fires two
            // projectiles from ProjectilSpawn.
            Invoke("SpawnProjectil", .5f);

            StartCoroutine(CanAttack());
        }

    }
    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation); //DISPARAR PROYECTIL         

    }
    /// <summary>
    /// CanMove comes back after 0.5 s, but Attack clears only after a further 2.5 s, so chasing
    /// resumes 3 s after the volley starts.
    /// </summary>
    IEnumerator CanAttack()
    { yield return new WaitForSeconds(.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// A run that starts while i is 0 sets i to 1 after one second, to 2 after another, and back to
    /// 0 after two more, so i is 2 for the last two seconds of each four-second cycle.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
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

    /// <summary>
    /// A collider has one tag, so at most one branch runs per contact; the tag picks the damage
    /// method.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling hits check EnemyKnockBack, which lasts 0.3 s, while the other tags check
        // EnemyOnKnockBack, which lasts 0.1 s, so gatling hits register less often.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            // Gatling particles spawn at the bullet's own transform; the other tags use the fixed
            // PointImpact point.
            colPos = col.GetComponent<Transform>();
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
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

    /// <summary>
    /// Damage equals PLDamage, which depends on the player level; for example level 5 gives 10.5.
    /// </summary>
    public void DownHP()
    {
        //PlayerDamage
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Grenade damage is a flat 28 regardless of level.
    /// </summary>
    public void DownHPG()
    {
        //PlayerDamage
        actualHP -= 28;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        //PlayerDamage
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// At level 5 this removes 10.5 + 9 = 19.5 HP.
    /// </summary>
    public void DownHPb()
    {
        //PlayerDamage
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }    
    public void DownHPc()
    {
        //PlayerDamage
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }    
    /// <summary>
    /// At level 5 this removes 10.5 + 7 = 17.5 HP.
    /// </summary>
    public void DownHPd()
    {
        //PlayerDamage
        actualHP -= PLDamage + 7.0f;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// At level 5 this removes 10.5 + 5 = 15.5 HP.
    /// </summary>
    public void DownHPe()
    {
        //PlayerDamage
        actualHP -= PLDamage + 5.0f;
        RefreshHP(actualHP / MaxHP);
    }
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            // Defeat is delayed 0.1 s through Invoke, so the hit particles and flash from this hit
            // begin before the object is destroyed.
            Invoke("EnemyDefeat", 0.1f);
        }
        else //SI ENEMIGO TIENE VIDA AUN RECIVE SONIDO DE DAÑO
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    /// <summary>
    /// Only stores the target; EnemyHPController moves the bar toward it on later steps.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // Time.deltaTime inside FixedUpdate is the fixed step; with a 0.02 s step the allowed
            // change is 0.02 × 100 = 2, more than the whole 0 to 1 range, so the bar reaches its
            // target in one step.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // actualHP is clamped to 0 through MaxHP only here, after damage has already been applied
        // and the ratio sent to RefreshHP.
        if (actualHP >= MaxHP) { actualHP = MaxHP; }
        if (actualHP < 0) { actualHP = 0; }
    }
    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }        
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Each defeat adds 25 experience and 12 score to the static PlayerScript totals.
        PlayerScript.PlayerExp += 25f;
        PlayerScript.Score += 12f;

    }
    private void EnemyMaxHP()
    {        
        PLD = PlayerScript.PlayerLevel;
        // For example level 5 gives (5 × 2 + 1) − 0.5 = 10.5.
        PLDamage = (PLD * 2 + 1) - .5f;

        // Only levels 5, 10, 15, 20 and 25 replace MaxHP; any other level keeps the Inspector
        // value. Level 5 gives (10.5 + 0.5) × 2 + 10 = 32.
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + .5f) * 2 + 10;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + .5f) * 2 + 10;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + .5f) * 2 + 10;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + .5f) * 2 + 10;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + .5f) * 2 + 10;
        }
    }
    /// <summary>
    /// EnemyOnKnockBack stops movement and most hits for 0.1 s; EnemyKnockBack lasts 0.3 s in total
    /// and gates only gatling hits.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(.2f);
        EnemyKnockBack = false;

    }
    /// <summary>
    /// The flash takes 0.2 s: a yellow tint (blue lowered to 170/255), then white at 180/255 alpha,
    /// then normal; each new hit starts another flash.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        //ENEMY PARPADEO
        spriteRenderer.color = new Color(1f, 1f, 170f / 255f, 1f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 180f / 255f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>
    /// Draws the range circles in the Scene view so they can be sized in the editor.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
