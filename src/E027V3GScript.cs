/*
 * Runs one chasing, shooting enemy on the physics step. FixedUpdate measures the distance to the
 * object tagged "Player", moves toward it inside rangePersecution, turns to face it and hands
 * OnRange to Attacking, which fires two projectiles half a second apart. A trigger hit picks a
 * damage formula by collider tag, lowers HP, starts short knockback and flash coroutines, then
 * calls CheckHP, which plays a hurt sound or schedules EnemyDefeat. Start derives max HP and base
 * hit damage from the static PlayerScript.PlayerLevel. Chasing and new volleys also need
 * PlayerScript.ToEvent to be 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy that chases the player, fires projectile volleys in range, takes damage per weapon tag and
/// drops pickups on defeat. Each instance keeps its own attack and knockback flags.
/// </summary>
public class E027V3GScript : MonoBehaviour
{
    /// <summary>
    /// Set once in Start and read every FixedUpdate, so the tagged player must exist before this
    /// enemy starts.
    /// </summary>
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float enemySpeed = 2f;
    public float rangeVision = 6f;
    public float rangeClose =1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// Drop-cycle phase advanced by RandomizeDrop: 1 after one second, 2 after two, back to 0 after
    /// four; EnemyDefeat drops the orb only while it is 2.
    /// </summary>
    private int i;
    private float inicialSpeed = 2f;
    /// <summary>
    /// Max fill change per EnemyHPController call, times Time.deltaTime; with a 0.02 s step that is
    /// 2, more than the whole 0..1 fill range, so the bar reaches its target in one step.
    /// </summary>
    private float speed = 100f;
    public float DropRecovery;
    public float[] RandomDrop;
    public float playerPos;
    /// <summary>
    /// Static, so every instance writes the same value and whichever enemy updates last in a step
    /// decides it.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    /// <summary>
    /// Static and shared by all instances.
    /// </summary>
    public static bool enemyDefeated;
    /// <summary>
    /// True for 0.1 s after a hit: stops chasing and blocks every damage tag except
    /// "BulletGatlingun".
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// True for 0.3 s after a hit; only the "BulletGatlingun" branch checks it.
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

    public float PLD, PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    
    /// <summary>
    /// Target fill ratio written by RefreshHP; EnemyHPController eases the bar toward it.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;
            

    private void Start()
    {

        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP = MaxHP because it sets MaxHP, but only at levels 5, 10, 15, 20
        // and 25; at other levels MaxHP keeps the value set on the component.
        EnemyMaxHP();

        // Physics2D.IgnoreLayerCollision is scene-wide, so layers 9 and 10 stop colliding for
        // every object, not just this one.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);

        rb2D = GetComponent<Rigidbody2D>();
        // Rebuilding the position from a Vector2 sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;

        CanMove = true;
        Attack = false;

        
        // FindGameObjectWithTag returns null when nothing carries the tag, so .transform would
        // throw here.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        // Sets the fill straight to the current ratio, 1 because actualHP was just set to MaxHP,
        // instead of easing in from the Image's old fill.
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", true);

        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        // Keeps the HP canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        playerPos = Vector2.Distance(player.position, rb2D.position);


        //Enemy On Hit
        if (EnemyOnKnockBack == true)
        {
            // The chase MoveTowards below uses this value, so the enemy stands still during the
            // 0.1 s knockback window.
            enemySpeed = 0f;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 2f;
        }

        // Example: with enemySpeed 2 and a 0.02 s step, each call moves at most 0.04 units.
        // MovePosition keeps the move inside the physics simulation.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0f)
        {
            Vector2 targetPos = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, targetPos, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(newPos);
        }

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 2f;
        }

        // Example with rangeClose 1 and rangeAttack 2.5: 2 units with ToEvent 0 gives true, 3
        // units gives false, exactly 2.5 matches no branch and OnRange keeps its last value. The
        // last branch is reached only when ToEvent is non-zero and the player is closer than
        // rangeClose.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0f)
        {
            OnRange = true;
        }
        else if(playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if(playerPos < rangeClose)
        {
            OnRange = false;
        }


        // When both x positions are equal, neither branch runs and the facing stays as it was.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;

            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;

            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        Attacking();
        // A new coroutine starts every step. Those started while i is not 0 end at once, so only
        // those started at phase 0 advance it.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }


    /// <summary>
    /// One projectile spawns at once and a second 0.5 s later. Invoke finds SpawnProjectil by its
    /// string name, so renaming the method means changing the string as well.
    /// </summary>
    private void Attacking()
    {
            
            if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0f)
            {
                Attack = true;
                CanMove = false;

                Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
                Invoke("SpawnProjectil", 0.5f);
                // Attack stays true for 3 s, which pauses chasing and limits volleys to one every
                // 3 s.
                StartCoroutine(CanAttack());
            }          
    }
    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    /// <summary>
    /// CanMove returns after 0.5 s, when the second projectile spawns; Attack clears 2.5 s after
    /// that.
    /// </summary>
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// Each nested wait runs only after the preceding assignment, so one coroutine carries i
    /// through 0, 1, 2 and back to 0 over four seconds.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if(i == 0)
        {
            yield return new WaitForSeconds(1f);
            i = 1;
            if (i == 1)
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

    //Enemy Damage
    void OnTriggerEnter2D(Collider2D col)
    {


            // This weapon is gated by the 0.3 s EnemyKnockBack window and spawns particles at the
            // bullet's own transform. The other tags use the 0.1 s EnemyOnKnockBack window and
            // PointImpact.
            if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
            {
                colPos = col.transform;

                Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
                // HP is lowered before CheckHP so the defeat test sees the new value.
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

            // "BulletB" and "BulletE" add 5 to PLDamage, "BulletC" adds 7 and "BulletD" adds 2.
            // "Grenade" and "Splash" deal a flat 20 and 15 at every level.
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
                if (PlayerScript.OnHG != 0)
                {

                   
                }
            }
        
    }

    //EnemyDamages           
    public void DownHP()
    {
        // Example at level 5: PLDamage is 10.5, so a 72 HP enemy drops to 61.5 and the target
        // ratio becomes about 0.854.
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        actualHP = actualHP - 20f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        actualHP = actualHP - 15f;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        actualHP = actualHP - (PLDamage + 5f);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 7f);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 2f);
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 5f);
        RefreshHP(actualHP / MaxHP);
    }

    public void CheckHP()
    {
        enemyDefeated = false;

        // At 0 or below, EnemyDefeat runs 0.1 s later through Invoke by name. The hurt sound plays
        // only when the enemy survives.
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

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// Runs every FixedUpdate. After easing the fill, it clamps actualHP to 0..MaxHP, so overkill
    /// damage leaves 0 on the next step.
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

    public void EnemyDefeat()
    {
        // Destroy is deferred to the end of the frame, so the spawns and score changes below still
        // run.
        Destroy(gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);              

        // The orb appears only if the defeat lands two to four seconds into the drop cycle.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // Only a value of exactly 1 spawns the recovery pickup.
        if (DropRecovery == 1f)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Each defeat adds 20 experience and 36 score to PlayerScript's static totals.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 20f;
        PlayerScript.Score = PlayerScript.Score + 36f;

    }

    /// <summary>
    /// PLDamage = 2 × level + 0.5 at every level, and MaxHP = 2 × (PLDamage + 0.5) + 50 at the
    /// listed levels. Level 5 gives 10.5 and 72, level 10 gives 20.5 and 92.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = ((PLD * 2f) + 1f) - 0.5f;

        if(PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 2f) + 50f;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 2f) + 50f;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 2f) + 50f;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 2f) + 50f;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2f) + 50f;
        }
    }

    /// <summary>
    /// A single hit opens two windows: 0.1 s for EnemyOnKnockBack and 0.3 s for EnemyKnockBack.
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
    /// A 0.2 s flash: reduced-blue tint, then full colour at reduced alpha, then opaque white.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1, 1, 0.6666667f, 1);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 1);

    }

    /// <summary>
    /// Editor-only wire circles for the ranges; rangeShoot is not drawn.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);//Parar

        Gizmos.DrawWireSphere(transform.position, rangeAttack);//TriggerDispara      
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }

}
