/*
 * Drives an enemy that never moves its rigidbody; it only turns toward the player and fires when
 * the player is within rangeAttack, with a 2 s wait between shots. EnemyMaxHP derives PLDamage
 * from the player level and sets MaxHP from it, and most bullet tags subtract PLDamage plus a
 * fixed bonus. OnTriggerEnter2D feeds the DownHP family, and CheckHP schedules EnemyDefeat at zero
 * HP. RefreshHP hands the target fill to EnemyHPController through actualState, and coroutines
 * time the knockback windows and the hit flash.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E03CV3AScript : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    private Transform player;
    /// <summary>
    /// RandomizeDrop cycles this through 0, 1 and 2; EnemyDefeat spawns an orb only if it is 2 at
    /// that moment.
    /// </summary>
    private int i;

    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;

    public float DropRecovery;
    public float[] RandomDrop;

    /// <summary>
    /// Distance to the player in world units.
    /// </summary>
    public float playerPos;

    /// <summary>
    /// Static, so every instance of this class shares it and the last one to update decides its
    /// value.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    /// <summary>
    /// EnemyMaxHP replaces this only at levels 5, 10, 15, 20 and 25; at any other level the
    /// inspector value stays.
    /// </summary>
    public float MaxHP = 25f;
    public float actualHP;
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

    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public AudioSource     audioSource;
    public AudioClip        soundDamage;

    private Transform colPos;
    
    // Barra de HP --------------------------------------------------
    public float        PLD;
    /// <summary>
    /// Set by EnemyMaxHP to 2 * level + 0.5, for example 10.5 at level 5.
    /// </summary>
    public float        PLDamage;
    public Image        EnemyHPBarr;                                // Barra HP
    public Text         EnemyMaxHPtext;                             // HP maximo
    private float       actualState;
    private float       inicialSpeed = 2f;
    private float       speed = 100f;
    public Transform    CanvasPos;
    public GameObject   CanvasE;

    // ----------------------------------------------------------------------

    private void Start()
    {
        // Turns off collisions between physics layers 9 and 10 for every object on those layers.
        Physics2D.IgnoreLayerCollision(9, 10, true);

            PLD = PlayerScript.PlayerLevel;
            // Must run before actualHP is copied from MaxHP.
            EnemyMaxHP();
        actualHP = MaxHP;


        rb2D = GetComponent<Rigidbody2D>();
        // Sirve para ajustar posicion inicial
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;

        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;

        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);

            // Runs a second time after actualHP was set; with the player level unchanged it yields
            // the same MaxHP and PLDamage.
            EnemyMaxHP();

    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", true);

            EnemyMaxHPtext.text = MaxHP.ToString();
            EnemyHPController();

            CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // Measured from the rigidbody position.
        playerPos = Vector2.Distance(player.position, rb2D.position);


        // Attack stays true for 2 s after each shot, so this fires at most once per 2 s while the
        // player is in range.
        if (playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 0)
        {
            
            Attacking();
        }

        //FACE TARGET
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;

            CanvasE.transform.localScale =  new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;

            CanvasE.transform.localScale =  new Vector3(-0.2f, 0.2f, 1f);
        }

        // A new RandomizeDrop instance starts on every physics step; any instance that finds i
        // nonzero ends at once.
        StartCoroutine(RandomizeDrop());
            // Declares a local i that hides the field for the rest of this method, so the field
            // EnemyDefeat reads is unchanged. Random.Range with int arguments excludes the upper
            // bound and returns 0 for an empty array.
            int i = Random.Range(0, RandomDrop.Length);
        
    }


    // Metodos de uso del script ----------------------------------------------------

    // Metodo de ataque
    private void Attacking()
    {
        Attack = true;
        // Plays the attack animation through a trigger, while the projectile spawns at
        // ProjectilSpawn in the same step.
        animator.SetTrigger("E07ATrigger");

            GameObject Hgr = Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);


        StartCoroutine(CanAttack());
    }

    /// <summary>
    /// The next shot is allowed 2 s after firing; each enemy keeps its own Attack flag.
    /// </summary>
    IEnumerator CanAttack()
    {
        
        yield return new WaitForSeconds(2);
        Attack = false;
    }
    
    // Corrutina que elige al azar el item a soltar -----------------------------------
    IEnumerator RandomizeDrop()
    {
        // One pass holds i at 0 for 1 s, then at 1 for 1 s, then at 2 for 2 s. A defeat during the
        // last 2 s of that cycle drops an orb.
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

    // ----------------------------------------------------------------------
    // Metodo llamado cuando recibe un trigger desde su collider

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Si el collider es el del disparo, se ejecuta
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

                DownHP();
                CheckHP();

                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
        }
        // Si el collider es el del disparo, se ejecuta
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
    public void DownHP()
    {
            // At level 10, PLDamage is 20.5 and MaxHP is 21 * 2 + 25 = 67. A Bullet hit removes
            // 20.5; two BulletB hits remove 71 and leave -4, so CheckHP schedules defeat.
            actualHP = actualHP - PLDamage;
            RefreshHP(actualHP / MaxHP);

    }
    public void DownHPG()
    {
            actualHP = actualHP - 35;
            RefreshHP(actualHP / MaxHP);

    }
    public void DownHPS()
    {
            actualHP = actualHP - 28;
            RefreshHP(actualHP / MaxHP);

    }
    public void DownHPb()
    {
            actualHP = actualHP - (PLDamage + 15);
            RefreshHP(actualHP / MaxHP);

    }
    public void DownHPc()
    {
            actualHP = actualHP - (PLDamage + 12);
            RefreshHP(actualHP / MaxHP);

    }
    public void DownHPd()
    {
            actualHP = actualHP - (PLDamage + 7);
            RefreshHP(actualHP / MaxHP);

    }
    public void DownHPe()
    {
            actualHP = actualHP - (PLDamage + 9);
            RefreshHP(actualHP / MaxHP);

    }
    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // EnemyDefeat is called by name through Invoke after 0.1 s; renaming it breaks the
            // call without a compile error.
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip=soundDamage;
            audioSource.Play();
        }

    }

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;

    }

    // Controlar relleno de vida de la barra --------------------------------------
    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Keeps actualHP within 0..MaxHP after the DownHP family has changed it.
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
        
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if(i==2)
        {
            Instantiate(OrbePrefab,   SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        

        // Grants 26 LevelExp and 20 LevelPoints.
        PlayerScript.LevelExp = PlayerScript.LevelExp + 26;
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 20;
    }

    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // Example at level 15: PLDamage = 30.5 and MaxHP = 31 * 2 + 15 = 77; at level 25: 50.5 and
        // 51 * 2 + 5 = 107.
        PLDamage = (((PLD*2)+1)-0.5f);

        if(PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage+0.5f)*2f)+25;
        }
        if(PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage+0.5f)*2f)+25;
        }
        if(PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage+0.5f)*2f)+15;
        }
        if(PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage+0.5f)*2f)+15;
        }
        if(PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage+0.5f)*2f)+5;
        }
    }
    /// <summary>
    /// Timeline after a hit: both flags are set, EnemyOnKnockBack clears at 0.1 s and
    /// EnemyKnockBack clears at 0.3 s.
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

    IEnumerator ChangeColorEnemy()
    {
        // Hit flash: a yellow tint, then white at about 70% alpha, then plain white after 0.2 s.
        Color colorPajaro = new Color(1, 1, 0.6666667f, 1);

        spriteRenderer.color = colorPajaro;

        yield return new WaitForSeconds(0.1f);

        Color colorPajaro2 = new Color(1, 1, 1, 0.7058824f);

        spriteRenderer.color = colorPajaro2;

        yield return new WaitForSeconds(0.1f);

        Color colorPajaro3 = new Color(1, 1, 1, 1);

        spriteRenderer.color = colorPajaro3;
    }

    // Dibujar la zona de visión
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;


        // Editor-only rings showing the vision, close and attack radii.
        Gizmos.DrawWireSphere(transform.position, (rangeVision));
        Gizmos.DrawWireSphere(transform.position, (rangeClose));
        Gizmos.DrawWireSphere(transform.position, (rangeAttack));
    }
}
