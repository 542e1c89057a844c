/*
 * Controls a single enemy over its whole life, using PlayerScript's static fields as shared state:
 * PlayerLevel and ToEvent are read, and PlayerExp and Score are raised on death. Start turns the
 * player level into MaxHP and per-hit damage and sets the health bar full. Each FixedUpdate
 * measures the player distance, chases, updates OnRange, mirrors the sprite and may start a
 * volley. A trigger hit selects a damage method by tag and then CheckHP, which plays the damage
 * sound or schedules EnemyDefeat. The bar follows health through RefreshHP, which stores a target
 * fraction that EnemyHPController moves fillAmount toward.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Enemy that chases the player inside rangePersecution, fires two projectiles when within
/// rangeAttack, takes damage by trigger tag and rewards experience and score on death. Its static
/// faceLeft and enemyDefeated are shared by all instances of this class, but not with E011V3DScript.
/// </summary>
public class E011V3EScript : MonoBehaviour

{

    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;


    public float enemySpeed = 3f;//enemy speed
    public float actualHP;
    public float MaxHP;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5;
    float inicialSpeed = 2;
    /// <summary>
    /// Fill rate for the bar. Time.deltaTime in FixedUpdate equals the physics step, so at the
    /// default 0.02 s a single call can move fillAmount by 2, more than its full 0 to 1 range, and
    /// the bar lands on its target in one step.
    /// </summary>
    float speed = 100;
    /// <summary>
    /// Counter cycled 0, 1, 2 by RandomizeDrop; EnemyDefeat drops the orb only when it finds 2.
    /// </summary>
    private int i;
    /// <summary>
    /// Set on the component; the recovery drop spawns only when this is exactly 1.
    /// </summary>
    public float  DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Player distance, refreshed at the start of each FixedUpdate and compared with the range
    /// fields.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are shared by all instances of this class; the other flags belong
    /// to each enemy, so one enemy's knockback or attack cooldown does not stop the others.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    /// <summary>
    /// Set when a volley starts and cleared by CanAttack 3 s later. Meanwhile the chase is skipped
    /// and Attacking does nothing.
    /// </summary>
    public bool Attack;

    public static bool enemyDefeated;
    /// <summary>
    /// True for 0.1 s after a hit; stops movement and blocks hits from every tag except
    /// BulletGatlingun.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// True for 0.3 s after a hit; read only by the BulletGatlingun check.
    /// </summary>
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
    public float PLD;
    /// <summary>
    /// Damage from one Bullet or BulletGatlingun hit; the BulletB to BulletE handlers add a fixed
    /// bonus.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction written by RefreshHP and approached by EnemyHPController.
    /// </summary>
    float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;



    void Start()
    {
        PLD = PlayerScript.PlayerLevel;


        // MaxHP must be known before actualHP copies it and before actualHP / MaxHP is computed.
        EnemyMaxHP();
        // Layer collision ignoring is global in Physics2D, so it applies to all objects on layers
        // 9 and 10.
        Physics2D.IgnoreLayerCollision(9, 10);
        actualHP = MaxHP;

        RefreshHP(actualHP / MaxHP);

        rb2D = GetComponent<Rigidbody2D>();

        // Converting through Vector2 keeps x and y and sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // Static field, so each enemy that starts clears it for every instance of this class.
        enemyDefeated = false;
        EnemyOnKnockBack = false;

        EnemyKnockBack = false;
        
        CanMove = true;
        Attack = false;
        // With no object tagged Player, FindGameObjectWithTag returns null and reading .transform
        // throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;



        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;


        // These steps leave fillAmount and actualState both at actualHP / MaxHP, which is 1, so
        // the bar starts full and at rest.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);



    }


    void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();

        // Runs before movement, so health is clamped and the bar eased on every physics step, the
        // one after a hit included.
        EnemyHPController();


        // Holds the health canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);


        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Sets the speed for the chase below: 0 while in the 0.1 s hit stop, 3 units per second
        // otherwise.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3;
        }

        // The chase needs all of these: within rangePersecution, no hit stop, no attack cooldown,
        // and PlayerScript.ToEvent at 0. MoveTowards stops at the target, and at speed 3 and a
        // 0.02 s step the enemy moves 0.06 units.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }



        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3;
        }




        // With rangeAttack 2.5 and rangeClose 1: distance 2 with ToEvent 0 sets OnRange true;
        // distance 3 sets it false; 0.5 with ToEvent nonzero sets it false. Distance 1.5 with
        // ToEvent nonzero, or exactly 2.5, leaves OnRange unchanged.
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
        
        
        
        
         // With the player to the left, the body x scale is 1 and the canvas x scale 0.2; to the
         // right, both are negated. With equal x, nothing changes. faceLeft is static, so the last
         // instance to run decides it.
         if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);

        }

       

        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }
       
        // Uses the OnRange value just set, so a volley can begin on the step the player enters
        // range.
        Attacking();
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
      






    }


    void Attacking() 
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            // Attack is set first so the volley branch runs once per cycle rather than on every
            // step.
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke finds SpawnProjectil by name string, so renaming the method silently removes
            // the second shot.
            Invoke("SpawnProjectil", 0.5f);
           
            StartCoroutine(CanAttack());
        }
    }


    /// <summary>
    /// Fires from ProjectilSpawn where it is at call time, 0.5 s after the first shot.
    /// </summary>
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Releases CanMove after 0.5 s and clears Attack after 2.5 s more, limiting each enemy to one
    /// volley every 3 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);

        CanMove = true;

        yield return new WaitForSeconds(2.5f);

        Attack = false;

    }


    /// <summary>
    /// Only a run that finds i at 0 does anything: i becomes 1 after 1 s, 2 after another 1 s, and
    /// 0 after a further 2 s.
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
    /// Each tag has a matching damage method. A hit spawns particles, lowers health, runs CheckHP,
    /// opens the knockback windows and flashes the sprite. BulletGatlingun uses the 0.3 s
    /// EnemyKnockBack window, and all other tags the 0.1 s EnemyOnKnockBack window.
    /// </summary>
    void  OnTriggerEnter2D(Collider2D col)
    {

      
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
                // For gatling hits, particles appear at the bullet's transform; the other tags use
                // PointImpact.
                colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
                DownHP();
                    CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());


        }

        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
           
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
           
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
           
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
           
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }


        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
           
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
           
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Grenade" && !EnemyOnKnockBack)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Splash" && !EnemyOnKnockBack)
        {

            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }


    }

    /// <summary>
    /// Health may go negative here until EnemyHPController clamps it on the next step. At level 5,
    /// 127 HP lasts 12 hits of 10.5, and the 13th defeats the enemy.
    /// </summary>
    public void DownHP()
    {

        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);

    }


    /// <summary>
    /// Grenade and Splash deal a fixed 12 and 9, whatever the player level.
    /// </summary>
    public void DownHPG()
    {

        actualHP = actualHP - 12;
        RefreshHP(actualHP / MaxHP);

    }
    public void DownHPS()
    {

        actualHP = actualHP - 9;
        RefreshHP(actualHP / MaxHP);

    }

    /// <summary>
    /// BulletB and BulletD add 3 to PLDamage, BulletC adds 2 and BulletE adds 6, giving 13.5, 13.5,
    /// 12.5 and 16.5 at level 5.
    /// </summary>
    public void DownHPb()
    {
        actualHP = actualHP - (PLDamage + 3);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 2);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 3);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 6);
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At zero or below, EnemyDefeat is invoked by name 0.1 s later and the damage sound is
    /// skipped. Otherwise soundDamage becomes the clip and plays from the start.
    /// </summary>
    public void CheckHP()
    {
        

        enemyDefeated = false;
        if (actualHP <= 0)
        {
            

            Invoke("EnemyDefeat", 0.1f);
          
            return;
        }
       

       audioSource.clip = soundDamage;
       audioSource.Play();
       




    }

    /// <summary>
    /// Stores the target only; the bar moves on the next EnemyHPController call.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// Moves fillAmount toward actualState by at most Time.deltaTime * speed, then keeps actualHP
    /// inside 0..MaxHP.
    /// </summary>
    void EnemyHPController()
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
    /// Destroy is deferred to the end of the frame, so the spawns and score changes below still
    /// happen. The orb drops only if i is 2 right now, and each defeat adds 20 PlayerExp and 36
    /// Score.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(this.gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if (DropRecovery == 1)
        { 
        Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.PlayerExp += 20;
         PlayerScript.Score += 36;
    }




    /// <summary>
    /// PLDamage is 2 * level + 0.5. At levels 5, 10, 15, 20 and 25, MaxHP is (PLDamage + 0.5) times
    /// 7, 6, 5, 3 or 2, plus 50: 127, 176, 205, 173 and 152. At other levels, MaxHP keeps the
    /// component value.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;

     
            PLDamage = PLD * 2 + 1 - 0.5f;
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 7 + 50;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 6 + 50;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 5 + 50;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 50;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 50;
        }



    }



    /// <summary>
    /// Holds a 0.1 s hit stop, then 0.2 s more of immunity to gatling hits.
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
    /// Tints the sprite yellow (blue at 0.667) for 0.1 s, then white at about 0.71 alpha for 0.1 s,
    /// then opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1f, 1f, 1, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 1);


    }



    /// <summary>
    /// Shows the vision, close, attack and chase radii around the enemy in the Scene view.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }





}
