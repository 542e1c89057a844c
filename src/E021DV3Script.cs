/*
 * Runs one enemy whose HP and most hit damage scale with PlayerScript.PlayerLevel. EnemyMaxHP
 * derives PLDamage and MaxHP once in Start, and the DownHP methods subtract PLDamage-based
 * amounts, so a given tag needs about the same number of hits at each listed level. FixedUpdate
 * handles the bar, chase, range flag, facing, volley cycle and drop timer each physics step.
 * Trigger hits feed the DownHP methods and CheckHP, and EnemyDefeat pays out experience and score.
 * It never reads or changes StageTimeScript's enemy count.
 */
using System . Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine . UI ;


public class E021DV3Script : MonoBehaviour
{
        /// <summary>
        /// Start replaces this only for player levels below 5 or exactly 5, 10, 15, 20 or 25. At
        /// level 7, for instance, MaxHP stays at the serialized value (7 by default) while PLDamage
        /// is 14.5, so one Bullet hit defeats the enemy.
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
        float speed = 100.0f;
        /// <summary>
        /// Phase of the drop timer; EnemyDefeat spawns an orb only when it is 2.
        /// </summary>
        int i = 0;
        public float DropRecovery;
        public float [] RandomDrop;
        public float playerPos;
        public static bool faceLeft;
        public bool OnRange ;
        public bool Attack ;
        public static bool enemyDefeated ;
        public bool EnemyOnKnockBack ;
        /// <summary>
        /// OutOfKnockBack raises this together with EnemyOnKnockBack. EnemyOnKnockBack clears after
        /// 0.1 s and gates every tag except BulletGatlingun; this flag clears after 0.3 s and gates
        /// Gatling hits alone.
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
        // A value of exactly 1 slows this instance by 1 unit per second, e.g. 1.5 becomes 0.5.
        if (GameStatusScript.EnemySpeedPurchased == 1.0f)
        {
            enemyStandardSpeed = enemyStandardSpeed-1;   
        }
        else
        {
            enemyStandardSpeed = enemyStandardSpeed-0;    
        }
        // This alters the global 2D collision matrix, so layers 9 and 10 stop colliding for all
        // objects.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        PLD = PlayerScript.PlayerLevel;
        
        // Must run before actualHP is assigned, so the enemy starts at the level-based maximum.
        EnemyMaxHP ();

        actualHP = MaxHP;

        rb2D = GetComponent <Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // Throws if no object carries the Player tag, because FindGameObjectWithTag then returns
        // null.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        
        // Only the final two assignments matter: the bar and actualState both end at
        // actualHP/MaxHP, which is 1 here.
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
        

        // Moves toward the player only inside rangePersecution, outside the 0.1 s knockback,
        // between volleys and while ToEvent is 0. A step covers enemySpeed × step time, e.g. 0.03
        // units at 1.5 and 0.02 s.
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


        // An equal x counts as left; the body and the canvas flip their x scale together, and
        // faceLeft is shared by every instance.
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
        // One projectile fires immediately and two more 0.5 s later. Attack stays true for 3 s,
        // which both pauses the chase and blocks the next volley.
        if(OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The call is by method name, so renaming SpawnProjectil fails only at run time.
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
        /// Entered with i at 0, a run keeps i at 0 for 1 s, 1 for 1 s and 2 for 2 s, then resets
        /// it. Any other entry value ends the run immediately. A run starts each step that still
        /// sees 0, so runs overlap.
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
        // Gatling particles appear at the bullet's transform and use the longer 0.3 s gate; the
        // other tags use PointImpact and the 0.1 s gate.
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
    /// Removes PLDamage, e.g. 10.5 at level 5 against a MaxHP of 23, leaving 12.5, then 2, then
    /// -8.5: three Bullet hits. Grenade and Splash below stay fixed at 15 and 12, whatever the
    /// level.
    /// </summary>
    public void DownHP ()
        {
            actualHP = actualHP-PLDamage;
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
    /// <summary>
    /// BulletB and BulletC add 3 to PLDamage, BulletD 5 and BulletE 7. At level 5 that is 13.5,
    /// 13.5, 15.5 and 17.5, so BulletE needs two hits on 23 HP.
    /// </summary>
    public void DownHPb ()
        {
            actualHP = actualHP-(PLDamage+3);
            RefreshHP(actualHP/MaxHP);
        }
    public void DownHPc ()
        {
            actualHP = actualHP-(PLDamage+3);
            RefreshHP(actualHP/MaxHP);
        }
    public void DownHPd ()
        {
            actualHP = actualHP-(PLDamage+5);
            RefreshHP(actualHP/MaxHP);
        }
    public void DownHPe ()
        {
            actualHP = actualHP-(PLDamage+7);
            RefreshHP(actualHP/MaxHP);
        }
    /// <summary>
    /// PLDamage is 2·PLD + 0.5, and MaxHP works out to 4·PLD + 3. Level 1 gives 2.5 and 7, level 10
    /// gives 20.5 and 43, and level 25 gives 50.5 and 103.
    /// </summary>
    void EnemyMaxHP ()
        {
            PLD = PlayerScript.PlayerLevel;

            PLDamage = (PLD * 2)+1-0.5f ;

            //Level 1
            if(PlayerScript.PlayerLevel < 5)
                {
                    MaxHP = (PLDamage + 0.5f ) * 2  + 1 ;
                }
            if(PlayerScript.PlayerLevel == 5)
                {
                    MaxHP = (PLDamage + 0.5f ) * 2+ 1;
                }
            if(PlayerScript.PlayerLevel == 10)
                {
                    MaxHP = (PLDamage + 0.5f ) * 2+ 1;
                }
            if(PlayerScript.PlayerLevel == 15)
                {
                    MaxHP = (PLDamage + 0.5f ) * 2+ 1;
                }
            if(PlayerScript.PlayerLevel == 20)
                {
                    MaxHP = (PLDamage + 0.5f ) * 2+ 1;
                }
            if(PlayerScript.PlayerLevel == 25)
                {
                    MaxHP = (PLDamage + 0.5f ) * 2+ 1 ;
                }
        }
    /// <summary>
    /// At 0 or below, EnemyDefeat is invoked by name 0.1 s later; otherwise soundDamage plays.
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
    /// <summary>
    /// At speed 100 and the default 0.02 s step, a call may move the fill 2 units, so the bar
    /// reaches actualState in one step; actualHP is clamped only afterwards, into 0..MaxHP.
    /// </summary>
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
    public void EnemyDefeat ()
        {
            // Destruction is deferred to the end of the frame, so the particles, drops and rewards
            // below are still produced.
            Destroy (gameObject);
            Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
            
            // Whether the orb spawns depends on the drop timer's phase at this moment.
            if (i == 2)
                {
                    Instantiate (OrbePrefab,  SpawnOrbe.position, SpawnOrbe.rotation);
                }

                if(DropRecovery == 1)
                {
                    Instantiate (DropRecoveryPrefab,  SpawnDropRecovery.position, SpawnDropRecovery.rotation);
                }
            
            // Adds 20 experience and 36 score to PlayerScript's static totals.
            PlayerScript.PlayerExp = PlayerScript.PlayerExp+20;
            PlayerScript.Score = PlayerScript.Score+36;
        }

    /// <summary>
    /// Opens both knockback windows, closing EnemyOnKnockBack after 0.1 s and EnemyKnockBack after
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
    /// Flashes for 0.2 s: a light yellow tint, then semi-transparent white, then opaque white.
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
