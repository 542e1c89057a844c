using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Same enemy as E07A6Script, but damage and max HP scale with the player's level; its static flags
/// are separate from E07A6Script's.
/// </summary>
public class E07A7Script : MonoBehaviour
{
    //OBJETOS
    public SpriteRenderer spriteRenderer;  //cambiar color enemigo
    public Animator animator; //animator del enemigo
    public Rigidbody2D rb2D; //Cuerpo rígido  en 2D del enemigo
    public Collider2D colaider;
    private Transform player;

    //impact drop recovery
    private int i = 0; //contador del random
    public float DropRecovery;
    public float[] RandomDrop; //lista para el random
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

    /// <summary>
    /// Unlike E07A6Script, this one does not touch StageTimeScript.NoEnemiesOnField.
    /// </summary>
    private void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP is set, since it sets both MaxHP and PLDamage, which the damage
        // methods read.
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

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Fires only while the player is within rangeAttack, no shot is on cooldown and
        // PlayerScript.ToEvent is 0.
        if (playerPos <= rangeAttack && !Attack && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }
        // Only the left-facing case sets scale; equal x leaves the previous state.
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
        // in effect one cycle of 4 seconds runs.
        StartCoroutine(RandomizeDrop());
        // The index is only stored in test; RandomDrop values are never read.
        int rdm = Random.Range(0, RandomDrop.Length); //aqui esta el random de la lista de numeros RandomDrop
        test = rdm;
    }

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
    /// Steps i through 0, 1, 2 over 4 seconds; an orb drops only if defeat lands in the 2-second
    /// window where i is 2.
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
    /// The gatling branch is gated by the 0.3 s EnemyKnockBack window and spawns particles at the
    /// bullet; the others use the 0.1 s window and PointImpact.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            GameObject Hit = Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation); //instancia particulas del personaje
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
    /// Base hit equals PLDamage, so for level 1 it is 2.5 against a MaxHP of 21.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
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

    /// <summary>
    /// Tags B to E add a fixed bonus to the level-based damage; Grenade and Splash stay flat.
    /// </summary>
    public void DownHPb()
    {
        actualHP -= PLDamage + 7;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 6;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// PLDamage = 2 × level + 0.5, and MaxHP = 2 × (PLDamage + 0.5) + 15 = 4 × level + 17 in every
    /// level band. Level 10 gives PLDamage 20.5 and MaxHP 57, so a base bullet needs 3 hits.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1 - 0.5f;
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
        if (PlayerScript.PlayerLevel >= 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
    }

    /// <summary>
    /// Defeat runs 0.1 s later, so hits in that delay can queue further EnemyDefeat calls.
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

    public void RefreshHP(float healthPercentage) //refrescar la barra de vida del personaje
    {
        
        actualState = healthPercentage;
    }

    /// <summary>
    /// With speed 100 the bar reaches its target in one step; actualHP is clamped only here, after
    /// the damage.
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
    /// Destroy takes effect at the end of the frame, so the drops and rewards below still happen.
    /// </summary>
    public void EnemyDefeat() //enemigo derrotado
    {
        Destroy(gameObject); //destruye el objeto enemigo
        GameObject Def = Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation); //instancia particulas de derrota de enemigos

        if (i == 2)
        {
            GameObject orbe = Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (DropRecovery == 1)
        {
            GameObject rec = Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Rewards go to PlayerExp and Score, not the LevelExp and LevelPoints used by E07A6Script.
        PlayerScript.PlayerExp += 15; //exp por derrotar al enemigo
        PlayerScript.Score += 12; //puntos por derrotar al enemigo
    }

    /// <summary>
    /// EnemyOnKnockBack blocks most bullets for 0.1 s; EnemyKnockBack blocks gatling bullets for
    /// 0.3 s.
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
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
