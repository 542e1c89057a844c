/*
 * Runs one ranged enemy. Each physics step it turns to face the player, fires a projectile on a
 * two-second cooldown when the player is within rangeAttack, and keeps a world-space HP bar above
 * itself. Hits arrive through OnTriggerEnter2D, which picks a DownHP variant by tag; CheckHP then
 * either plays a hurt sound or schedules EnemyDefeat. Damage lowers actualHP and passes the new
 * ratio to RefreshHP, which only stores it in actualState; EnemyHPController then moves the bar
 * toward it. Start must run EnemyMaxHP before filling actualHP, because that method derives MaxHP
 * and player-scaled damage from PlayerScript.PlayerLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E03CV3FScript : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    public float MaxHP = 25;
    private float inicialSpeed = 2;

    private float speed = 100f;

    private Transform player;
    private int i;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;

    /// <summary>
    /// Static, so every instance of this class writes the same flag, and the last enemy to update
    /// sets its value.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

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
    
    /// <summary>
    /// Also static and shared by all instances; CheckHP resets it to false on every hit.
    /// </summary>
    public static bool enemyDefeated;
    /// <summary>
    /// True for 0.1 s after a hit, set by OutOfKnockBack; while it is true, every damage tag except
    /// BulletGatlingun is ignored.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// True for 0.3 s after a hit. Only BulletGatlingun checks it, so Gatling fire lands at most
    /// about once per 0.3 s, while other bullets can land every 0.1 s.
    /// </summary>
    public bool EnemyKnockBack;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    Transform colPos;

    public float PLD;
    public float PLDamage;
    
    
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Target fill ratio for EnemyHPBarr; RefreshHP writes it and EnemyHPController moves the bar
    /// toward it.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;


    void Start()
    {
        // Applies to the whole physics scene, not just this object: layers 9 and 10 stop colliding
        // for everything.
        Physics2D.IgnoreLayerCollision(9,10,true);

        PLD = PlayerScript.PlayerLevel;
        // Must come before the next line so actualHP starts at the level-scaled MaxHP instead of
        // the Inspector value.
        EnemyMaxHP();

        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();

        // Assigning a Vector2 drops z to 0, so the enemy sits on the z = 0 plane.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        // Needs an object tagged Player in the scene when Start runs.
        player = GameObject.FindGameObjectWithTag("Player").transform;


        // After these steps the bar is full, since actualHP equals MaxHP and the ratio is 1.
        // actualState holds the same 1, so EnemyHPController has nothing to animate until the
        // first hit.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount,actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);

        EnemyMaxHP();
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move",true);
        // Rewritten every step so the label follows any later change to MaxHP.
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Keeps the HP canvas one unit above CanvasPos every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        playerPos = Vector2.Distance (player.position, rb2D.position);

        
        // All three must hold: the player is within rangeAttack (2 by default), no cooldown is
        // running, and PlayerScript.ToEvent is 0.
        if(playerPos <= rangeAttack && !Attack && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }

        // Flips the sprite through the sign of x scale: 1 when the player is to the left, -1 when
        // to the right, and the canvas takes the opposite sign. With equal x positions neither
        // branch runs and the last facing stays.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1,1,1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }

        else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1,1,1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        // While i is not 0, each new copy ends at once. Only copies started while i is 0 wait and
        // move i through its cycle.
        StartCoroutine(RandomizeDrop());
        Random.Range(0,RandomDrop.Length);
    }

    void Attacking()
    {
        // Set before the projectile spawns so later steps cannot fire again; CanAttack clears it
        // after 2 s.
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
        
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;

    }

    
    /// <summary>
    /// One copy moves i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s
    /// more. EnemyDefeat reads i to decide the orb drop.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if(i == 0)
        {
            yield return new WaitForSeconds(1f);
            i = 1;
            if(i == 1)
            {
            yield return new WaitForSeconds(1f);
            i = 2;
                if(i == 2)
                {
                yield return new WaitForSeconds(2f);
                i = 0;

                }
            }
        }
    }

    /// <summary>
    /// Each tag maps to one damage method. Every matching path then runs CheckHP, starts the
    /// knockback timers and flashes the sprite. A collider whose tag matches none does nothing.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        //DAÑO POR BALAS DEL GATLING
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            // Gatling hits place the particles at the bullet's own transform; the other tags use
            // the fixed PointImpact point.
            colPos = col.transform;

            Instantiate(HitParticlesPrefab, colPos.position,
                        colPos.rotation);
             
            // Damage must be applied before CheckHP so the check sees the new actualHP.
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());           //Separe las courroutine de knockback para que va de forma independiente
            StartCoroutine(ChangeColorEnemy());
            
        }/////////////////////////////////////////

        //DAÑO POR BALAS 
        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());           //Separe las courroutine de knockback para que va de forma independiente
            StartCoroutine(ChangeColorEnemy());

        }

        //DAÑO SINGLE BULLET
        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());           //Separe las courroutine de knockback para que va de forma independiente
            StartCoroutine(ChangeColorEnemy());
        }

        //DAÑO RAPID BULLET 
        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());           //Separe las courroutine de knockback para que va de forma independiente
            StartCoroutine(ChangeColorEnemy());
        }

        //DAÑO VULCAN BULLET
        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());           //Separe las courroutine de knockback para que va de forma independiente
            StartCoroutine(ChangeColorEnemy());
        }


        //DAÑO VENGEANCE BULLET
        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());           //Separe las courroutine de knockback para que va de forma independiente
            StartCoroutine(ChangeColorEnemy());
        }

        //OTROS DAÑOS 

        //ESTOS SÍ TRAEN KNOCKBACK
        if(col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position,
                        PointImpact.rotation);
             
            // Grenade and Splash deal flat damage that does not scale with player level.
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());           //Separe las courroutine de knockback para que va de forma independiente
            StartCoroutine(ChangeColorEnemy());
            
        }

        if(col.tag == "Splash" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position,
                        PointImpact.rotation);
             
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());           //Separe las courroutine de knockback para que va de forma independiente
            StartCoroutine(ChangeColorEnemy());
            
        }
        //ESTOS NO TRAEN KNOCKBACK
        if(col.tag == "Player" && PlayerScript.OnHG != 0)
        {
        }
    }

    /// <summary>
    /// Subtracts PLDamage, for example 10.5 at player level 5. The result can drop below 0;
    /// EnemyHPController clamps it on the next step.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    //Esto es parte del refactoring, para generar múltiples versiones de la función DownHP() para los distintos tipos de daño que vamos a instanciar
    public void DownHPG()
    {
        // A flat 35 is more than a MaxHP of 25, so one grenade defeats an enemy whose MaxHP was
        // not raised.
        actualHP -= 35f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 28f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        // At level 5 this is 10.5 + 15 = 25.5 per hit.
        actualHP -= PLDamage + 15f;                   //Se incrementa el daño por el nivel de la bala
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= PLDamage + 12f;                   //Se incrementa el daño por el nivel de la bala
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= PLDamage + 7f;                   //Se incrementa el daño por el nivel de la bala
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= PLDamage + 9f;                   //Se incrementa el daño por el nivel de la bala
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Destruction is not immediate: EnemyDefeat runs 0.1 s later through Invoke by name, so
    /// renaming that method breaks the call.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);          //Para que la bala deje de producir daño antes de destruir, para que el heal no funcione nunca después de cero
        }

        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    /// <summary>
    /// Only stores the ratio; the bar moves on the next FixedUpdate.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    void EnemyHPController()
    {

        // The step is Time.deltaTime * 100. At a 0.02 s physics step that is 2, larger than the
        // whole 0–1 range, so the bar reaches the target in one call.
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount,actualState, Time.deltaTime * speed);
        }

        // Clamps actualHP into [0, MaxHP] after damage, but actualState keeps the unclamped ratio
        // given to RefreshHP.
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
    /// Destroy takes effect at the end of the frame, so the lines after it still run and can read
    /// this object's transforms.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position,
                    EnDefPartic.rotation);

        // The orb spawns only if the RandomizeDrop cycle has i at 2 at this moment.
        if(i == 2)
        {
        Instantiate(OrbePrefab, SpawnOrbe.position,
                    SpawnOrbe.rotation);
        }

        // The recovery item spawns only when DropRecovery equals exactly 1.
        if(DropRecovery == 1f)
        {
        Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position,
                    SpawnDropRecovery.rotation);
        }

        // Rewards go straight into PlayerScript's static counters: 26 experience and 20 score per
        // kill.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 26;
        PlayerScript.Score = PlayerScript.Score + 20;
    }

    /// <summary>
    /// PLDamage is 2 × level + 0.5, so level 5 gives 10.5. MaxHP changes only at exactly levels 5,
    /// 10, 15, 20 and 25; any other level keeps the current MaxHP. Level 5: (10.5 + 0.5) × 2 + 25 =
    /// 47. Level 15: 31 × 2 + 15 = 77. Level 25: 51 × 2 + 5 = 107.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1f - 0.5f;

        if(PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 25;
        }
        
        if(PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 25;
        }

        if(PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
        if(PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 15;
        }
        if(PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 5;
        }
    }


    /// <summary>
    /// The two gates have different lengths: EnemyOnKnockBack clears after 0.1 s, and
    /// EnemyKnockBack clears after 0.3 s in total.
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
    /// Flash sequence: a yellow tint (blue at 170/255) for 0.1 s, then white at 180/255 alpha for
    /// 0.1 s, then fully opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1, 1, 170.0f/255.0f, 1.0f);;

        yield return new WaitForSeconds(0.1f);

        spriteRenderer.color = new Color(1,1,1,180f/255f);         //golpe efecto

        yield return new WaitForSeconds(0.1f);

        spriteRenderer.color = new Color(1,1,1,1);         //golpe efecto
    }
}
