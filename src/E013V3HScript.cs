/*
 * Runs one ranged enemy in a 2D Unity scene: each physics step it measures the distance to the
 * player, chases inside rangePersecution, sets OnRange, turns to face the player, and fires a
 * two-projectile burst when ready. Health is derived once in Start from the player's level and
 * drops on trigger hits from the player's projectile tags, each hit opening a short knockback
 * window and a colour flash. Damage methods only store a target fraction through RefreshHP, and
 * EnemyHPController moves the bar toward it each step. At zero health the enemy destroys itself
 * after 0.1 s, spawns effects and drops, and adds to PlayerScript's static counters.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E013V3HScript : MonoBehaviour
{
    //AI Enemigo
        public float enemySpeed = 4.5f;
        public float rangeVision = 6f;

        public float rangeClose = 1f;

        public float rangeShoot = 1.5f;

        /// <summary>
        /// Below this distance, with PlayerScript.ToEvent at 0, OnRange turns true and Attacking
        /// may fire.
        /// </summary>
        public float rangeAttack = 2.5f;

        /// <summary>
        /// The chase only runs while playerPos is at most this distance.
        /// </summary>
        public float rangePersecution = 5f;
    
        /// <summary>
        /// Cached in Start from the "Player" tag; every distance and facing test reads it.
        /// </summary>
        Transform player;

    //sprite
        public SpriteRenderer spriteRenderer;

    
    //ANIMATOR
        public Animator animator;

    
    //FISICAS
        public Rigidbody2D rb2D;
        public Collider2D colaider;

    //Stats
        public float actualHP;
        public float MaxHP;

        /// <summary>
        /// Drop phase counter that RandomizeDrop moves through 0, 1 and 2; an orb drops on defeat
        /// only while it is 2.
        /// </summary>
        int i;

        /// <summary>
        /// A recovery item drops on defeat only when this is exactly 1.
        /// </summary>
        public float DropRecovery;
        public float[] RandomDrop;

    //Variables
        private float inicialSpeed = 2f;

        /// <summary>
        /// Rate for the HP bar: the fill may move speed times the step time per step, so at 100
        /// with a 0.02 s step it can move 2, more than the whole 0..1 range, and reaches its target
        /// in one step.
        /// </summary>
        private float speed = 100f;

        public float playerPos;

        /// <summary>
        /// faceLeft and enemyDefeated are static, so every instance of this enemy shares them; the
        /// other flags belong to each enemy, so being hit or attacking changes them for that one only.
        /// </summary>
        public static bool faceLeft;

        public bool OnRange;

        public bool Attack;

        public static bool enemyDefeated;

        public bool EnemyOnKnockBack;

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

        Transform colPos;

    //HP Controler
        public float PLD;
        /// <summary>
        /// Damage of a basic hit and also the base of MaxHP; EnemyMaxHP sets it from the player
        /// level.
        /// </summary>
        public float PLDamage;

        public Image EnemyHPBarr;

        public Text EnemyMaxHPtext;

        /// <summary>
        /// Target fill fraction for the HP bar, written by RefreshHP and approached by
        /// EnemyHPController.
        /// </summary>
        private float actualState;


    //Ajustar canvas
        public Transform CanvasPos;
        public GameObject CanvasE;

    // Start is called before the first frame update
    void Start()
    {
        // Turns off collisions between physics layers 9 and 10 for the whole physics world, not
        // only for this object.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        PLD = PlayerScript.PlayerLevel;

        // Must run before actualHP is set because it computes MaxHP; at player levels other than
        // 5, 10, 15, 20 or 25 MaxHP keeps its Inspector value.
        EnemyMaxHP();
        
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        // Building through a Vector2 drops z, so x and y stay the same and the enemy is placed at
        // z = 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // enemyDefeated is shared, so each new enemy's Start clears it for all of them.
        enemyDefeated = false;

        EnemyOnKnockBack = false;

        EnemyKnockBack = false;

        CanMove = true;

        Attack = false;

        // Start throws if no object tagged Player exists yet, since the result is dereferenced at
        // once.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        //HP bar magic
        actualState = EnemyHPBarr.fillAmount; 
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount,actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1f;
        EnemyHPBarr.fillAmount = actualHP/MaxHP;

        RefreshHP(actualHP/MaxHP);
        //Fin Magic
    }

    // Called every physics step
    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        // Clamps actualHP into 0..MaxHP and eases the bar toward actualState.
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Knockback freezes the enemy: speed is 0 while EnemyOnKnockBack is set, which
        // OutOfKnockBack keeps for 0.1 s after a hit.
        if(EnemyOnKnockBack)
        {
                enemySpeed = 0f;
        }

        else if(!EnemyOnKnockBack)
        {
                enemySpeed = 4.5f;
        }

        // Chases only outside knockback, with no attack cooldown running and PlayerScript.ToEvent
        // at 0. Example: at 4.5 units per second and a 0.02 s step, the enemy moves 0.09 units
        // toward the player.
        if(playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0f)
        {
            Vector2 target = new Vector2(player.position.x, player.position. y);

            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);

            rb2D.MovePosition(newPos);
        }

        if(playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }

        else
        {
            enemySpeed = 4.5f;
        }

        // OnRange keeps its previous value when the distance is exactly rangeAttack, or when an
        // event is active and the distance lies between rangeClose and rangeAttack. Example: at
        // 2.0 with ToEvent non-zero, the first test fails, 2.0 is not above 2.5, and 2.0 is not
        // below 1, so nothing is written.
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0f)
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

        // Mirrors the x scale to face the player: 1 with faceLeft true when the player is to the
        // left, -1 when to the right, and the canvas x scale takes the same sign. At equal x
        // nothing changes.
        if(player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale  = new Vector3(0.2f, 0.2f, 1f);
        }

        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale  = new Vector3(-0.2f, 0.2f, 1f);
        }

        // Runs after OnRange is updated, so the attack decision uses this step's distance.
        Attacking();

        // Starts a drop-phase coroutine every step; only one that begins while i is 0 advances the
        // phase, and the others end at once.
        StartCoroutine(RandomizeDrop());

        Random.Range(0, RandomDrop.Length);
    }

    /// <summary>
    /// Fires one projectile now and one 0.5 s later when the player is in range, no cooldown is
    /// running and no event is active. Attack stays true for 3 s through CanAttack, which blocks
    /// another burst and also stops the chase.
    /// </summary>
    void Attacking()
    {
        if(OnRange && !Attack && PlayerScript.ToEvent == 0f)
        {
            Attack = true;

            CanMove = false;

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

            // Invoke finds the method by its name string, so renaming SpawnProjectil stops the
            // second shot without any compile error.
            Invoke("SpawnProjectil", 0.5f);
            
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    

    /// <summary>
    /// Cooldown: CanMove returns after 0.5 s and Attack clears after 3 s in total, so a new burst
    /// starts at most every 3 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);

        CanMove = true;

        yield return new WaitForSeconds(2.5f);

        Attack = false;
    }

    /// <summary>
    /// Moves i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 more seconds.
    /// If i is not 0 when it starts, it ends immediately, and once reached, each inner check always
    /// passes.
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
    /// Each projectile tag picks a damage method, and every hit then runs CheckHP, a knockback
    /// window and a colour flash. BulletGatlingun is gated by EnemyKnockBack (0.3 s after a hit)
    /// and spawns particles at the bullet itself; the other tags are gated by EnemyOnKnockBack (0.1
    /// s) and spawn them at PointImpact.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;

            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            DownHP();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHP();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());
        }
        
        if(col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPb();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPc();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPd();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPe();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());
        }

        // Grenade and Splash deal fixed damage, 40 and 30, that does not scale with the player
        // level.
        if(col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPG();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Splash" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPS();

            CheckHP();

            StartCoroutine(OutOfKnockBack());

            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Player")
        {
            bool onHG = PlayerScript.OnHG != 0;
        }
    }

    /// <summary>
    /// Subtracts PLDamage and passes the new fraction to RefreshHP; actualHP may go below 0 here
    /// and is clamped on the next EnemyHPController call.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;

        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPG()
    {
        actualHP = actualHP - 40f;

        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - 30f;

        RefreshHP(actualHP/MaxHP);
    }

    /// <summary>
    /// Example at player level 5: PLDamage is 10.5, so this hit removes 22.5.
    /// </summary>
    public void DownHPb()
    {
        actualHP = actualHP - (PLDamage + 12f);

        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 10f);

        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 9f);

        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 7f);

        RefreshHP(actualHP/MaxHP);
    }

    /// <summary>
    /// At zero or below, defeat is scheduled 0.1 s later through Invoke by name; otherwise the hurt
    /// clip replaces the source's clip and plays.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;

        if(actualHP <= 0f)
        {
            Invoke("EnemyDefeat", 0.1f);
        }

        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    //HP BAR
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    private void EnemyHPController()
    {
        if(EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount,actualState, Time.deltaTime * speed);
        }

        if(actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }

        if(actualHP < 0f)
        {
            actualHP = 0f;
        }
    }
    //Fin HP Bar

    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the rest of this method still runs and
        // can read this object's transforms.
        Destroy(gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb drops only if the phase counter is 2 at the moment of defeat.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if(DropRecovery == 1f)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Rewards go straight into PlayerScript's static counters: 18 to LevelExp and 22 to
        // LevelPoints.
        PlayerScript.LevelExp = PlayerScript.LevelExp + 18f;

        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 22f;
    }

    /// <summary>
    /// PLDamage = level * 2 + 0.5, and MaxHP = (PLDamage + 0.5) * 3 plus a bonus that shrinks by 5
    /// per tier. Example: level 5 gives PLDamage 10.5 and MaxHP 11 * 3 + 50 = 83; level 25 gives
    /// 50.5 and 51 * 3 + 30 = 183. Levels are compared exactly, so any other level leaves MaxHP
    /// unchanged.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;

        PLDamage = PLD*2f +1f - 0.5f;

        if(PlayerScript.PlayerLevel == 5f)
        {
            MaxHP = ((PLDamage + 0.5f)*3f)+50f;
        }

        if(PlayerScript.PlayerLevel == 10f)
        {
            MaxHP = ((PLDamage + 0.5f)*3f)+45f;
        }

        if(PlayerScript.PlayerLevel == 15f)
        {
            MaxHP = ((PLDamage + 0.5f)*3f)+40f;
        }

        if(PlayerScript.PlayerLevel == 20f)
        {
            MaxHP = ((PLDamage + 0.5f)*3f)+35f;
        }

        if(PlayerScript.PlayerLevel == 25f)
        {
            MaxHP = ((PLDamage + 0.5f)*3f)+30f;
        }
    }

    /// <summary>
    /// Sets both flags, clears EnemyOnKnockBack after 0.1 s and EnemyKnockBack after 0.3 s in
    /// total; the first pauses the chase and gates most hits, and the second gates only Gatling
    /// bullets.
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
    /// 0.1 s, then opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color newColor2 = new Color(1f, 1f, (170/255f), 1f);
        spriteRenderer.color = newColor2;

        yield return new WaitForSeconds(0.1f);

        Color newColor1 = new Color(1f, 1f, 1f, (180/255f));
        spriteRenderer.color = newColor1;

        yield return new WaitForSeconds(0.1f);

        Color newColor3 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = newColor3;
    }

    /// <summary>
    /// Scene-view circles for rangeVision, rangeClose and rangeAttack; the chase range is not
    /// drawn.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        Gizmos.DrawWireSphere(transform.position, rangeVision);

        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
