using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//This script has been commented as explanation of the operations performed in it.
//Este script a sido comentado como explicacion de las operaciones realizadas en el mismo
//The most important part is on EnemyMaxMHP, CheckHP, EnemyDefeat and Attacking

public class E06C7V2Script : MonoBehaviour
//Visual Components
{

    //Sprite
    public SpriteRenderer spriteRenderer;

    //Animator
    public Animator animator;

    //Rigidbody2D
    public Rigidbody2D rb2D;

    //Box Collider
    public Collider2D colaider;

    //Positions
    private Transform player;

    private int i;

    //Drop variables
    public float DropRecovery;

    public float[] RandomDrop;

    //Rango de vision,cercania y ataque
    public float rangeVision = 5f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;

    //Velocidad de persecucion
    private float inicialSpeed = 2f;

    private float speed = 100f;

    public float playerPos;

    /// <summary>
    /// faceLeft is static, so every instance of this class reads and writes the same value; Attack
    /// and the knockback flags belong to each enemy.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;

    public bool Attack;

    //Enemy status
    public float actualHP; //Para saber si el enemigo ha sido derrotado

    public float MaxHP; //Maxima cantidad de vida que el enemigo puede tener

    //Transform positions
    public Transform EnDefPartic;

    public Transform PointImpact;

    public Transform SpawnOrbe;

    public Transform ProjectilSpawn;

    public Transform SpawnDropRecovery;

    //Cada Prefab que sera utilizado como particulas efecto o como gameobject
    public GameObject EnemyDefeatParticlesPrefab;

    public GameObject HitParticlesPrefab;

    public GameObject OrbePrefab;

    public GameObject ProjectilPrefab;

    public GameObject DropRecoveryPrefab;

    public static bool enemyDefeated;

    public bool EnemyOnKnockBack;

    public bool EnemyKnockBack;

    //Sound
    public AudioSource audioSource;

    public AudioClip soundDamage;

    //Colisión con proyectiles del player
    private Transform colPos;

    //Variables de ataque

    //Nivel de ataque del player
    public float PLD;
    //Daño que el player infringe al enemigo
    public float PLDamage;

    //Variables para Canvas
    public Image EnemyHPBarr;

    public Text EnemyMaxHPtext;

    private float actualState;

    public Transform CanvasPos; //Posición del canvas don de aparece EnemyHP y EnemyMaxHP

    public GameObject CanvasE;

    public float test;
    private void Start()
    //Start se utiliza para asignar valores al inicio de cada acceso a un stage o escena. Ej: GemaMorada
    //Tambien se pueden asignar otros valores que si se quieren reasignar por fuera del start
    //Se creo FixedUpdate para resolver los comportamientos de fisica del player
    {
        PLD = PlayerScript.PlayerLevel; //Llama a la variable PlayerLevel desde el PlayerScript
        EnemyMaxHP();
        Physics2D.IgnoreLayerCollision(9, 10, true); //Se utiliza para ignorar la colisión de determinados Layers
        actualHP = MaxHP; //La vida actual es igual a la vida máxima
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>(); //Para no reasignar el rigidbody2D en todo el script
        transform.position = new Vector2(transform.position.x, transform.position.y);
        //Se utiliza para inicializar variables por fuera del FixedUpdate
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;//Transformando un gameobject en un componente
    }

    private void FixedUpdate()

    // FixedUpdate se utilizo para resolver los metodos de fisica repetitivamente. Ej: Rigidbody2D
    {
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Fires only while the player is within rangeAttack, no cooldown is running,
        // PlayerScript.ToEvent is 0 and the player is on its left, so a player to the right is
        // never shot at.
        if (playerPos < rangeAttack && !Attack && PlayerScript.ToEvent == 0 && player.position.x < transform.position.x)
        {
            Attacking();
        }

        // When both x positions are equal neither branch runs and faceLeft keeps its previous
        // value.
        if (player.position.x < transform.position.x)
        {
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            faceLeft = false;
        }

        // A new RandomizeDrop is started here and again below on every physics step. Runs started
        // while i is not 0 end at once.
        StartCoroutine(RandomizeDrop());

        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        StartCoroutine(RandomizeDrop());

        // The int overload of Random.Range excludes the upper bound, so test is in 0 to
        // RandomDrop.Length - 1. test can only be 1, which gives the recovery drop, when
        // RandomDrop has at least two entries. With an empty array test is 0.
        var randDrop = Random.Range(0, RandomDrop.Length);
        test = randDrop;
    }
    private void Attacking()
    {
        // Setting Attack before spawning blocks further shots until CanAttack clears it.
        Attack = true;
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }
    IEnumerator CanAttack()
    {
        // This sets a 2 second cooldown between projectiles.
        yield return new WaitForSeconds(2f);
        Attack = false;
    }
    IEnumerator RandomizeDrop()
    {
        // i steps 0 to 1 after 1 s, 1 to 2 after another 1 s, and back to 0 after 2 s more.
        // EnemyDefeat drops an orb only when i is 2 at that moment.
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
    //Colisión con Bullet de player
    {
        if (col.tag == "BulletGatlingun") //Cuando el Tag es BulletGatlingun, el enemigo perderá vida
        {
            // Hits that arrive within 0.1 s of the last accepted hit are ignored, because
            // OutOfKnockBack holds EnemyOnKnockBack for that long.
            if (!EnemyOnKnockBack)
            {
                colPos = col.transform;

                Instantiate(HitParticlesPrefab, col.transform.position, col.transform.rotation); //Para agregar Particles cuando el enemigo reciba ataques del player
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
                //Para que el enemigo sea un poco invulnerable
            }

        }
        if (col.tag == "Player")
        {
            if (PlayerScript.OnHG == 0)
            {

            }
        }
    }
    public void DownHP()
    //Quita vida al enemigo.
    {
        // Each accepted hit removes PLDamage, a value that depends only on the player level read
        // in Start.
        actualHP -= PLDamage;
        // The ratio can fall below 0 on the final hit. EnemyHPController clamps actualHP but
        // leaves actualState as it is.
        RefreshHP(actualHP / MaxHP);
    }
    public void CheckHP()
    //Compración de vida para destruir al enemigo
    {

        enemyDefeated = false;
        if (actualHP <= 0)
        {
            // Defeat is delayed by 0.1 s, so hits in that window can call Invoke again.
            Invoke("EnemyDefeat", 0.1f);
        }
        else //Para que reproduzca sonido cuando el enemigo es atacado
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    public void RefreshHP(float healthPercentage)
    //Actualiza los valores de actualState con los datos del jugador
    {
        actualState = healthPercentage;
    }
    void EnemyHPController()
    //Movimiento de la barra de vida
    {
        // Time.deltaTime in FixedUpdate is the fixed step, so with speed 100 a 0.02 s step moves
        // the bar by 2. Since fill runs from 0 to 1, it reaches the target in one step.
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
    //Método para destruir al enemigo
    {
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // test is the value rolled on the last physics step.
        if (test == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Players at level 25 or higher get 25 exp and 29 points. Lower levels get 18 exp and 15
        // points.
        if (PlayerScript.PlayerLevel >= 25f)
        {
            PlayerScript.LevelExp = PlayerScript.LevelExp + 25f;
            PlayerScript.LevelPoints = PlayerScript.LevelPoints + 29f;
        }
        if (PlayerScript.PlayerLevel < 25f)
        {
            PlayerScript.LevelExp = PlayerScript.LevelExp + 18f;
            PlayerScript.LevelPoints = PlayerScript.LevelPoints + 15f;
        }
        if (GameStatusScript.OnStage == 1f)
        {
            Stage0Script.E07InStage = 1;
        }
    }
    void EnemyMaxHP()

    {
        PLD = PlayerScript.PlayerLevel;
        // PLDamage = 2 * level - 0.5. At level 1 it is 1.5, at level 5 it is 9.5, and at level 25
        // it is 49.5.
        PLDamage = 0.5f + PLD * 2f - 1f;

        // Each band sets MaxHP to (PLDamage + 0.5) * factor + 2. Level 1 gives 2 * 25 + 2 = 52,
        // which takes 35 hits of 1.5. Level 5 gives 10 * 20 + 2 = 202. Level 25 gives 50 * 12 + 2
        // = 602.
        if (PlayerScript.PlayerLevel < 5f)
        {

            MaxHP = (PLDamage + 0.5f) * 25f + 2f;
        }

        if(PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 10f)
        {
            MaxHP = (PLDamage + 0.5f) * 20f + 2f;
        }
        if(PlayerScript.PlayerLevel >= 10f && PlayerScript.PlayerLevel < 15f)
        {
            MaxHP = (PLDamage + 0.5f) * 18f + 2f;
        }
        if(PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            MaxHP = (PLDamage + 0.5f) * 15f + 2f;
        }
        if(PlayerScript.PlayerLevel >= 20f && PlayerScript.PlayerLevel < 25f)
        {
            MaxHP = (PLDamage + 0.5f) * 14f + 2f;
        }
        if(PlayerScript.PlayerLevel >= 25f)
        {
            MaxHP = (PLDamage + 0.5f) * 12f + 2f;
        }
    }
    IEnumerator OutOfKnockBack()
    //Corrutina de Out of KnockBack y daño
    //Pasa de knockback a normal
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        // EnemyOnKnockBack gates damage for 0.1 s. EnemyKnockBack stays set for 0.3 s in total.
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }
    IEnumerator ChangeColorEnemy()
    //Corrutina para cambiar de color al recibir ataques del player
    {
        // The flash runs as a tint for 0.1 s, then partial alpha for 0.1 s, then plain white. A
        // new hit during the flash starts another run alongside it.
        Color c = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = c;
        yield return new WaitForSeconds(0.1f);
        Color c2 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = c2;
        yield return new WaitForSeconds(0.1f);
        Color c3 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = c3;
    }



    void OnDrawGizmos()
    //Para visualizar las distintas distancias en modo Scene
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
