/*
 * Runs a ranged enemy whose health is scaled from PlayerScript.PlayerLevel in Start and shown on a
 * world-space bar. Each FixedUpdate picks a four-way walk animation from the player's side and
 * chases the player within rangePersecution unless knocked back, attacking or in a PlayerScript
 * event. It also keeps the HP bar and its canvas in place, and fires projectiles when the player
 * is within rangeAttack. Hits from tagged bullets, grenades and splashes subtract level-based or
 * flat damage, start a short knockback and a colour flash. CheckHP then schedules EnemyDefeat,
 * which spawns drops and adds LevelExp and LevelPoints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E023Script : MonoBehaviour
{
    Transform player;

    /// <summary>
    /// EnemyMaxHP replaces this in Start in every case, because its level brackets cover every
    /// possible level.
    /// </summary>
    public float MaxHP = 7;
    
    /// <summary>
    /// FixedUpdate resets this every step from the knockback and Attack state.
    /// </summary>
    public float enemySpeed = 3f;
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    public float rangeShoot = 1f;
    public float rangeAttack= 1.5f;
    public float rangePersecution = 5f;

    public SpriteRenderer spriteRenderer;

    public Animator animator;
    public Rigidbody2D rb2D;

    public Collider2D colaider;

    private Transform colPos;

    public float actualHP;
    /// <summary>
    /// RandomizeDrop advances this counter 0, 1, 2 and back to 0. EnemyDefeat spawns an orb only
    /// when it reads 2.
    /// </summary>
    private int i;

    /// <summary>
    /// EnemyDefeat spawns the recovery drop only when this equals exactly 1. This class never
    /// assigns it, so its value comes from outside the class.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;

    /// <summary>
    /// faceLeft and enemyDefeated are static and shared by all E023Script instances; the attack,
    /// knockback and move flags belong to each enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;

    /// <summary>
    /// Stays true 0.2 s longer than EnemyOnKnockBack and gates only BulletGatlingun hits. That
    /// gives that tag a 0.3 s lockout, against 0.1 s for the other tags.
    /// </summary>
    public bool EnemyKnockBack;
    /// <summary>
    /// Cleared when a volley starts and set again 0.5 s later by CanAttack.
    /// </summary>
    public bool CanMove;

    public Transform EnDefPartic;



    public Transform PointImpact;

    //Spawns
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;

    //Prefabs
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;

    //SoundEffect
    public AudioSource audioSource;
    public AudioClip soundDamage;

    private float inicialSpeed = 2f;

    //BATTLE SYSTEM
    public float PLD;
    /// <summary>
    /// Base damage per Bullet hit, computed in EnemyMaxHP as PLD * 2 + 0.5 from the copied player
    /// level; level 3 gives 6.5.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction that EnemyHPController moves the bar toward; it is set only through
    /// RefreshHP and Start.
    /// </summary>
    private float actualState;
    /// <summary>
    /// Maximum change in fillAmount per second while the bar eases toward actualState.
    /// </summary>
    private float speed = 100f;

    /// <summary>
    /// Each step, FixedUpdate places CanvasE 1 unit above this transform.
    /// </summary>
    public Transform CanvasPos;
    public GameObject CanvasE;
    /// <summary>
    /// Holds a point one unit from the enemy toward the player, recomputed each step only to choose
    /// the walk animation.
    /// </summary>
    [SerializeField]
    Vector2 enemyPosition;

    void Start()
    {
        // IgnoreLayerCollision is global to the 2D physics world, not limited to this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        // Must run before actualHP is set, because it replaces MaxHP from the player level.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Finds the player by tag once. A scene with no Player-tagged object makes .transform
        // throw here.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;

        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1f;
        // The final value is actualHP / MaxHP, which is 1 here because actualHP was just set to
        // MaxHP. RefreshHP sets the same target, so the bar starts full and does not move.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate() 
    {   
        // dm script //

        //roxo
        if (player.position.x < transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x - 1f, transform.position.y);
        }
        //rosa
        else if(player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1f, transform.position.y);
        }
        //ciano
        else if (player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1f);
        }
        //laranja
        else if (player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1f);
        }  
        //amarelo debaixo do player
        else if (player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        } 
        //amarelo a direita do player
        else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }

        // Exactly one Move bool is set and the other three are cleared. While PlayerScript.ToEvent
        // is nonzero, or the probe equals the enemy position, the previous bools stay as they
        // were.
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0) 
        {
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        } 
        else if(enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0 )
        {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        } 
        else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        } 
        else if(enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }
        //

        //PLAYER POSITION
            playerPos = Vector2.Distance(player.position, rb2D.position);

        //ENEMY MOVEMENT

        if(EnemyOnKnockBack) //stop the enemy while in knockback
        {
            enemySpeed = 0; // change speed when knockback, don't touch
        }
        else if(!EnemyOnKnockBack)
        {
            enemySpeed = 3; // change speed when normal, don't touch
        }

            playerPos = Vector2.Distance(player.position, rb2D.position);

            // Chases only within rangePersecution and outside knockback, attacks and events. The
            // target is the player's exact position.
            if(playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
            {
                Vector2 EPosition = new Vector2(player.position.x, player.position.y);

                // This local hides the enemyPosition field, so the field keeps the animation
                // probe.
                Vector2 enemyPosition = Vector2.MoveTowards(rb2D.position, EPosition, enemySpeed * Time.deltaTime);

                rb2D.MovePosition(enemyPosition);
            }

            // These writes run after the move, and the next step resets enemySpeed from
            // EnemyOnKnockBack before moving. The value left here at the end of a step is decided
            // by Attack alone.
            if(playerPos < rangeClose)
            {
                enemySpeed = 0 ;
            }else{
                enemySpeed = 3 ;
            }

            if(Attack)
            {
                enemySpeed = 0;
            }

            if(!Attack)
            {
                enemySpeed = 3;
            }
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        // Eases the bar toward actualState and clamps actualHP to the range 0 to MaxHP.
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        //ENEMY SHOOT
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // With no event, any distance below rangeAttack sets this true and any distance above
            // sets it false. During an event, distances inside rangeClose set it false and the
            // rest leave it unchanged.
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

        //FACE ENEMY TO PLAYER
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            // The canvas x scale takes the same sign as the body's x scale, at a magnitude of 0.2.
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        // Attacking reads the OnRange value computed just above.
        Attacking();
        StartCoroutine(RandomizeDrop());
        UnityEngine.Random.Range(0, RandomDrop.Length);
    }

    //Shoot Projectil
        void Attacking()
        {
            // Fires at most one volley every 3 s: one shot now, a second 0.5 s later, CanMove
            // restored after 0.5 s and Attack cleared 3 s after the start. Invoke looks
            // SpawnProjectil up by name, so renaming it drops the second shot without an error.
            if(OnRange && !Attack && PlayerScript.ToEvent == 0)
            {
                Attack = true;
                CanMove = false;
                Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation); 
                Invoke("SpawnProjectil", 0.5f);
                StartCoroutine(CanAttack());
            }
        }

        void SpawnProjectil()
        {
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation); 
        }

        IEnumerator CanAttack()
        {
            yield return new WaitForSeconds(0.5f);
            
            CanMove = true;

            yield return new WaitForSeconds(2.5f); // Time to enemy can shoot

            // Clearing Attack both allows the next volley and lets FixedUpdate resume chasing.
            Attack = false;
        }
    //Randomize Drop
        IEnumerator RandomizeDrop()
        {
            // i becomes 1 after 1 s, 2 after another 1 s, and 0 after 2 s more. Every coroutine
            // started while i is still 0 enters the same wait.
            if(i == 0)
            {
                yield return new WaitForSeconds(1);
                i = 1;
                if(i == 1)
                {
                    yield return new WaitForSeconds(1);
                    i = 2;
                    if(i == 2)
                    {
                        yield return new WaitForSeconds(2);
                        i = 0;
                    }
                }
            }
        }

    //TAKE DAMAGE
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "BulletGatlingun")
        {
            // BulletGatlingun is gated by EnemyKnockBack and spawns particles at the bullet's own
            // transform. The other tags are gated by EnemyOnKnockBack and use PointImpact.
            if(!EnemyKnockBack)
            {
                colPos = col.transform;

                Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
                DownHP();
                CheckHP();
                // OutOfKnockBack sets both knockback flags itself before waiting, so it needs no
                // separate call to start the knockback.
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        
        if (col.tag == "Bullet")
        {
            if(!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletB")
        {
            if(!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPb();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletC")
        {
            if(!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPc();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletD")
        {
            if(!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPd();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletE")
        {
            if(!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPe();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        //G.T.M.
        if (col.tag == "Grenade")
        {
            if(!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPG();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "Splash")
        {
            if(!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPS();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

    }

    //FUNCTION DOWN HP

        public void DownHP()
        {
            // At level 3, PLDamage is 6.5, which takes a fresh enemy with 54 HP down to 47.5 and
            // sets the bar target to about 0.88.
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

        /// <summary>
        /// BulletB through BulletE add 3, 5, 6 and 7 to the base damage; at level 3 a BulletE hit
        /// removes 13.5.
        /// </summary>
        public void DownHPb()
        {
            actualHP = actualHP - (PLDamage + 3); 
            
            RefreshHP(actualHP / MaxHP);
        }

        public void DownHPc()
        {
            actualHP = actualHP - (PLDamage + 5); 
            
            RefreshHP(actualHP / MaxHP);
        }

        public void DownHPd()
        {
            actualHP = actualHP - (PLDamage + 6); 
            
            RefreshHP(actualHP / MaxHP);
        }

        public void DownHPe()
        {
            actualHP = actualHP - (PLDamage + 7); 
            
            RefreshHP(actualHP / MaxHP);
        }

    //FUNCTON ENEMY MAX HP

        private void EnemyMaxHP()
        {
            // PLDamage works out to 2 * level + 0.5, so PLDamage + 0.5 below is 2 * level + 1.
            PLD = PlayerScript.PlayerLevel;
            PLDamage = (PLD * 2) + 1 -.5f;

            // Worked values: level 3 gives 7 * 6 + 12 = 54, level 10 gives 21 * 3 + 9 = 72, and
            // level 25 gives 51 + 3 = 54. The brackets do not overlap, so exactly one assignment
            // runs.
            if(PlayerScript.PlayerLevel < 5)
            {
                MaxHP = ((PLDamage + .5f) * 6) + 12;
            }
            if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10 )
            {
                MaxHP = ((PLDamage + .5f) * 5) + 10;
            }
            if(PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15 )
            {
                MaxHP = ((PLDamage + .5f) * 3) + 9;
            }
            if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20 )
            {
                MaxHP = ((PLDamage + .5f) * 3) + 7;
            }
            if(PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25 )
            {
                MaxHP = ((PLDamage + .5f) * 2) + 5;
            }
            if(PlayerScript.PlayerLevel >= 25 )
            {
                MaxHP = ((PLDamage + .5f) * 1) + 3;
            }
        }

    //CHECK HP
    public void CheckHP()
        {
            // The flag is static, so this resets it for every instance on every hit.
            enemyDefeated = false;
            if (actualHP <= 0) // Defeat enemy
            {
                // Invoke finds EnemyDefeat by its name string and runs it after 0.1 s.
                Invoke("EnemyDefeat", .1f);
            }
            else //Sound
            {
                audioSource.clip = soundDamage;
                audioSource.Play();
            }
        }

    //ENEMY HP FUNCTIONS

        public void RefreshHP(float healthPercentage)
        {
            // Only stores the target; EnemyHPController moves the visible bar on each physics
            // step.
            actualState = healthPercentage;
        }

        void EnemyHPController()
        {
            if(EnemyHPBarr.fillAmount != actualState)
            {
                // Inside FixedUpdate, Time.deltaTime is the fixed step. With speed 100 and a 0.02
                // s step, the bar can move by 2 per step, more than the whole 0 to 1 range, so it
                // reaches the target at once.
                EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
            }
                // This clamping runs after the ratio was passed to RefreshHP, so the ratio can go
                // below zero on the killing hit. Image clamps fillAmount to the range 0 to 1.
                if(actualHP >= MaxHP)
                {
                    actualHP = MaxHP;
                }
                if(actualHP < 0)
                {
                    actualHP = 0;
                }
        }

        public void EnemyDefeat()
        {
            // Destroy takes effect at the end of the frame, so the particle, drop and reward steps
            // below still run.
            Destroy(gameObject); // Deleate enemy
            Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

                if(i == 2) //Chance to spawn orbes
                {
                    Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
                }
                
                if(DropRecovery == 1)
                {
                    Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
                }
            // Each defeat adds 15 LevelExp and 12 LevelPoints to PlayerScript's shared totals.
            PlayerScript.LevelExp = PlayerScript.LevelExp + 15;
            PlayerScript.LevelPoints = PlayerScript.LevelPoints + 12;
        }

        IEnumerator OutOfKnockBack()
        {
            // EnemyOnKnockBack is true for 0.1 s, which stops the chase and blocks most hits.
            // EnemyKnockBack stays true 0.2 s longer, blocking BulletGatlingun hits for 0.3 s in
            // total.
            EnemyOnKnockBack = true;

            EnemyKnockBack = true;

            yield return new WaitForSeconds(0.1f);

            EnemyOnKnockBack = false;

            yield return new WaitForSeconds(0.2f);

            EnemyKnockBack = false;
        }

    // ENEMY CHANGE COLOR WHEN BULLET HIT
    IEnumerator ChangeColorEnemy()
    {
        // The flash runs in three steps: a yellowish tint for 0.1 s, then white at reduced alpha
        // for 0.1 s, then fully opaque.
        Color OnEn = new Color(1f, 1f, .66666665f, 1f);
            spriteRenderer.color = OnEn;

        yield return new WaitForSeconds(.1f);

        Color outEnn = new Color(1f, 1f, 1f, 0.705882312f);
            spriteRenderer.color = outEnn;
        
        yield return new WaitForSeconds(.1f);

        Color outEn = new Color(1f, 1f, 1f, 1f);
            spriteRenderer.color = outEn;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Draws one green wire circle per range radius around the enemy in the Scene view.
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
