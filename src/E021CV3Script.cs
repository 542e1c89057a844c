/*
 * Runs one enemy from spawn to defeat, reading shared static state from GameStatusScript and
 * PlayerScript and updating totals on PlayerScript and StageTimeScript. Start adds the enemy to
 * StageTimeScript.NoEnemiesOnField, sets its HP from the player level and fills the HP bar. Each
 * physics step, FixedUpdate updates the bar, chases the player, sets OnRange and facing, calls
 * Attacking and starts a drop timer. A trigger hit removes HP by tag through the DownHP methods,
 * and CheckHP either plays the hurt sound or schedules EnemyDefeat, which pays out experience and
 * score, may spawn pickups and lowers the enemy count again.
 */
using System . Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine . UI ;
/// <summary>
/// Enemy that chases the player inside rangePersecution, fires a three-shot burst inside
/// rangeAttack, faces the player and takes fixed damage per projectile tag. The flags below are
/// per instance except the static faceLeft and enemyDefeated, so one enemy's attack or knockback
/// state affects only that enemy.
/// </summary>
public class E021CV3Script : MonoBehaviour
{
        /// <summary>
        /// Start replaces this through EnemyMaxHP only for player levels below 5 or exactly 5, 10,
        /// 15, 20 or 25. Any other level keeps the serialized value, so at level 7 the enemy starts
        /// with 7 HP unless the Inspector sets another.
        /// </summary>
        public float MaxHP = 7;
        public float enemyStandardSpeed = 1.5f; //Velocidad de movimiento del enemigo
        public float rangeVision = 6.0f;        // Rango de vision del enemigo
        public float rangeClose = 1.0f;         // Rango en el cual el enemigo se acerca rapidamente al jugador
        public float rangeAttack = 3.0f;        // Rango donde puede atacar al jugador
        public float rangePersecution = 6.5f;

        Transform player ;
        public SpriteRenderer spriteRenderer;
        public Animator animator;
        public Rigidbody2D rb2D;
        public Collider2D colaider;      
        public float actualHP;
        public float enemySpeed;
        public float closeSpeed;
        private float inicialSpeed = 2.0f;
        /// <summary>
        /// Rate of the HP bar animation in fill units per second. At Unity's default 0.02 s physics
        /// step, MoveTowards may move 2 units, more than the whole 0 to 1 fill range, so the bar
        /// reaches its target within one step.
        /// </summary>
        float speed = 100.0f;
        /// <summary>
        /// Drop-timer phase, written by RandomizeDrop and read by EnemyDefeat, which spawns an orb
        /// only when it is 2.
        /// </summary>
        int i = 0;
        public float DropRecovery;
        public float [] RandomDrop;
        public float playerPos;
        public static bool faceLeft;
        public bool OnRange ;
        public bool Attack ;
        public static bool enemyDefeated ;
        /// <summary>
        /// Both knockback flags are raised together by OutOfKnockBack. This one clears after 0.1 s;
        /// it blocks hits from every tag except BulletGatlingun and also halts the chase.
        /// </summary>
        public bool EnemyOnKnockBack ;
        /// <summary>
        /// Clears 0.3 s after a hit and is the only gate on BulletGatlingun, so Gatling hits land
        /// at most once per 0.3 s, while other tags can land again after 0.1 s.
        /// </summary>
        public bool EnemyKnockBack ;
        public bool CanMove ;
        public Transform EnDefPartic;
        public Transform PointImpact;
        public Transform SpawnOrbe;
        public Transform ProjectilSpawn;
        public Transform ProjectilSpawnA;
        public Transform ProjectilSpawnB;
        public Transform SpawnDropRecovery;
        public GameObject EnemyDefeatParticlesPrefab;
        public GameObject HitParticlesPrefab;
        public GameObject OrbePrefab;
        public GameObject ProjectilPrefab;
        public GameObject DropRecoveryPrefab;
        public AudioSource audioSource;
        public AudioClip soundDamage;
        Transform colPos;
        public float PLD;
        public float PLDamage;
        public Image EnemyHPBarr;
        public Text EnemyMaxHPtext;
        private float actualState;
        public Transform CanvasPos;
        public GameObject CanvasE;

// Start is called before the first frame update
    void Start()
    {
        StageTimeScript.NoEnemiesOnField++;
        // A value of exactly 1 lowers this instance's base speed by 1 unit per second, e.g. 1.5
        // becomes 0.5. Each instance applies it once, to its own field.
        if (GameStatusScript.EnemySpeedPurchased == 1.0f)
        {
            enemyStandardSpeed = enemyStandardSpeed-1;   
        }
        else
        {
            enemyStandardSpeed = enemyStandardSpeed-0;    
        }
        // This changes the project-wide 2D collision matrix, so layers 9 and 10 stop colliding for
        // every object, not just this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        PLD = PlayerScript.PlayerLevel;
        
        EnemyMaxHP ();

        actualHP = MaxHP;

        rb2D = GetComponent <Rigidbody2D>();

        // Assigning a Vector2 keeps x and y and sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // If no object carries the Player tag, FindGameObjectWithTag returns null and this line
        // throws. The cached transform is read on every physics step.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        
        // Only the last two assignments decide the starting state. Fill and actualState both end
        // at actualHP/MaxHP, which is 1 because actualHP was just set to MaxHP.
        actualState = EnemyHPBarr.fillAmount;   
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState,Time.deltaTime * speed);   

        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP/MaxHP;
        RefreshHP(actualHP/MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController ();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        playerPos = Vector2.Distance(player.position, rb2D.position);
            

        if (EnemyOnKnockBack)
        {
            enemySpeed = closeSpeed;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = enemyStandardSpeed;
        }
        

        // The chase runs only inside rangePersecution, outside knockback, between volleys and
        // while PlayerScript.ToEvent is 0. Each step moves at most enemySpeed times the step time,
        // e.g. 1.5 × 0.02 = 0.03 units, and MoveTowards stops on the player's position rather than
        // passing it.
        if(playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0 )
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, (enemySpeed * Time.deltaTime) );
                rb2D.MovePosition(newPos);
        }

        //ChangeSpeed
        if(playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }
        else
        {
            enemySpeed = enemyStandardSpeed;
        }

        //OnRangeAttack
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0 )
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


        if(player.position.x <= transform.position.x )
        {
            transform.localScale = new Vector3 (1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f,1f );
        }
        else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3 (-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f,1f );
        }

        Attacking ();
        StartCoroutine(RandomizeDrop());
    }
        void Attacking()
    {
        // Fires once per cycle: one projectile now and two more 0.5 s later. No new volley can
        // start for 3 s, because Attack stays true until CanAttack clears it.
        if(OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke looks the method up by name, so renaming SpawnProjectil breaks this without a
            // compile error.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }
        void SpawnProjectil ()
        {
            Instantiate(ProjectilPrefab, ProjectilSpawnA.position, ProjectilSpawnA.rotation);
            Instantiate(ProjectilPrefab, ProjectilSpawnB.position, ProjectilSpawnB.rotation);
        }
        IEnumerator CanAttack ()
        {
            yield return new WaitForSeconds (0.5f);
            CanMove = true;
            yield return new WaitForSeconds (2.5f);
            Attack = false;
        }
        /// <summary>
        /// A run entered while i is 0 holds i at 0 for 1 s, at 1 for the next second and at 2 for 2
        /// s before resetting. Runs entered with any other value end at once. Because FixedUpdate
        /// starts a run on every step that still sees 0, several runs overlap and their writes
        /// interleave.
        /// </summary>
        IEnumerator RandomizeDrop ()
        {
            if(i==0)
            {
                yield return new WaitForSeconds (1f);
                i=1;
                if (i == 1)
                {
                    yield return new WaitForSeconds (1f);
                    i=2;
                    if (i == 2)
                    {
                        yield return new WaitForSeconds (2f);
                        i=0;
                    }
                }
            }
        }    

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Gatling hits spawn particles at the bullet's own transform and are gated by the 0.3 s
        // EnemyKnockBack window. Every other tag below uses PointImpact and the 0.1 s
        // EnemyOnKnockBack window.
        if(col.tag == "BulletGatlingun")
            {
            if (EnemyKnockBack == false)
            {
                colPos = col.transform ;
                Instantiate (HitParticlesPrefab, colPos.position,colPos.rotation);  
                DownHP ();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy ());
            }
        }
            
        // A collider has a single tag, so at most one branch runs per contact. Damage per tag:
        // Bullet 12, BulletB 15, BulletC 18, BulletD 23, BulletE 30, Grenade 15, Splash 12,
        // Gatling 12.
        if(col.tag == "Bullet" )
            {
                if (EnemyOnKnockBack == false)
                {
                    Instantiate (HitParticlesPrefab, PointImpact.position,PointImpact.rotation);
                    DownHP ();
                    CheckHP();
                    StartCoroutine(OutOfKnockBack());
                    StartCoroutine(ChangeColorEnemy ());
                }
            }
        if(col.tag == "BulletB" )
            {
                if (EnemyOnKnockBack == false)
                {
                    Instantiate (HitParticlesPrefab, PointImpact.position,PointImpact.rotation);
                    DownHPb ();
                    CheckHP();
                    StartCoroutine(OutOfKnockBack());
                    StartCoroutine(ChangeColorEnemy ());
                }
            }
        if(col.tag == "BulletC" )
            {
                if (EnemyOnKnockBack == false)
                {
                    Instantiate (HitParticlesPrefab, PointImpact.position,PointImpact.rotation);
                    DownHPc ();
                    CheckHP();
                    StartCoroutine(OutOfKnockBack());
                    StartCoroutine(ChangeColorEnemy ());
                }
            }
        if(col.tag == "BulletD" )
            {
                if (EnemyOnKnockBack == false)
                {
                    Instantiate (HitParticlesPrefab, PointImpact.position,PointImpact.rotation);
                    DownHPd ();
                    CheckHP();
                    StartCoroutine(OutOfKnockBack());
                    StartCoroutine(ChangeColorEnemy ());
                }
            }
        if(col.tag == "BulletE" )
            {
                if (EnemyOnKnockBack == false)
                {
                    Instantiate (HitParticlesPrefab, PointImpact.position,PointImpact.rotation);
                    DownHPe ();
                    CheckHP();
                    StartCoroutine(OutOfKnockBack());
                    StartCoroutine(ChangeColorEnemy ());
                }
            }
        if(col.tag == "Grenade" )
            {
                if (EnemyOnKnockBack == false)
                {
                    Instantiate (HitParticlesPrefab, PointImpact.position,PointImpact.rotation);
                    DownHPG ();
                    CheckHP();
                    StartCoroutine(OutOfKnockBack());
                    StartCoroutine(ChangeColorEnemy ());
                }
            }
        if(col.tag == "Splash" )
            {
                if (EnemyOnKnockBack == false)
                {
                    Instantiate (HitParticlesPrefab, PointImpact.position,PointImpact.rotation);
                    DownHPS ();
                    CheckHP();
                    StartCoroutine(OutOfKnockBack());
                    StartCoroutine(ChangeColorEnemy ());
                }
            }
    }
    /// <summary>
    /// Subtracts without clamping and passes the raw ratio on. For example, MaxHP 26 and actualHP 2
    /// give -10 and a ratio near -0.38; EnemyHPController clamps actualHP to 0 on the next step.
    /// </summary>
    public void DownHP ()
        {
            actualHP = actualHP-12;
            RefreshHP(actualHP/MaxHP);
        }
    public void DownHPG ()
        {
            actualHP = actualHP-15;
            RefreshHP(actualHP/MaxHP);
        }
    public void DownHPS ()
        {
            actualHP = actualHP-12;
            RefreshHP(actualHP/MaxHP);
        }
    public void DownHPb ()
        {
            actualHP = actualHP-15;
            RefreshHP(actualHP/MaxHP);
        }
    public void DownHPc ()
        {
            actualHP = actualHP-18;
            RefreshHP(actualHP/MaxHP);
        }
    public void DownHPd ()
        {
            actualHP = actualHP-23;
            RefreshHP(actualHP/MaxHP);
        }
    public void DownHPe ()
        {
            actualHP = actualHP-30;
            RefreshHP(actualHP/MaxHP);
        }
    /// <summary>
    /// Worked example: at player level 3, MaxHP is 26, so Bullet hits leave 14, then 2, then -10,
    /// and the third hit defeats the enemy. A single BulletE hit removes 30 and defeats it at once.
    /// </summary>
    void EnemyMaxHP ()
        {
            PLD = PlayerScript.PlayerLevel;

            PLDamage = 24 ;

            //Level 1
            if(PlayerScript.PlayerLevel < 5)
                {
                    MaxHP = 26 ;
                }
            if(PlayerScript.PlayerLevel == 5)
                {
                    MaxHP = 29;
                }
            if(PlayerScript.PlayerLevel == 10)
                {
                    MaxHP = 34 ;
                }
            if(PlayerScript.PlayerLevel == 15)
                {
                    MaxHP = 38 ;
                }
            if(PlayerScript.PlayerLevel == 20)
                {
                    MaxHP = 43 ;
                }
            if(PlayerScript.PlayerLevel == 25)
                {
                    MaxHP = 49 ;
                }
        }
    /// <summary>
    /// A lethal hit schedules EnemyDefeat by name 0.1 s later; during that delay, the knockback
    /// window the caller opens blocks most repeat hits. A non-lethal hit plays soundDamage.
    /// </summary>
    public void CheckHP ()
        {
            enemyDefeated = false;

            if(actualHP <= 0)
                {
                    Invoke("EnemyDefeat", 0.1f);
                }
            else
            {
                audioSource.clip = soundDamage;
                audioSource.Play();
            }
        }
    public void RefreshHP (float healthPercentage)
        {
            actualState = healthPercentage;
        }
    void EnemyHPController ()
        {
        if(EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState,
            Time.deltaTime * speed);
        }

        if(actualHP >= MaxHP )
        {
            actualHP = MaxHP; 
        }
        if(actualHP < 0 )
        {
            actualHP = 0; 
        }
        }    
    /// <summary>
    /// Destroy takes effect only at the end of the frame, so the spawns and score updates below
    /// still run.
    /// </summary>
    public void EnemyDefeat ()
        {
            Destroy (gameObject);
            Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
            
            // The orb depends on timing: it drops only if RandomizeDrop has i at 2 when this runs.
            if (i == 2)
                {
                    Instantiate (OrbePrefab,  SpawnOrbe.position, SpawnOrbe.rotation);
                }

                if(DropRecovery == 1)
                {
                    Instantiate (DropRecoveryPrefab,  SpawnDropRecovery.position, SpawnDropRecovery.rotation);
                }
            
            // Each defeat adds 20 experience and 36 score to PlayerScript's shared totals and
            // removes the enemy from the count raised in Start.
            PlayerScript.PlayerExp = PlayerScript.PlayerExp+20;
            PlayerScript.Score = PlayerScript.Score+36;
            StageTimeScript.NoEnemiesOnField--;
        }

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
    /// A 0.2 s flash: first a tint with blue at 170/255 (light yellow), then white at alpha
    /// 180/255, then opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy ()
        {
            Color FirstColor = new Color(1, 1, 1, 1);
            FirstColor = new Color(1, 1, 170/255f, 1);
            spriteRenderer.color = FirstColor;

            yield return new WaitForSeconds(0.1f);
            Color newColor = new Color(1, 1, 1, 1);
            newColor = new Color(1, 1, 1, 180/255f);
            spriteRenderer.color = newColor;

            yield return new WaitForSeconds(0.1f);
            Color lastColor = new Color(1, 1, 1, 1);
            lastColor = new Color(1, 1, 1, 255/255f);
            spriteRenderer.color = lastColor;
        }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
