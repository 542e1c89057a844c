using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that chases the player, fires two projectiles per attack and takes damage by bullet tag.
/// The flags declared static below are shared by every instance of this class, but each enemy
/// keeps its own knockback and attack state.
/// </summary>
public class E05EV3LScript : MonoBehaviour
{
    // ATRIBUTTES
    private Transform player; // El player.
    public SpriteRenderer spriteRenderer; // Sprite del enemigo.
    public Animator animator;
    public Rigidbody2D rb2D; // Rigidbody del enemigo.
    public Collider2D colaider; // Colision del enemigo.
    public float actualHP; // HP actual.
    public float MaxHP; // HP maximo
    private int i = 0;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    public float enemySpeed = 3.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f; // Rango aparticio del enemigo segun la posicion del player.
    public float rangeAttack = 2.5f; // Rango del ataque del enemigo.
    public float rangePersecution = 5f;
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
    public GameObject HitParticlesPrefab; // Gameobject que instancia los particulas al recibir daño.
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;
    public AudioSource audioSource; // Fuente del audio del enemigo.
    public AudioClip soundDamage; // Sonido de que hace el enemigo al recibir daño.
    private Transform colPos;
    private float inicialSpeed = 2f;
    private float speed = 100f;
    public float PLD; // PlayerLevel
    public float PLDamage; // PlayerDamage
    public Image EnemyHPBarr; // UI
    public Text EnemyMaxHPtext; // UI
    private float actualState; // HP % UI
    public Transform CanvasPos;
    public GameObject CanvasE;

    private void Start()
    {

        // This is a global physics setting for layers 9 and 10, not a per-object one. It affects
        // every object on those layers for as long as the game runs.
        Physics2D.IgnoreLayerCollision(9, 10, true); // Desactiva la collision entre el player y los enemigos, dejando atravesar sin inconviente.

        PLD = PlayerScript.PlayerLevel;
        // MaxHP must be set before actualHP copies it on the next line. Otherwise actualHP starts
        // from the old serialized value.
        EnemyMaxHP();

        actualHP = MaxHP; // HP actual es igual a la del MaxHP.

        rb2D = GetComponent<Rigidbody2D>(); // Asigna el rigidbody que se uso en el enemigo.
        transform.position = new Vector2(transform.position.x, transform.position.y); // Movimiento estatico del enemigo.
        enemyDefeated = false; // Enemigo derrotado estatico.

        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform; // Busca el player con el tag y lo asigna.

        // The bar ends at actualHP / MaxHP, which is 1 here because actualHP was just set to
        // MaxHP. If MaxHP is 0 the ratio is NaN.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;

        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        // actualState is the target that EnemyHPController moves the bar toward every physics
        // step.
        RefreshHP(actualHP / MaxHP);
    }
    private void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        // Distance from the player, measured from the rigidbody. Every range check in this step
        // compares against it.
        playerPos = Vector2.Distance(player.position, rb2D.position);
        if(EnemyOnKnockBack == true)
        {
            enemySpeed = 0f;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3.5f;
        }

        

        // The chase uses the speed picked by the knockback check above. It pauses while knocked
        // back, while an attack is running, or when PlayerScript.ToEvent is not 0. The rangeClose
        // check below changes enemySpeed only after the move has been made.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 p = new Vector2(player.position.x, player.position.y);
            // MoveTowards never overshoots. At 3.5 speed and a 0.02 s fixed step, the enemy moves
            // at most 0.07 units per step.
            Vector2 pos = Vector2.MoveTowards(rb2D.position, p, enemySpeed * Time.deltaTime); // Persecucion al jugador.

            rb2D.MovePosition(pos);
            
        }
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 3.5f;
        }

        // At exactly rangeAttack, or when ToEvent is nonzero inside the range, none of the
        // branches below may match. In that case OnRange keeps its previous value.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0) // Rango para que pueda atacar/shot al player.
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




        // With equal x neither branch runs, so the facing and the canvas scale stay as they were.
        if (player.position.x < transform.position.x) // Mirar a la posicion del lado del Player.
        {
            transform.localScale = new Vector3(1, 1, 1); // Enemigo mirando a la izquierda.
            faceLeft = true;

            // The canvas x scale always has the opposite sign to the body's x scale.
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1); // Enemigo mirando a la derecha.
            faceLeft = false;

            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }


        Attacking();
       // A new coroutine starts every physics step. Only runs that begin while i is 0 advance it;
       // the rest end at once.
       StartCoroutine(RandomizeDrop());
       
        Random.Range(0,RandomDrop.Length);
    }

    void Attacking()
    {
        // Attack stays true for 3 s, which limits this to one volley per 3 s.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;

            // One projectile now and a second 0.5 s later from the same spawn point.
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack());
        }
    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// Movement is released after 0.5 s. The next attack is allowed after 3 s in total.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }


    /// <summary>
    /// Cycles i from 0 to 1 after 1 s, to 2 after 1 more s, and back to 0 after 2 more s. An orb
    /// drops only if defeat happens while i is 2.
    /// </summary>
    IEnumerator RandomizeDrop()        // DropRecovery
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


    void OnTriggerEnter2D(Collider2D col)       // Detector de colision del enemigo al tocar una bala.
    {
        // Gatling hits are gated by EnemyKnockBack, which stays true for 0.3 s. Every other tag is
        // gated by EnemyOnKnockBack, which clears after 0.1 s. So gatling fire lands at most once
        // per 0.3 s.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {

            // Gatling particles spawn at the bullet itself. The other tags spawn them at
            // PointImpact.
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            // Damage must come before CheckHP, which reads the lowered actualHP.
            DownHP();// Descontara el HP segun el DownHP.
            CheckHP();// Revisara la condicion segun el CheckHP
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
        if (col.tag == "Player")
        {
            if (PlayerScript.OnHG != 0) // Si el jugador agarra el enemigo.
            {
            
            }
        }
    }
    public void DownHP()
    {
        // PLDamage = PLD * 2 + 0.5, so at level 5 a hit removes 10.5 HP.
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        // Grenade and splash damage are flat and do not scale with the player level.
        actualHP -= 30;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        // The lettered bullets add a fixed bonus on top of PLDamage. At level 5 BulletB removes
        // 10.5 + 10 = 20.5.
        actualHP -= PLDamage + 10;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 6;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 7;
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        // When HP reaches 0 or less, removal is delayed 0.1 s. Otherwise the damage sound plays;
        // it never plays on the killing hit.
        enemyDefeated = false;
        if (actualHP <= 0)
        {

            Invoke("EnemyDefeat", 0.1f);
        } // Condicion para destruir el enemigo.
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        } // Si el enemigo recibe daño se va a ejecutar el sonido de daño.

    }

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    void EnemyHPController()
    {
        // The step is deltaTime * 100, which is 2 with a 0.02 s fixed step. Because the bar range
        // is 0 to 1, the bar reaches its target in one step.
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        }
        // HP is clamped to 0..MaxHP only here, after the bar target was already set. A negative HP
        // from the killing hit gives a negative target, and fillAmount clamps it.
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
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb drops only when the RandomizeDrop cycle is at 2. The recovery item drops only
        // when DropRecovery is exactly 1.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Each defeat grants 22 experience and 40 score.
        PlayerScript.PlayerExp += 22f;
        PlayerScript.Score += 40f;
    }

    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel; // Esto la sacamos del Player.
        // Example: at level 10, PLDamage = 10 * 2 + 1 - 0.5 = 20.5.
        PLDamage = (PLD * 2) + 1 - 0.5f;

        if (PlayerScript.PlayerLevel == 5)
        {
            // Level 5 gives (10.5 + 0.5) * 3 + 35 = 68 HP, and level 10 gives 98. At any other
            // level MaxHP keeps its serialized value.
            MaxHP = ((PLDamage + 0.5f) * 3) + 35;
         }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 35;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 35;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 35;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 3) + 35;
        }

    }

    /// <summary>
    /// EnemyOnKnockBack lasts 0.1 s and stops the chase. EnemyKnockBack lasts 0.3 s in total and
    /// gates only gatling hits.
    /// </summary>
    IEnumerator OutOfKnockBack() // Tiempo de 'Lag' del knockba del enemigo.
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);

        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);

        EnemyKnockBack = false;
    }

    IEnumerator ChangeColorEnemy()
    {
        // A blue value of 1 / 1.5 tints the sprite yellow for 0.1 s. Alpha about 0.7 follows for
        // 0.1 s, then full white. Overlapping hits restart the sequence.
        Color newColor = new Color(1f, 1f, 1f / 1.5f, 1f);
        spriteRenderer.color = newColor;
        yield return new WaitForSeconds(0.1f);

        Color FirstColor = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = FirstColor;
        yield return new WaitForSeconds(0.1f);

        Color EndColor = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = EndColor;
    }


    /// <summary>
    /// Shows rangeVision, rangeClose and rangeAttack. rangePersecution, which drives the chase, is
    /// not drawn.
    /// </summary>
    void OnDrawGizmos()  // Este es el Gizmo que nos ayuda a calcular la vista y todo eso, ya lo he explicado antes en el metodo.
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
