using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ranged enemy that fires a projectile when the player is within rangeAttack, takes fixed damage
/// per bullet tag, and drops rewards on defeat; only faceLeft and enemyDefeated are static, shared by
/// every instance of this class.
/// </summary>
public class E07A6Script : MonoBehaviour
{
    //OBJETOS
    public SpriteRenderer spriteRenderer;  //cambiar color enemigo
    public Animator animator; //animator del enemigo
    public Rigidbody2D rb2D; //Cuerpo rígido  en 2D del enemigo
    public Collider2D colaider;
    private Transform player;

    //impact drop recovery
    private int i = 0;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;

    //BOOLEANOS
    public static bool faceLeft; //si el enemigo mira hacia la izquierda
    public bool OnRange; //si el jugador está en el rango de ataque
    public bool Attack; //si enemigo está atancado
    public float actualHP; //hp actual del enemigo

    //TRANSFORMES
    public Transform EnDefPartic; //enemy defeat particles position
    public Transform PointImpact; //punto de impacto
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn; //spawn del rayo
    public Transform SpawnDropRecovery;

    //OBJETOS PREFABS
    //prefab de particulas de derrota del enemigo
    public GameObject EnemyDefeatParticlesPrefab;
    //prefab de partículas de impacto
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;

    public static bool enemyDefeated;  //enemigo derrotado
    public bool EnemyOnKnockBack; //El enemigo está en retroceso
    public bool EnemyKnockBack; //True de que está siendo recativo

    //AUDIO
    public AudioSource audioSource; //fuente del audio
    public AudioClip soundDamage; //sonido del enemigo al daño

    //TAMAÑOS
    public float rangeVision = 6f; //rango de visión
    public float rangeClose = 1f; //rango cercano
    public float rangeAttack = 2f; //rango de ataque
    public float MaxHP = 29f; //hp máximo del enemigo
    private float inicialSpeed = 2f;
    private float speed = 100f; //velocidad de la barra de vida

    private Transform colPos;
    public float PLD; //player damage
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    public float test;

    private void Start()
    {
        // Counted up here and down only in EnemyDefeat, so an enemy destroyed another way leaves
        // the count one too high.
        StageTimeScript.NoEnemiesOnField++;

        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        // Turns off collisions between layers 9 and 10 for the whole physics world, not only for
        // this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false; //el enemigo no está derrotado
        EnemyOnKnockBack = false; //El enemigo no está siendo derrotado
        EnemyKnockBack = false;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        // Copying the current fill and moving toward it changes nothing; the fill is set outright
        // a few lines below.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        //poner lleno al iniciar del juego o escena que esta presente
        EnemyHPBarr.fillAmount = 1;
        // At start actualHP equals MaxHP, so this is always 1 and the bar begins full.
        EnemyHPBarr.fillAmount = actualHP / MaxHP; //calcula la barra proporcionalmente
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        // Keeps the health canvas one unit above CanvasPos every physics step, so it follows the
        // enemy.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x,CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Fires only while the player is within rangeAttack, no shot is on cooldown and
        // PlayerScript.ToEvent is 0; Attack stays true for 2 seconds after each shot.
        if (playerPos <= rangeAttack && !Attack && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }
        // Only the left-facing case sets scale; facing right just clears the flag, and equal x
        // leaves the previous state.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            faceLeft = false;
        }
        // A new coroutine starts every physics step; while i is not 0 the new ones end at once, so
        // in practice one cycle runs at a time: i is 1 after 1 s, 2 after 2 s, back to 0 after 4
        // s.
        StartCoroutine(RandomizeDrop());
        // The index is only stored in test for display; RandomDrop values are never read, and an
        // empty array gives 0.
        int rdm = Random.Range(0, RandomDrop.Length); //aqui esta el random de la lista de numeros RandomDrop
        test = rdm;
    }

    /// <summary>
    /// Sets Attack before spawning so FixedUpdate cannot fire again until CanAttack clears it.
    /// </summary>
    private void Attacking()
    {
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        GameObject rayo = Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }
    /// <summary>
    /// Steps i through 0, 1, 2 over 4 seconds; EnemyDefeat drops an orb only if defeat lands in the
    /// 2-second window where i is 2.
    /// </summary>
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

    /// <summary>
    /// Each tag is checked on its own, so one trigger enters only the branch for its tag; the
    /// gatling branch is gated by the longer EnemyKnockBack window, the others by EnemyOnKnockBack.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling hits spawn particles at the bullet, not at PointImpact, and are ignored for 0.3
        // s after any hit instead of 0.1 s.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            GameObject Hit = Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation); //instancia particulas del personaje
            // HP drops before CheckHP so the defeat test sees the new value.
            DownHP();
            CheckHP(); //verificando hp
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy()); //inicia la courotina de cambio de color de enemigo
        }
        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            GameObject Hit = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //instancia particulas del personaje
            DownHP();
            CheckHP(); //verificando hp
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy()); //inicia la courotina de cambio de color de enemigo
        }
        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            GameObject Hit = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //instancia particulas del personaje
            DownHPb();
            CheckHP(); //verificando hp
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy()); //inicia la courotina de cambio de color de enemigo
        }
        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            GameObject Hit = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //instancia particulas del personaje
            DownHPc();
            CheckHP(); //verificando hp
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy()); //inicia la courotina de cambio de color de enemigo
        }
        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            GameObject Hit = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //instancia particulas del personaje
            DownHPd();
            CheckHP(); //verificando hp
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy()); //inicia la courotina de cambio de color de enemigo
        }
        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            GameObject Hit = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //instancia particulas del personaje
            DownHPe();
            CheckHP(); //verificando hp
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy()); //inicia la courotina de cambio de color de enemigo
        }
        if (col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            GameObject Hit = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //instancia particulas del personaje
            DownHPG();
            CheckHP(); //verificando hp
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy()); //inicia la courotina de cambio de color de enemigo
        }
        if (col.tag == "Splash" && !EnemyOnKnockBack)
        {
            GameObject Hit = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); //instancia particulas del personaje
            DownHPS();
            CheckHP(); //verificando hp
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy()); //inicia la courotina de cambio de color de enemigo
        }
    }

    /// <summary>
    /// Damage is fixed, not scaled by level; with the lowest MaxHP of 36, two hits of 18 defeat the
    /// enemy.
    /// </summary>
    public void DownHP()
    {
        actualHP -= 18;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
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
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= 34;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= 39;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= 45;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Picks MaxHP from the player's level in steps of 5; level 12, for example, gives 39. The
    /// field default of 29 is always replaced.
    /// </summary>
    private void EnemyMaxHP()
    {
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = 36;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel <10)
        {
            MaxHP = 37;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel <15)
        {
            MaxHP = 39;
        }
        if (PlayerScript.PlayerLevel >=15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = 42;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = 47;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = 49;
        }
    }

    /// <summary>
    /// Defeat runs 0.1 s later, so hits in that delay can queue further EnemyDefeat calls until the
    /// object is gone.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false; //enemigo no derrotado
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
            //destruye el objet enemigo
        }
        else //si no ejecuta el sonido de ataque
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }

    }

    /// <summary>
    /// Only sets the target; EnemyHPController moves the bar toward it each physics step.
    /// </summary>
    public void RefreshHP(float healthPercentage) //refrescar la barra de vida del personaje
    {
        
        actualState = healthPercentage;
    }

    /// <summary>
    /// With speed 100 the step is far larger than the 0 to 1 fill range, so the bar jumps to the
    /// target in one step.
    /// </summary>
    private void EnemyHPController() 
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        // Clamping happens here, after the damage, so actualHP can be negative for a short while,
        // and the bar target can be below 0.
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
    /// Destroy takes effect at the end of the frame, so the rest of this method still runs and can
    /// still read the transforms.
    /// </summary>
    public void EnemyDefeat() //enemigo derrotado
    {
        Destroy(gameObject); //destruye el objeto enemigo
        GameObject Def = Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation); //instancia particulas de derrota de enemigos

        if (i == 2)
        {
            GameObject orbe = Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // DropRecovery is never set in this class, so the recovery drop depends on its inspector
        // value being exactly 1.
        if (DropRecovery == 1)
        {
            GameObject rec = Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.LevelExp += 15; //exp por derrotar al enemigo
        PlayerScript.LevelPoints += 12; //puntos por derrotar al enemigo
        StageTimeScript.NoEnemiesOnField--;
    }

    /// <summary>
    /// EnemyOnKnockBack blocks most bullets for 0.1 s; EnemyKnockBack blocks gatling bullets for
    /// 0.3 s in total.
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
    /// Flash on hit: yellow tint for 0.1 s, then partly transparent for 0.1 s, then back to normal.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color color;

        color = new Color(1, 1, 0.6666667f, 1);
        spriteRenderer.color = color;
        yield return new WaitForSeconds(0.1f);

        color = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = color;
        yield return new WaitForSeconds(0.1f);

        color = new Color(1, 1, 1, 1);
        spriteRenderer.color = color;
    }
    /// <summary>
    /// Only rangeAttack is used in logic; the other two circles are drawn for reference in the
    /// editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
