using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Chases the player, faces them, fires timed projectiles and takes damage from player bullets. The
/// faceLeft and enemyDefeated flags are static, so every instance of this class shares them.
/// </summary>
public class E010AV2Script : MonoBehaviour
{

    [SerializeField]
    private Vector2 enemyPosition;
    private Transform player;

    public float MaxHP = 7;
    public float enemySpeed = 3;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float rangeVision = 7;
    public float rangeClose = 2;
    public float rangeShoot = 1;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5;

    public float actualHP;

    private int i;
    public float DropRecovery;

    public float[] RandomDrop;

    public float playerPos;

    //declaration de los bool de manera static
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    private float inicialSpeed = 2;
    private float speed = 100;

    //transform de los prefabs
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;

    //prefabs de las particulas de choques, destruccion y orbes
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;

    //sonido de daño
    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;

    //Transform del canvas
    public Transform CanvasPos;

    //objeto del canvas
    public GameObject CanvasE;

    void Start()
    {

        // This is a global physics setting, not one per object: layers 9 and 10 stop colliding for
        // the whole scene, and every enemy that starts sets it again.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        //se llama la funcion para declarar la vida maxima
        EnemyMaxHP();

        //la vida actual es igual a la maxima
        actualHP = MaxHP;

        //se obtiene el rigidbody2d
        rb2D = GetComponent<Rigidbody2D>();

        //la posicion del transform actual es igual a la posicion del transform con valores float
        transform.position = new Vector2(transform.position.x, transform.position.y);

        /*
         llamado a variables de tipo bool que son declaradas de forma statica
        siendo estas variables globales a las que se puede acceder desde 
        otros scripts 
        
        */

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;


        //busqueda del player por el tag
        player = GameObject.FindGameObjectWithTag("Player").transform;

        //Se define la velocidad para cambiar la barra de vida

        actualState = EnemyHPBarr.fillAmount;
        // The bar is set directly just below, so this step and the next one only seed the value;
        // what matters is the last assignment and RefreshHP.
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {

        if (player.position.x < transform.position.x)
        {
            // This is a one-unit step toward the player. The x axis wins whenever x differs, and y
            // is used only when x is exactly equal. The point only picks the walk animation below
            // and does not move the body.
            enemyPosition = new Vector2(transform.position.x - 1, transform.position.y);
        }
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



       





        // Only one direction bool is true at a time, and all of them are skipped while
        // PlayerScript.ToEvent is non-zero. The animator then keeps the last direction it had.
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }
        else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }


        playerPos = Vector2.Distance(player.position, rb2D.position);
        // The speed set here is used by MoveTowards just below in the same step. The later
        // assignments only carry over into the next step.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if(EnemyOnKnockBack == false)
        {
            enemySpeed = 3;
        }

        playerPos = Vector2.Distance(player.position, rb2D.position);
        //si la distancia del player es menor que el rango de persecucion entonces, se mueve a una posición del player
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false
            && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 position = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);



            rb2D.MovePosition(position);



        }

        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3;
        }

        //condición para que si este atacando que la velocidad sea cero
        if (Attack == true)
        {
            enemySpeed = 0;
        }
        if (Attack == false)
        {
            enemySpeed = 3;
        }



        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // The health canvas is placed one unit above CanvasPos every physics step, so it follows
        // the enemy.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        //si la distancia del player es menor que la distancia de ataque , entonces que ataque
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
        //si la posicion en x del player es menor que la posicion en x del transform

        if (player.position.x < transform.position.x)
        {
            // The sprite is mirrored through the sign of scale x. The canvas gets the same sign at
            // 0.2 size, so it flips along with the sprite.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }










        Attacking();

        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }
    

    

    /// <summary>
    /// An attack starts only if none is running. Two projectiles come out: one now and one 0.5 s
    /// later. CanMove comes back after 0.5 s, and Attack clears after 3 s in total, which sets the
    /// fire rate.
    /// </summary>
    private void Attacking()
    {
        if (OnRange == true && Attack == false
            && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            GameObject impact = Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        GameObject impact = Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// The waits add up: 0.5 s until the enemy can move again, then 2.5 s more until the next
    /// attack is allowed.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Moves i through 0, then 1, then 2, then back to 0, over 1 s, 1 s and 2 s. EnemyDefeat spawns
    /// the orb only if i is 2 at that moment, which is the final 2 s of the cycle.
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

    private void OnTriggerEnter2D(Collider2D col)
    {
        //si el collider con el que choca es el de la bala entonces:
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            GameObject impact2 = Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());


        }

    }

    /// <summary>
    /// Each hit removes PLDamage, which depends on player level. The bar target is updated as a
    /// fraction that can drop below 0. EnemyHPController clamps actualHP but not that fraction.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Defeat runs 0.1 s later through Invoke. Any hit that lands in that window calls Invoke
    /// again.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            //si el enemigo ha muerto, que se le invoque la funcion EnemyDefeat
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
    /// fillAmount moves toward the target by speed * delta per step. With 100 * 0.02 = 2 per step
    /// and fillAmount kept between 0 and 1, it reaches the target in a single step.
    /// </summary>
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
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

    /// <summary>
    /// Destroy only takes effect at the end of the frame, so the particle and drop spawns below
    /// still run after it.
    /// </summary>
    public void EnemyDefeat()
    {
        //se destruye el enemigo
        Destroy(gameObject);
        //se crea la particula de la destruccion del enemigo
        GameObject effect = Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        //i es igual a 2
        if (i == 2)
        {
            //se crea el orbe
            GameObject Orbe = Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // The recovery item drops only when DropRecovery is exactly 1.
        if (DropRecovery == 1)
        {
            GameObject DropRecovery = Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        PlayerScript.LevelExp += 15;
        PlayerScript.LevelPoints += 12;
    }

    /// <summary>
    /// HP scales with player level. PLDamage = 2 * level + 0.5. MaxHP = (PLDamage + 0.5) * k + 5,
    /// where k goes 9, 7, 5, 3, 2, 1 for each band of five levels. Example at level 3: PLDamage =
    /// 6.5 and MaxHP = 7 * 9 + 5 = 68, which takes 11 hits.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1 - 0.5f;

        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 9) + 5;
        }

        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 7) + 5;
        }

        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 5) + 5;
        }

        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 5;
        }

        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 5;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 1) + 5;
        }
    }

    /// <summary>
    /// EnemyOnKnockBack stops movement for 0.1 s. EnemyKnockBack blocks further hits for 0.3 s in
    /// total.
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

    /// <summary>
    /// Hit flash: a yellow tint for 0.1 s, then white at partial alpha for 0.1 s, then fully opaque
    /// white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color OrYellow = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = OrYellow;
        yield return new WaitForSeconds(0.1f);

        Color actualHit = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = actualHit;
        yield return new WaitForSeconds(0.1f);
        //original
        Color Original = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = Original;
    }


    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);




    }


}
