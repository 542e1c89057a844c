/*
 * Controls a 2D ranged enemy that pursues the Player-tagged object, faces it and shoots when
 * within range. Start derives max HP from the player level and initialises the HP bar. FixedUpdate
 * then handles distance, movement, OnRange and Attacking every physics step. Trigger contacts deal
 * damage by tag, and CheckHP either plays a hurt clip or queues EnemyDefeat. Coroutines handle
 * knockback timing, the hit flash, the attack cooldown and the counter i that controls the orb
 * drop.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class E05CLV3Script : MonoBehaviour
{
    /// <summary>
    /// Start subtracts 1 from this when GameStatusScript.EnemySpeedPurchased is 1, turning 3.5 into
    /// 2.5.
    /// </summary>
    public float standardSpeed= 3.5f;
    
    public float rangeVision = 6f;
    /// <summary>
    /// Within this distance enemySpeed is switched to closeSpeed after the movement step.
    /// </summary>
    public float rangeClose = 1;
    
    public float rangeShoot = 1.5f;
    /// <summary>
    /// Distance below which OnRange may become true so Attacking can shoot.
    /// </summary>
    public float rangeAttack = 2.5f;
    /// <summary>
    /// Pursuit radius: the enemy moves toward the player only inside it.
    /// </summary>
    public float rangePersecution = 5f;

    float inicialSpeed = 2;
    /// <summary>
    /// Per-second rate for easing the HP bar; with the default 0.02 s fixed step that is 2 per
    /// step, larger than the full 0 to 1 range, so the bar reaches its target in one step.
    /// </summary>
    float speed = 100.0f;

    Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;


    /// <summary>
    /// EnemyMaxHP sets MaxHP; enemySpeed is picked every step from standardSpeed or closeSpeed.
    /// </summary>
    public float actualHP, MaxHP, enemySpeed, closeSpeed;

    /// <summary>
    /// Cycled by RandomizeDrop; an orb drops on defeat only while it is 2.
    /// </summary>
    int i;
    /// <summary>
    /// Exactly 1 makes defeat spawn DropRecoveryPrefab too.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;
    /// <summary>
    /// faceLeft is static and shared by every instance of this class. OnRange and Attack belong to
    /// each enemy, so Start resets Attack only for itself.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange, Attack;

    public static bool enemyDefeated;
    /// <summary>
    /// Per enemy, so knockback started by a hit on one instance is not seen by the others.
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
    /// Damage per plain bullet hit, derived from the player level in EnemyMaxHP.
    /// </summary>
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Fill fraction the HP bar is eased toward, set by RefreshHP.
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
         // This Physics2D setting is global: layers 9 and 10 stop colliding for all objects.
         Physics2D.IgnoreLayerCollision(9, 10);

        PLD = PlayerScript.PlayerLevel;
        // Has to precede the next line, since it computes MaxHP.
        EnemyMaxHP();
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        // The Vector2 assignment keeps x and y and sets z to 0.
        transform.position = new Vector2(transform.position.x,transform.position.y); 
        
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // A Player-tagged object must exist at Start; its transform is stored and used every step.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        
        EnemyHPBarr.fillAmount = 1;
        // The bar ends Start at actualHP/MaxHP, which is 1 since actualHP was just set to MaxHP.
        EnemyHPBarr.fillAmount = actualHP/MaxHP;

        // Aligns actualState with the bar so the first EnemyHPController call leaves it alone.
        RefreshHP(actualHP/MaxHP);
    }

    
    void FixedUpdate()
    {
        animator.SetBool("Move",true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Places the HP canvas one unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        // World-space distance that the pursuit, close and attack checks below all read.
        playerPos = Vector2.Distance(player.position,rb2D.position);
        
        if(EnemyOnKnockBack == true)
        {
            enemySpeed = closeSpeed;
        }
        else if(EnemyOnKnockBack == false)
        {
            enemySpeed = standardSpeed;
        }

        // Example: speed 3.5 with a 0.02 s step gives 0.07 units per step, and MoveTowards never
        // passes the player position.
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

        // Example with rangeAttack 2.5: distance 2.0 and ToEvent 0 sets OnRange true; 3.0 sets it
        // false; exactly 2.5, or 2.0 with ToEvent not 0, matches no branch unless the distance is
        // below rangeClose, so the previous value stays.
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

        // Scale x is 1 with the player to the left and -1 to the right; equal x leaves the facing
        // unchanged. The canvas x scale flips sign to match.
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


        // Called after OnRange is set, so it uses this step's distance.
        Attacking();

        // Starts one RandomizeDrop coroutine per physics step; any that starts with i not 0
        // finishes immediately.
        StartCoroutine(RandomizeDrop());
        Random.Range(0,RandomDrop.Length);
    }

    /// <summary>
    /// Shoots one projectile immediately and another 0.5 s later via Invoke, whose string must
    /// match SpawnProjectil. Attack remains true until CanAttack resets it, blocking both new
    /// volleys and pursuit.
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
    /// Total cooldown is 3 s: CanMove is restored after 0.5 s and Attack 2.5 s after that.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    
    /// <summary>
    /// i goes 0 to 1 after 1 s, 1 to 2 after 1 s more, then 2 to 0 after 2 s. That makes a 4 s
    /// cycle where i is 2 for its last 2 s. Each nested if holds right after its assignment.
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
    /// Damage depends on tag. BulletGatlingun is gated by EnemyKnockBack, which lasts 0.3 s, and
    /// the others by EnemyOnKnockBack, which lasts 0.1 s. Gatling particles appear at the bullet's
    /// transform, and the rest at PointImpact.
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
    /// Example at player level 3: PLDamage 6.5 against MaxHP 24, so four Bullet hits (26) reach 0
    /// or below.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP/MaxHP);
    }
    /// <summary>
    /// Always 25, so at level 3 a single Grenade hit is enough.
    /// </summary>
    public void DownHPG()
    {
        actualHP -= 25;
        RefreshHP(actualHP/MaxHP);
    }
    /// <summary>
    /// Always 15, independent of level.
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
    /// At level 3 this is 13.5, so two BulletE hits exceed 24 HP.
    /// </summary>
    public void DownHPe()
    {
        actualHP -= PLDamage + 7;
        RefreshHP(actualHP/MaxHP);
    }

    /// <summary>
    /// At 0 HP or below, EnemyDefeat is queued 0.1 s later rather than called directly; otherwise
    /// the damage clip plays. Also resets the static enemyDefeated shared by every instance.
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
    /// An overkill hit makes the fraction negative; Image.fillAmount clamps to 0 to 1 on
    /// assignment.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// Moves the bar toward actualState, then clamps actualHP into 0 to MaxHP. The damage methods
    /// have already used the unclamped value by then.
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
    /// Destroy is applied at the end of the frame, so the particles, drops and the reward of 35 exp
    /// and 45 score below still execute.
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
    /// PLDamage equals 2*level + 0.5. For levels under 25, MaxHP is (PLDamage + 0.5)*2 + 10, which
    /// is 4*level + 12; level 3 gives 24. At 25 and above the multiplier is 1, giving 2*level + 11,
    /// for example 61 at level 25.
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
    /// For 0.1 s pursuit halts and non-gatling hits are ignored; gatling hits remain blocked for
    /// 0.3 s overall.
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
    /// Flashes the sprite yellowish for 0.1 s, then translucent for 0.1 s, then restores opaque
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
    /// Shows the vision, close, attack and pursuit radii as wire spheres in the editor.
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
