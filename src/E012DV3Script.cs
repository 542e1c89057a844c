/*
 * Controls one ranged enemy that hunts the player. On every physics step it measures the distance
 * to the player, moves toward them inside rangePersecution, shoots inside rangeAttack at most
 * every 2 s, mirrors itself to face them and eases its HP bar. Trigger contacts with tagged
 * projectiles cost HP scaled by PlayerScript.PlayerLevel, start a knockback window that halts
 * chasing and most hits, and flash the sprite. At zero HP, EnemyDefeat is invoked after 0.1 s.
 * Start has to run first to compute MaxHP and PLDamage and find the Player object. EnemyDefeat
 * spawns drops gated by the i counter and DropRecovery, and it raises PlayerScript's experience
 * and score.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E012DV3Script : MonoBehaviour
{

    public SpriteRenderer spriteRenderer;
    public float enemySpeed = 3f;
    public float enemyStandardSpeed = 3f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    /// <summary>
    /// Pursuit range. Within it the enemy steps toward the player unless it is knocked back or
    /// PlayerScript.ToEvent is not 0. Outside it the Move animation is disabled.
    /// </summary>
    public float rangePersecution = 6.5f;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    private Transform player;
    public float closeSpeed;
    /// <summary>
    /// Counter that RandomizeDrop moves through 0, 1 and 2. An orb is dropped on defeat only while
    /// it reads 2.
    /// </summary>
    private int i = 0;
    /// <summary>
    /// EnemyDefeat spawns the recovery prefab only if this inspector value is exactly 1.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Holds the player's distance from this Rigidbody2D, recomputed every physics step, not a
    /// coordinate.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// faceLeft is static, so every instance shares it; the other flags belong to each enemy, so one
    /// enemy's knockback or cooldown does not affect the others.
    /// </summary>
    public static bool faceLeft = false;
    public bool OnRange = false;
    public bool Attack = false;
    //HP E01
    public float MaxHP = 40f;
    public float actualHP;
    private float inicialSpeed = 2f;
    /// <summary>
    /// HP bar fill change per second. With the default 0.02 s physics step this allows 2 per step,
    /// so any new target within 0 to 1 is reached at once.
    /// </summary>
    private float speed = 100f;
    //Particles
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public Transform SpawnDropRecovery;
    //Prefabs
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;
    //EnemyStatus
    public static bool enemyDefeated;
    /// <summary>
    /// Set during the first 0.1 s after a hit. It stops chasing and all tags except gatling
    /// bullets.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// Set for 0.3 s after a hit. Only gatling bullets are filtered by it.
    /// </summary>
    public bool EnemyKnockBack;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;
    //EnemyDamage
    public float PLD;
    /// <summary>
    /// Base hit damage of 3 * level + 0.5. BulletB to BulletE add 1, 2, 3 and 5 to it.
    /// </summary>
    public float PLDamage;
   //Enemy UI
   public Image EnemyHPBarr;
   public Text EnemyMaxHPtext;
   /// <summary>
   /// HP fraction that EnemyHPController moves the bar toward.
   /// </summary>
   private float actualState;
   public Transform CanvasPos;
   public GameObject CanvasE;



    void Start()
    { 

        // Starting from the default of 3, both branches end at 2. Only another inspector value
        // makes them differ.
        if (GameStatusScript.EnemySpeedPurchased == 1f)
        {
            enemyStandardSpeed = enemyStandardSpeed - 1;
        }
        else
        {
            enemyStandardSpeed = 2;
        }


        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();
        // Changes the global collision matrix: layers 9 and 10 stop colliding for every object in
        // the scene.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        // Throws if no object is tagged Player when this enemy starts.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // At this point actualHP equals MaxHP, so the bar starts full and RefreshHP records 1 as
        // its target.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
         
    }

    /// <summary>
    /// Refreshes the HP text and bar, then uses the freshly measured distance to chase, attack and
    /// face the player.
    /// </summary>
    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString("");
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);
        playerPos = Vector2.Distance(player.position, rb2D.position);


        // While EnemyOnKnockBack is true the pursuit block below is skipped.
        if (EnemyOnKnockBack)
        {
            enemySpeed = closeSpeed;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = enemyStandardSpeed;
        }


        // Example: at speed 2 with a 0.02 s step, the enemy advances 0.04 units per step and
        // MoveTowards stops exactly on the target.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
            animator.SetBool("Move", true);
        }

        if (playerPos > rangePersecution)
        {
            animator.SetBool("Move", false);
        }

        // Within rangeClose only the Move animation stops; the pursuit step above has already run
        // this step.
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
            animator.SetBool("Move", false);
        }
        else 
        {
            enemySpeed = 3;
        }

        // Fires only when Attack is false. CanAttack resets it 2 s later, which spaces out the
        // shots.
        if (playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }

        // Mirrors the x scale toward the player and flips the canvas x scale with it. Equal x
        // positions leave both unchanged. The static faceLeft keeps whatever the last updated
        // enemy wrote.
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


        // Starts one RandomizeDrop coroutine per physics step; any that starts while i is not 0
        // finishes immediately.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);

    }

     /// <summary>
     /// Locks attacking, plays the attack trigger, spawns one projectile at ProjectilSpawn and
     /// schedules the unlock.
     /// </summary>
     private void Attacking()
    {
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
    /// Starting from i at 0, a coroutine sets i to 1 after 1 s, to 2 after another 1 s, and back to
    /// 0 after 2 s more. Coroutines started before the first one leaves 0 run in parallel, so their
    /// writes interleave.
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
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }

    

    /// <summary>
    /// Only one branch can match a collider's tag. Each accepted hit plays the same steps:
    /// particles, damage, defeat check, knockback and flash.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
    // Gatling bullets are filtered by the longer 0.3 s flag and spawn particles at the bullet's
    // transform. Other tags use the 0.1 s flag and PointImpact.
    if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
    {
        colPos = col.transform;
        Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
        DownHP();
        CheckHP();
        StartCoroutine(OutOfKnockBack());
        StartCoroutine(ChangeColorEnemy());
    }

       // Example at level 2 (PLDamage 6.5, MaxHP 20): four Bullets are needed (13.5, 7, 0.5, then
       // below zero), while two BulletE hits at 11.5 each are enough.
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

       // Grenade and Splash remove a flat 20 and 12, independent of player level.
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
    /// The fraction passed on can drop below 0 on the killing hit. EnemyHPController later clamps
    /// actualHP.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPG()
    {
        actualHP -= 20;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPS()
    {
        actualHP -= 12;
        RefreshHP(actualHP/MaxHP);
    }
     public void DownHPb()
    {
        actualHP -= PLDamage + 1;
        RefreshHP(actualHP/MaxHP);
    }
     public void DownHPc()
    {
        actualHP -= PLDamage + 2;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 3;
        RefreshHP(actualHP/MaxHP);
    }

     public void DownHPe()
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP/MaxHP);
    }



    /// <summary>
    /// The killing hit schedules EnemyDefeat 0.1 s later through Invoke. Non-lethal hits play
    /// soundDamage.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat" , 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }



    /// <summary>
    /// Stores the bar's target fraction only; EnemyHPController applies it during FixedUpdate.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {  
      actualState = healthPercentage;
    }

    private void EnemyHPController()
    {
        if(EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }

        // Keeps HP within 0 to MaxHP; this runs after the bar update in the same step.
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
    /// Destroy is deferred to the end of the frame, so the Instantiate calls below still use this
    /// object's transforms.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position,EnDefPartic.rotation);
        // An orb spawns only if the kill lands while i is 2.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
           Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation); 
        }
        // Level 25 and above earns 20 experience and 23 score; below 25 earns 16 and 19.
        if (PlayerScript.PlayerLevel >= 25)
        {
            PlayerScript.PlayerExp += 20f;
            PlayerScript.Score += 23f;
        }
        if (PlayerScript.PlayerLevel < 25)
        {
            PlayerScript.PlayerExp += 16f;
            PlayerScript.Score += 19f;
        }

    }
    /// <summary>
    /// All six level bands apply the same formula, giving MaxHP = 9 * level + 2. For example, at
    /// level 4, PLDamage is 12.5 and MaxHP is 13 * 3 - 1 = 38.
    /// </summary>
    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = PLD * 3 + 1 - 0.5f;
        if (PlayerScript.PlayerLevel < 5){
            MaxHP =  (PLDamage + 0.5f) * 3 - 1;}
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10){                  
            MaxHP =  (PLDamage + 0.5f) * 3 - 1;}                  
        if (PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15){    
            MaxHP =  (PLDamage + 0.5f) * 3 - 1;}    
        if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20){
            MaxHP =  (PLDamage + 0.5f) * 3 - 1;}

        if (PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25){
            MaxHP =  (PLDamage + 0.5f) * 3 - 1;}

        if (PlayerScript.PlayerLevel >= 25){
            MaxHP =  (PLDamage + 0.5f) * 3 - 1;}

    }


    /// <summary>
    /// Each hit runs its own copy, so an earlier copy can clear the flags while a newer hit's
    /// window is still running.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(.2f);
        EnemyKnockBack = false;
    }

    /// <summary>
    /// Tints the sprite with reduced blue, then makes it semi-transparent, each for 0.1 s, and
    /// finally restores opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1f, 1f, 0.6666667f, 1f);
        yield return new WaitForSeconds(.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 0.7058824f);
        yield return new WaitForSeconds(.1f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>
    /// Draws the four range radii as green wire circles in the editor.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position,rangeAttack);
        Gizmos.DrawWireSphere(transform.position,rangePersecution);
    }

}
