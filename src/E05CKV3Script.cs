/*
 * Runs a 2D ranged enemy that chases the object tagged Player, turns to face it and fires
 * projectiles when close. Start sets max HP from the player level and fills the HP bar. Each
 * physics step, FixedUpdate measures distance, moves, sets OnRange and calls Attacking. Trigger
 * hits subtract damage by collider tag, then CheckHP plays a hurt sound or schedules EnemyDefeat.
 * Coroutines time the knockback window, the sprite flash, the attack cooldown and the counter i
 * that decides the orb drop.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class E05CKV3Script : MonoBehaviour
{
    /// <summary>
    /// Base chase speed; Start lowers it by 1 when GameStatusScript.EnemySpeedPurchased is 1, so
    /// the default 3.5 becomes 2.5.
    /// </summary>
    public float standardSpeed= 3.5f;
    
    public float rangeVision = 6f;
    /// <summary>
    /// Inside this distance enemySpeed is set to closeSpeed after the movement step.
    /// </summary>
    public float rangeClose = 1;
    
    public float rangeShoot = 1.5f;
    /// <summary>
    /// Distance under which OnRange can turn true and let Attacking fire.
    /// </summary>
    public float rangeAttack = 2.5f;
    /// <summary>
    /// Chase radius: movement toward the player happens only within this distance.
    /// </summary>
    public float rangePersecution = 5f;

    float inicialSpeed = 2;
    /// <summary>
    /// Rate per second for easing the HP bar; with the default fixed step of 0.02 s the bar can
    /// move 2 per step, more than its whole 0 to 1 range, so it reaches the target in one step.
    /// </summary>
    float speed = 100.0f;

    Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;


    /// <summary>
    /// MaxHP comes from EnemyMaxHP; enemySpeed is picked each step from standardSpeed or
    /// closeSpeed.
    /// </summary>
    public float actualHP, MaxHP, enemySpeed, closeSpeed;

    /// <summary>
    /// Counter cycled by RandomizeDrop; EnemyDefeat drops an orb only while it equals 2.
    /// </summary>
    int i;
    /// <summary>
    /// When exactly 1, defeat also spawns DropRecoveryPrefab.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;
    /// <summary>
    /// faceLeft is static, so every instance of this class reads and writes the same value.
    /// OnRange and Attack are per enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange, Attack;

    public static bool enemyDefeated;
    /// <summary>
    /// Per enemy: a hit on one instance starts knockback timing for that instance only.
    /// </summary>
    public bool EnemyOnKnockBack, EnemyKnockBack;
    public bool CanMove;
    //--General
    public Transform EnDefPartic, PointImpact, SpawnOrbe ,ProjectilSpawn, SpawnDropRecovery;
    public GameObject EnemyDefeatParticlesPrefab,HitParticlesPrefab , OrbePrefab, ProjectilPrefab,DropRecoveryPrefab;
    
    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;
    public float PLD;
    /// <summary>
    /// Base damage per plain bullet hit, set by EnemyMaxHP from the player level.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction for the HP bar, written by RefreshHP and approached by
    /// EnemyHPController.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // 角色單位減速//
        if(GameStatusScript.EnemySpeedPurchased == 1)
        {
            standardSpeed= standardSpeed-1;
        }
        else
        {
            standardSpeed= standardSpeed-0;
        }
         // Physics2D layer settings are global, so this turns off collisions between layers 9 and
         // 10 for every object, not just this enemy.
         Physics2D.IgnoreLayerCollision(9, 10);

        PLD = PlayerScript.PlayerLevel;
        // Must run before the next line, because it is what sets MaxHP.
        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 sets z to 0 while keeping x and y.
        transform.position = new Vector2(transform.position.x,transform.position.y); 
        
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Needs an object tagged Player in the scene at Start; its transform is cached for every
        // later step.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        
        EnemyHPBarr.fillAmount = 1;
        // After Start the bar shows actualHP/MaxHP, which is 1 because actualHP was just set to
        // MaxHP.
        EnemyHPBarr.fillAmount = actualHP/MaxHP;

        // Makes actualState match the bar, so EnemyHPController does not move it on the first
        // step.
        RefreshHP(actualHP/MaxHP);
    }

    
    void FixedUpdate()
    {
        animator.SetBool("Move",true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Keeps the HP canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // World-space distance used by the chase, close and attack checks below.
        playerPos = Vector2.Distance(player.position,rb2D.position);
        
        if(EnemyOnKnockBack == true)
        {
            enemySpeed = closeSpeed;
        }
        else if(EnemyOnKnockBack == false)
        {
            enemySpeed = standardSpeed;
        }

        // Example: at speed 3.5 and a 0.02 s step the enemy moves 0.07 units per step, and
        // MoveTowards stops at the player position without overshooting.
        if(playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            var player2 = new Vector2(player.position.x, player.position.y);
            var enemy2 = Vector2.MoveTowards(rb2D.position, player2, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(enemy2);
        }
        
        if(playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        }
        else
        {
            enemySpeed = standardSpeed;
        }

        // Example with rangeAttack 2.5: at distance 2.0 with ToEvent 0, OnRange becomes true; at
        // 3.0 it becomes false; at exactly 2.5, or at 2.0 while ToEvent is not 0, no branch
        // matches unless the distance is below rangeClose, so OnRange keeps its previous value.
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0)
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

        // Scale x is 1 when the player is to the left and -1 when to the right; equal x keeps the
        // last facing. The canvas x scale changes sign along with it.
        if(player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1,1,1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f,0.2f,1);
        }
        else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1,1,1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f,0.2f,1);
        }


        // Runs after OnRange is updated, so it acts on this step's distance.
        Attacking();

        // A new RandomizeDrop coroutine starts every physics step; one that starts while i is not
        // 0 ends at once.
        StartCoroutine(RandomizeDrop());
        Random.Range(0,RandomDrop.Length);
    }

    /// <summary>
    /// Fires one projectile now and a second 0.5 s later through Invoke, whose string must match
    /// SpawnProjectil. Attack stays true until CanAttack clears it, which blocks new volleys and
    /// the chase.
    /// </summary>
    void Attacking()
    {
        
        if(OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab,ProjectilSpawn.position,ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }
    
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab,ProjectilSpawn.position,ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Cooldown of 3 s in total: CanMove returns after 0.5 s, then Attack clears 2.5 s later.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    
    /// <summary>
    /// Moves i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s more. That
    /// gives a 4 s cycle in which i is 2 for the last 2 s. Each inner if is true right after its
    /// assignment.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if(i == 0)
        {
            yield return new WaitForSeconds(1);
            i= 1;
            if(i == 1)
            {
                yield return new WaitForSeconds(1);
                i = 2;
                if(i == 2)
                {
                    yield return new WaitForSeconds(2);
                    i= 0;        
                }
            }
        }    
    }

    /// <summary>
    /// Hits are told apart by tag. BulletGatlingun checks EnemyKnockBack, which lasts 0.3 s, while
    /// the other tags check EnemyOnKnockBack, which lasts 0.1 s. Gatling particles spawn at the
    /// bullet's transform, and the others at PointImpact.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        
        if(col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab,colPos.position,colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab,PointImpact.position,PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab,PointImpact.position,PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab,PointImpact.position,PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab,PointImpact.position,PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab,PointImpact.position,PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab,PointImpact.position,PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab,PointImpact.position,PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }


    /// <summary>
    /// Example at player level 3: PLDamage is 6.5 and MaxHP is 24, so four Bullet hits (26 total)
    /// bring HP to 0 or below.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP/MaxHP);
    }
    /// <summary>
    /// Fixed 25 regardless of level, so at level 3 one Grenade hit defeats the enemy.
    /// </summary>
    public void DownHPG()
    {
        actualHP -= 25;
        RefreshHP(actualHP/MaxHP);
    }
    /// <summary>
    /// Fixed 15 regardless of level.
    /// </summary>
    public void DownHPS()
    {
        actualHP -= 15;
        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPb()
    {
        actualHP -= PLDamage + 3;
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
    /// <summary>
    /// Example at level 3: 6.5 + 7 = 13.5, so two BulletE hits exceed the 24 HP.
    /// </summary>
    public void DownHPe()
    {
        actualHP -= PLDamage + 7;
        RefreshHP(actualHP/MaxHP);
    }

    /// <summary>
    /// HP at or below 0 schedules EnemyDefeat after 0.1 s instead of calling it at once; any other
    /// hit plays the damage clip. Clears the static enemyDefeated flag shared by all instances.
    /// </summary>
    public void CheckHP()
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

    /// <summary>
    /// The fraction can go below 0 after an overkill hit; Image.fillAmount clamps it into 0 to 1
    /// when applied.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// Eases the bar toward actualState, then clamps actualHP into 0 to MaxHP. This runs after the
    /// damage methods have already computed their fraction.
    /// </summary>
    void EnemyHPController() 
    {
        if (EnemyHPBarr.fillAmount!=actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount,actualState, Time.deltaTime * speed);
        }

        // this controls damage //
        if(actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if(actualHP < 0)
        {
            actualHP = 0;
        }
    }
    
    /// <summary>
    /// Destroy takes effect at the end of the frame, so the particles, drops and the reward of 35
    /// exp and 45 score after it still run.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab,EnDefPartic.position,EnDefPartic.rotation);
        if(i == 2)
        {
            Instantiate(OrbePrefab,SpawnOrbe.position,SpawnOrbe.rotation);
        }
        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab,SpawnDropRecovery.position,SpawnDropRecovery.rotation);
        }

        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 35;
        PlayerScript.Score = PlayerScript.Score + 45; 
    }

    /// <summary>
    /// PLDamage is 2*level + 0.5. Below level 25, MaxHP is (PLDamage + 0.5)*2 + 10, which is
    /// 4*level + 12; level 3 gives 24. From level 25 the factor is 1, giving 2*level + 11, so level
    /// 25 yields 61.
    /// </summary>
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2)+1 - 0.5f;
        if(PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 10;
        }
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 10)
        {
          MaxHP = (PLDamage + 0.5f) * 2 + 10;
        }
        if(PlayerScript.PlayerLevel >= 10 && PlayerScript.PlayerLevel < 15)
        {
        MaxHP = (PLDamage + 0.5f) * 2 + 10;
        }
        if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
        MaxHP = (PLDamage + 0.5f) * 2 + 10;
        }
        if(PlayerScript.PlayerLevel >= 20 && PlayerScript.PlayerLevel < 25)
        {
        MaxHP = (PLDamage + 0.5f) * 2 + 10;
        }
        if(PlayerScript.PlayerLevel >= 25)
        {
        MaxHP = (PLDamage + 0.5f) * 1 + 10;
        }

    }
    /// <summary>
    /// During the first 0.1 s the chase stops and non-gatling hits are ignored; gatling hits stay
    /// blocked for 0.3 s in total.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false; // This is the attack immunity moment
    }
    /// <summary>
    /// Tints the sprite yellowish for 0.1 s, then translucent white for 0.1 s, then back to opaque
    /// white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color newColor1= new Color(1,1,0.6666667f,1);
        spriteRenderer.color = newColor1;
        yield return new WaitForSeconds(0.1f);
        Color newColor2= new Color(1,1,1,0.7058824f);
        spriteRenderer.color = newColor2;
        yield return new WaitForSeconds(0.1f);
        Color newColor3= new Color(1,1,1,1);
        spriteRenderer.color = newColor3;
    }
    /// <summary>
    /// Draws the vision, close, attack and chase radii in the editor scene view.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
