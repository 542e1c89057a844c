using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Same behaviour as E03A2Script, with identical ranges, damage values and rewards. Its static
/// flags are separate from E03A2's.
/// </summary>
public class E03A3Script : MonoBehaviour
{
    //Vars
    public float enemySpeed = 4.5f; //Velocidad a la que se mueve
    public float rangeVision = 6f; //Define el rango para ver al jugador
    public float rangeClose = 1f; //Define el rango para estar en movimiento sin animacion
    public float rangeShoot = 1.5f; //Define el rango para estar en animacion sin movimiento
    public float rangeAttack = 2.5f; //Define el rango para atacar al jugador
    public float rangePersecution = 5f; //Define el rango para empezar a perseguir al jugador
    private Transform player; //Variable para detectar al jugador
    private float inicialSpeed = 2f; //Velocidad inicial
    private float speed = 100f; //Velocidad a la que se mueve la barra de vida
    public SpriteRenderer spriteRenderer; //Referencia al sprite renderer del enemigo
    public Animator animator; //Referencia al animador del enemigo
    public Rigidbody2D rb2D; //Referencia al Rigidbody2D del enemigo
    public Collider2D colaider; //Referencia al Collider2D del enemigo
    public float actualHP; //Vida actual del enemigo
    public float MaxHP; //Vida maxima del enemigo
    private int i; //Variable para seleccionar el item que droppea el enemigo
    public float DropRecovery; //Variable para saber si el enemigo dropeara items
    public float[] RandomDrop; //Variable para randomizar el item que da el enemigo
    public float playerPos; //variable para rangos

    //Booleans
    public static bool faceLeft; //Bool que detecta si el personaje mira a la izquierda
    public bool OnRange; //Bool que detecta si el enemigo entro en rango para atacar al jugador
    public bool Attack; //Bool que detecta si el enemigo esta atacando o no
    public static bool enemyDefeated; //Bool que detecta si el enemigo fue derrotado
    public bool EnemyOnKnockBack; //Bool que detecta si el enemigo fue golpeado y pasa a estar KnockBackeado
    public bool EnemyKnockBack; //Bool que detecta si el enemigo esta en rango de KnockBack
    public bool CanMove; //Bool que detecta si el enemigo puede moverse

    //Objects
    public Transform EnDefPartic; //Ubicacion de las particulas del enemigo derrotado
    public Transform PointImpact; //Ubicacion de la particula de Hit
    public Transform SpawnOrbe; //Transform del orbe que spawnea
    public Transform ProjectilSpawn; //ubicacion del proyectil para spawnearse
    public Transform SpawnDropRecovery;// ubicacion del dropRecovery
    public GameObject EnemyDefeatParticlesPrefab; //Referencia de las particulas del enemigo derrotado
    public GameObject HitParticlesPrefab; //Referencia de las particulas del impacto
    public GameObject OrbePrefab; //Referencia del orbe que dropea el enemigo
    public GameObject ProjectilPrefab;//Referencia al proyectil
    public GameObject DropRecoveryPrefab; //Referencia del dropRecovery
    public AudioSource audioSource;//diferente lugar reproductor de efectos de sonido
    public AudioClip soundDamage;//Sonido de daño al enemigo
    private Transform colPos;
    public float PLD; //Player level for damage
    public float PLDamage; //Player level new damage

    //Canvas
    public Image EnemyHPBarr; //Barra de vida del enemigo
    public Text EnemyMaxHPtext; //Texto de la vida del enemigo
    private float actualState; //Estado actual en el que se encuentra la barra de vida
    public Transform CanvasPos; //Posicion del Canvas del enemigo
    public GameObject CanvasE; //Referencia al Canvas del Enemigo

    //MonoBehaviour Functions
    void Start()
    {
        // Counts this enemy as on the field. EnemyDefeat subtracts it again, so the two must stay
        // paired.
        StageTimeScript.NoEnemiesOnField += 1;
        // Disables collisions between layers 9 and 10 for the whole physics world.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        PLD = PlayerScript.PlayerLevel;
        // MaxHP is only set for player levels 5, 10, 15, 20 and 25. At any other level it keeps
        // its inspector value.
        EnemyMaxHP();
        actualHP = MaxHP;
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
        EnemyHPBarr.fillAmount = (actualHP / MaxHP);
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // The player is in range only when no event is running. Inside range during an event,
        // OnRange keeps its previous value.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0f)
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
        // When the x positions are equal neither branch runs, so the facing stays as it was.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            // The canvas x scale is flipped opposite to the body's, so the health bar text never
            // appears mirrored.
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }
        Attacking();
        // Starts a coroutine every physics step. Only one that begins while i is 0 advances the 4
        // s cycle.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }
    /// <summary>
    /// Fires two projectiles 0.5 s apart, then blocks new volleys for 3 s via CanAttack.
    /// </summary>
    private void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            // These flags belong to this E03A3Script instance only.
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }
    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    IEnumerator CanAttack()
	{
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;

    }
    /// <summary>
    /// Cycles i through 0, 1 and 2 over 1 s, 1 s and 2 s. An orb drops only if the enemy dies while
    /// i is 2.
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
    private void OnTriggerEnter2D(Collider2D col)//Daño con las balas
    {
        // Gatling hits use the 0.3 s EnemyKnockBack gate, while the other tags use the 0.1 s
        // EnemyOnKnockBack gate.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            // The Gatling hit effect spawns at the bullet rather than at PointImpact.
            colPos = col.transform;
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
    /// Fixed damage per weapon. For example, at MaxHP 48 two 26-point hits give -4, which at or
    /// below 0 defeats the enemy.
    /// </summary>
    public void DownHP()
    {
        actualHP -= 26;
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPG()
    {
        actualHP -= 35;
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPS()
    {
        actualHP -= 20;
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPb()
    {
        actualHP -= 26;
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPc()
    {
        actualHP -= 35;
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPd()
    {
        actualHP -= 41;
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPe()
    {
        actualHP -= 48;
        RefreshHP(actualHP / MaxHP);

    }
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            // The 0.1 s delay lets the hit flash start first. A second lethal hit inside that
            // window schedules a second EnemyDefeat.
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
    /// Moves the bar toward the target at 100 units per second, in effect an instant jump, and
    /// clamps HP to between 0 and MaxHP.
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
    public void EnemyDefeat()
    {
        // Destroy is deferred until the end of the frame, so the particle, drop and reward lines
        // below still execute.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);//Instantiate ParticulasDelEnemigoDerrotado
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation); //Instanciate Orbe
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // These rewards and the enemy count decrement still run after Destroy, because destruction
        // only happens at the end of the frame.
        PlayerScript.PlayerExp += 18f; // Sumatorio de experiencia por eliminar un E03
        PlayerScript.Score += 20f; //Sumatorio de Score por eliminar un E03
        StageTimeScript.NoEnemiesOnField -= 1;
    }
    private void EnemyMaxHP()
    {
        if (PlayerScript.PlayerLevel == 5f)
        {
            MaxHP = 22f;
        }
        if (PlayerScript.PlayerLevel == 10f)
        {
            MaxHP = 27f;
        }
        if (PlayerScript.PlayerLevel == 15f)
        {
            MaxHP = 32f;
        }
        if (PlayerScript.PlayerLevel == 20f)
        {
            MaxHP = 42f;
        }
        if (PlayerScript.PlayerLevel == 25f)
        {
            MaxHP = 48f;
        }
    }
    /// <summary>
    /// Hit immunity of 0.1 s, or 0.3 s for Gatling. The flags belong to this instance, so it
    /// applies to this enemy only.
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
    /// A flash that goes yellowish, then semi-transparent, then opaque white, each step lasting 0.1
    /// s.
    /// </summary>
    IEnumerator ChangeColorEnemy() //Metodo IEnumerator para Cambiar del color del enemigo cuando lo impactan los disparos
    {
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
