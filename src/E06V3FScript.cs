/*
 * Runs one 2D enemy. Start sets its health from PlayerScript.PlayerLevel and caches the player.
 * Each FixedUpdate then chases the player inside rangePersecution, turns to face it, and fires a
 * timed pair of projectiles when within rangeAttack. Tagged trigger hits lower actualHP through
 * the DownHP* methods, which store a target fill in actualState that EnemyHPController later eases
 * the bar toward. Each hit starts short knockback flags that pause movement and block further
 * hits, and CheckHP schedules EnemyDefeat by name once health reaches zero, which spawns drops and
 * credits PlayerScript's static experience and score.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tuning values and prefabs are public fields set in the inspector, but Start overwrites MaxHP,
/// PLD, PLDamage and rb2D.
/// </summary>
public class E06V3FScript : MonoBehaviour
{
    /// <summary>
    /// Found by the "Player" tag in Start and read every FixedUpdate, so an object with that tag
    /// must exist when Start runs.
    /// </summary>
    private Transform player;

    public SpriteRenderer spriteRenderer;
    public Animator animator;

    public Rigidbody2D rb2D;

    public Collider2D colaider;

    public float actualHP;
    public float MaxHP;


  
    /// <summary>
    /// Phase of the cycle run by RandomizeDrop (0, 1, then 2); EnemyDefeat spawns an orb only while
    /// it is 2.
    /// </summary>
    private int i;
    public float DropRecovery;

    /// <summary>
    /// Only its Length is read, in FixedUpdate.
    /// </summary>
    public float[] RandomDrop;


    public float enemySpeed = 3f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    private float inicialSpeed = 2f;

    public float playerPos;


    /// <summary>
    /// faceLeft and enemyDefeated are static, so they are the same for every instance at once.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;

    public bool EnemyOnKnockBack = false;
    public bool EnemyKnockBack = false;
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

    Transform colPos;

    /// <summary>
    /// PLD copies the player level; PLDamage is the per-hit damage EnemyMaxHP derives from it.
    /// </summary>
    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// actualState is the target fill for EnemyHPBarr, set by RefreshHP; speed is the per-second
    /// rate at which EnemyHPController moves the bar toward it.
    /// </summary>
    private float actualState;
    private float speed = 100f;

    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {

        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP = MaxHP, because it is what sets MaxHP and PLDamage.
        EnemyMaxHP();

        // Changes the collision matrix for layers 9 and 10 across the whole scene, not just for
        // this object.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);

        rb2D = this.GetComponent<Rigidbody2D>();
        // Assigning a Vector2 to position keeps x and y and sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // Static, so this resets the flag for every instance whenever any enemy of this type
        // starts.
        enemyDefeated = false;

        EnemyOnKnockBack = false;
        EnemyKnockBack = false;

        CanMove = true;

        Attack = false;


        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // Right after actualHP = MaxHP this ratio is 1, so the bar starts full.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);

    }

    void FixedUpdate()
    {

        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        // Eases the bar toward actualState and clamps actualHP into 0..MaxHP.
        EnemyHPController();

        // The health canvas follows CanvasPos, one unit higher, every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);



        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Knockback sets the speed to zero, so the chase step below moves nothing; otherwise the
        // speed goes back to 3.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3f;
        }


        // Chasing needs all of these: the player within rangePersecution, no knockback, no attack
        // cycle running and PlayerScript.ToEvent at 0. MoveTowards caps each step at enemySpeed ×
        // deltaTime, so at speed 3 the enemy covers at most 3 units per second and never
        // overshoots the player.
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 targetPoss = new Vector2(player.position.x, player.position.y);
            Vector2 newPoss = Vector2.MoveTowards(rb2D.position, targetPoss, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(newPoss);


        }



        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3f;
        }




        // OnRange turns true when the player is nearer than rangeAttack and ToEvent is 0, and
        // false when it is farther. At exactly rangeAttack, or inside it while ToEvent is not 0,
        // OnRange keeps its previous value. Example: at distance 2 with the default 2.5, it turns
        // true.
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





        // localScale x is 1 when the player is to the left and -1 when to the right, and the
        // canvas flips its x sign with it. At equal x neither branch runs and the last facing
        // stays.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;

            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;

            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }




        // Attacking reads OnRange, so it has to run after the range check above.
        Attacking();
        // Started every step; a run that finds i at 1 or 2 ends without waiting.
        StartCoroutine(RandomizeDrop());

        int SelectRandom = UnityEngine.Random.Range(0, RandomDrop.Length);




    }




    /// <summary>
    /// Begins an attack cycle only when OnRange is set, no cycle is running and ToEvent is 0. It
    /// fires one projectile now, a second through SpawnProjectil 0.5 s later, and starts CanAttack
    /// to end the cycle.
    /// </summary>
    private void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke looks the method up by this string, so renaming SpawnProjectil silently stops
            // the second shot.
            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack());

        }

    }

    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }


    /// <summary>
    /// CanMove comes back after 0.5 s and Attack clears 3 s after the start. So a pair is fired at
    /// most every 3 seconds, and the chase in FixedUpdate, which needs !Attack, pauses for all of
    /// that time.
    /// </summary>
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);

        Attack = false;

    }

    /// <summary>
    /// Moves i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s more. That
    /// makes a 4 s cycle in which i is 2 for the last 2 s.
    /// </summary>
    private IEnumerator RandomizeDrop()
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


        

    //Muerte, derraparse y daño
  private void OnTriggerEnter2D(Collider2D col)
    {
        //Bala
        if (col.tag == "BulletGatlingun")
        {

            // Gatling hits check EnemyKnockBack, which stays true for 0.3 s after a hit.
            if (EnemyKnockBack == false)
            {
                // These particles appear where the bullet is, not at PointImpact.
                colPos = col.transform;
                Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

                // Damage comes first so that CheckHP sees the new health.
                DownHP();


                //Muerte enemiga o sonido daño
                CheckHP();

                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
                
            }
        }
      

         // The other weapons use the 0.1 s window.
         if (col.tag == "Bullet" && EnemyOnKnockBack == false)
            {

            
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

                DownHP();


                //Muerte enemiga o sonido daño
                CheckHP();

                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
                
            
         }


        

        // Each tag has its own damage: BulletB adds 7 to PLDamage, BulletC 9, BulletD 5 and
        // BulletE 6, while Grenade and Splash deal a flat 20 and 18.
        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {


            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPb();


            //Muerte enemiga o sonido daño
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());


        }

        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {


            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPc();


            //Muerte enemiga o sonido daño
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());


        }


        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {


            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPd();


            //Muerte enemiga o sonido daño
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());


        }


        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {


            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPe();


            //Muerte enemiga o sonido daño
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());


        }


        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {


            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPG();


            //Muerte enemiga o sonido de daño
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());


        }


        if(col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPS();


            //Muerte enemiga o sonido daño
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }


    /// <summary>
    /// Subtracts PLDamage and stores the new ratio; the bar only moves later, in EnemyHPController.
    /// At level 3, one hit takes 49 to 42.5, a ratio of about 0.87.
    /// </summary>
    public void DownHP()
    {
        
            actualHP -= PLDamage;

        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Flat damage that ignores level: at level 3 it is 20 against a bullet's 6.5.
    /// </summary>
    public void DownHPG()
    {
        
        actualHP -= (20f);

        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        
        actualHP -= (18);

        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At level 3 this deals 6.5 + 7 = 13.5, so four hits defeat a 49 HP enemy.
    /// </summary>
    public void DownHPb()
    {

        actualHP -= (PLDamage + 7);

        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {

        actualHP -= (PLDamage + 9);

        RefreshHP(actualHP / MaxHP);
    }


    public void DownHPd()
    {

        actualHP -= (PLDamage + 5);

        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {

        actualHP -= (PLDamage + 6);

        RefreshHP(actualHP / MaxHP);
    }






    /// <summary>
    /// PLDamage is level × 2 + 0.5, and every level band gives the same MaxHP = (PLDamage + 0.5) ×
    /// 2 + 35, which equals level × 4 + 37. Level 3 gives 6.5 and 49; level 10 gives 20.5 and 77.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2) + 1 - 0.5f;

        if(PlayerScript.PlayerLevel < 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 35;
            
        }
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 35;
           
        }
       
        if(PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 35;
           
        }
       
        if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 35;
            
        }
       
        if(PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 35;
            
        }
        if (PlayerScript.PlayerLevel >= 25)
        {

            MaxHP = ((PLDamage + 0.5f) * 2) + 35;
        }


    }





    /// <summary>
    /// Health at or below 0 schedules EnemyDefeat by name 0.1 s later; otherwise the damage sound
    /// plays. Clamping to 0 happens later, so this check sees the raw negative value.
    /// </summary>
    public void CheckHP()
    {

        enemyDefeated = false;

        if (actualHP <= 0)
        {

            Invoke("EnemyDefeat", 0.1f);

        }
        else
        {

            audioSource.clip = soundDamage;
            audioSource.Play();

        }
    }


    /// <summary>
    /// Only stores the target, which can be below 0 after an overkill hit.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {

        actualState = healthPercentage;

    }


    /// <summary>
    /// With speed 100, any deltaTime of 0.01 or more gives a step of at least 1, which spans the
    /// whole 0..1 fill range, so the bar reaches actualState in one call.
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
    /// Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
    /// Each defeat adds 18 experience and 35 score.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }


        // Only an exact value of 1 spawns the recovery drop; nothing in this class changes
        // DropRecovery.
        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }


        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 18f;
        PlayerScript.Score = PlayerScript.Score + 35f;


    }




    /// <summary>
    /// EnemyOnKnockBack lasts 0.1 s and blocks movement and most hit tags; EnemyKnockBack lasts 0.3
    /// s in all and blocks gatling hits.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }

    /// <summary>
    /// Lowers the blue channel for 0.1 s, then makes the sprite partly transparent for 0.1 s, then
    /// returns it to plain white and opaque.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {
        Color newColor = new Color(1, 1, 0.6666667f, 1f);
        spriteRenderer.color = newColor;
        yield return new WaitForSeconds(0.1f);
        Color newColor2 = new Color(1, 1, 1, 0.7058824f);
        spriteRenderer.color = newColor2;
        yield return new WaitForSeconds(0.1f);
        Color newColor3 = new Color(1, 1, 1, 1);
        spriteRenderer.color = newColor3;


    }





    /// <summary>
    /// Draws editor-only wire circles for four of the ranges so they can be tuned in the scene
    /// view.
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
