/*
 * Drives one 2D enemy that chases the player, fires projectiles at close range, takes damage from
 * tagged hits and dies with drops and rewards. Start scales MaxHP and per-hit damage from
 * PlayerScript.PlayerLevel, fills the health bar and finds the object tagged "Player". Each
 * FixedUpdate picks a facing and animation from the player's position, moves toward the player
 * inside rangePersecution, sets OnRange and calls Attacking, and eases the bar toward the health
 * fraction stored by RefreshHP. OnTriggerEnter2D chooses a damage method by collider tag, then
 * CheckHP either plays the hurt sound or schedules EnemyDefeat. Chasing, animation and attacks all
 * pause while PlayerScript.ToEvent is not 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E023DV3Script : MonoBehaviour
{
    /// <summary>
    /// Found once in Start by the "Player" tag; every FixedUpdate reads it, so a scene without that
    /// tag fails there.
    /// </summary>
    private Transform player; 
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP; 
    public float MaxHP = 7;
    public float enemySpeed = 3;
    public float rangeVision = 7;
    public float rangeClose = 2;
    public float rangeShoot = 1;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 5;
    public float enemyStandardSpeed = 0;
    public float closeSpeed = 0;
    /// <summary>
    /// Phase counter stepped by RandomizeDrop; EnemyDefeat drops an orb only when it is 2.
    /// </summary>
    private int i;
    public float DropRecovery;
    public float[] RandomDrop;
    private float inicialSpeed = 2;
    /// <summary>
    /// Step rate of the bar animation: at a 0.02 s fixed step one call moves the fill by 2, more
    /// than the whole 0 to 1 range, so the bar lands on its target in a single step.
    /// </summary>
    private float speed = 100;
    public float playerPos;
    /// <summary>
    /// Static, so every instance writes the same flag and the last enemy to update decides its
    /// value.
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
    private Transform colPos;
    public float PLD;
    public float PLDamage;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction written by RefreshHP and read by EnemyHPController.
    /// </summary>
    private float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
    /// <summary>
    /// One unit from the enemy toward the player, used only to choose the movement animation.
    /// </summary>
    [SerializeField] private Vector2 enemyPosition;
    void Start()
    {
        if (GameStatusScript.EnemySpeedPurchased == 1)
        {
            enemyStandardSpeed = enemyStandardSpeed -1;
        }
        else
        {
            enemyStandardSpeed = enemyStandardSpeed-0;
        }
        // Changes the global Physics2D layer matrix, so it affects every object on layers 9 and
        // 10, not just this enemy.
        Physics2D.IgnoreLayerCollision(9,10);
        // Must run before actualHP is set, because it may overwrite MaxHP.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x,transform.position.y);
        enemyDefeated =false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount,actualState,Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP/MaxHP;
        // Stores a target of 1 so EnemyHPController leaves the full bar alone until the first hit.
        RefreshHP(actualHP/MaxHP);
    }

    
    void FixedUpdate()
    {
        // Horizontal offset wins over vertical: the y tests run only when the x coordinates are
        // exactly equal.
        if (player.position.x < transform.position.x)
        {
        enemyPosition = new Vector2(transform.position.x-1, transform.position.y);
        }
        else if (player.position.x > transform.position.x)
        {
        enemyPosition = new Vector2(transform.position.x+1, transform.position.y);
        }
        else if (player.position.y < transform.position.y)
        {
        enemyPosition = new Vector2(transform.position.x, transform.position.y-1);
        }
        else if (player.position.y > transform.position.y)
        {
        enemyPosition = new Vector2(transform.position.x, transform.position.y+1);    
        }
        else if (player.position.x == transform.position.x)
        {
        enemyPosition = new Vector2(transform.position.x, transform.position.y);    
        }
        else if (player.position.y == transform.position.y)
        {
        enemyPosition = new Vector2(transform.position.x, transform.position.y);    
        }

        // With an event running no branch matches and the direction bools keep their last values.
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent==0)
        {
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0)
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
        else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }
        playerPos = Vector2.Distance(player.position, rb2D.position);
        
        // A hit holds EnemyOnKnockBack true for 0.1 s; during that time enemyStandardSpeed takes
        // closeSpeed and the chase below is skipped.
        if (EnemyOnKnockBack == true)
        {
            enemyStandardSpeed = closeSpeed;
        }
        else if (EnemyOnKnockBack ==  false)
        {
            enemyStandardSpeed = enemySpeed;
        }
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Chases only inside rangePersecution, outside knockback and outside an attack; the step
        // is enemySpeed * Time.deltaTime, so 3 units per second at the usual value.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent==0)
        {
            Vector2 playerPosition = new Vector2 (player.position.x, player.position.y);
            Vector2 enemyPositioning = Vector2.MoveTowards(rb2D.position, playerPosition, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(enemyPositioning);
        }
        
        
        
        // The Attack check below runs after this one and writes enemySpeed again, so the value
        // used by the next chase step is 0 during an attack and 3 otherwise.
        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3;
        }
        
        if (Attack == true)
        {
            enemySpeed = 0;
        }
        if (Attack == false)
        {
            enemySpeed = 3;
        }
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x,CanvasPos.position.y+1);
            // Example with rangeAttack 1.5 and rangeClose 2: at distance 1 during an event the
            // first test fails, the second fails, and the third clears OnRange because 1 < 2.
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
            // Flips the sprite by negative x scale and gives CanvasE a scale of the same sign; at
            // equal x neither branch runs and the facing is kept.
            if (player.position.x < transform.position.x)
            {
                transform.localScale = new Vector3 (1,1,1);
                faceLeft = true;
                CanvasE.transform.localScale = new Vector3 (0.2f,0.2f,1);
            }
            
            else if (player.position.x > transform.position.x)
            {
                transform.localScale = new Vector3 (-1,1,1);
                faceLeft = false;
                CanvasE.transform.localScale = new Vector3 (-0.2f,0.2f,1);
            }
        
        Attacking();
            
        
        // A new coroutine is started every physics step; RandomizeDrop only acts when i is 0, so
        // most of these end at once.
        StartCoroutine(RandomizeDrop());
        Random.Range(0,RandomDrop.Length);
        
    }
     

    /// <summary>
    /// Attack works as a lock: it is set here and cleared only by CanAttack, so a new volley needs
    /// OnRange again after the cooldown.
    /// </summary>
    void Attacking()
    {
        
        if ( OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            
            Attack = true;
            CanMove = false;
            // One shot goes out now and a second 0.5 s later through Invoke, giving two
            // projectiles per attack.
            Instantiate (ProjectilPrefab,ProjectilSpawn.position,ProjectilSpawn.rotation);
            Invoke ("SpawnProjectil",0.5f);
            StartCoroutine(CanAttack());
        }
    }
    
    void SpawnProjectil()
    {
        Instantiate (ProjectilPrefab,ProjectilSpawn.position,ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove returns after 0.5 s and Attack after 3 s in total, which is the cooldown between
    /// volleys.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// Each run started while i is 0 sets i to 1 after one second, to 2 after two and back to 0
    /// after four; runs started in the same 0 phase overlap and keep rewriting i.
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
    
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Only this tag is gated by EnemyKnockBack, which stays true for 0.3 s after a hit; every
        // other tag uses the 0.1 s EnemyOnKnockBack window, and only here do particles spawn at
        // the hitting collider instead of PointImpact.
        if (col.tag=="BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab,colPos.position,colPos.rotation);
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
            Instantiate(HitParticlesPrefab,PointImpact.position, PointImpact.rotation);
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
    /// Every damage method subtracts from actualHP and passes the new fraction to RefreshHP;
    /// clamping to 0 or MaxHP happens later in EnemyHPController.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP/MaxHP);
    }

    /// <summary>
    /// Grenade damage is a flat 12 and does not depend on player level.
    /// </summary>
    public void DownHPG()
    {
        actualHP -= 12;
        RefreshHP(actualHP/MaxHP);
    }
    /// <summary>
    /// Splash damage is a flat 9.
    /// </summary>
    public void DownHPS()
    {
        actualHP -= 9;
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPb()
    {
        actualHP -= (PLDamage + 3);
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= (PLDamage + 2);
        RefreshHP(actualHP/MaxHP);
    }
    public void DownHPd()
    {
        actualHP -= (PLDamage + 3);
        RefreshHP(actualHP/MaxHP);
    }
    /// <summary>
    /// BulletE does the most level-scaled damage, PLDamage plus 6.
    /// </summary>
    public void DownHPe()
    {
        actualHP -= (PLDamage + 6);
        RefreshHP(actualHP/MaxHP);
    }
    void EnemyMaxHP()
    {
     // PLDamage = level * 2 + 0.5; at level 1 it is 2.5 and MaxHP becomes (2.5 + 0.5) * 3 + 1 =
     // 10, so four plain hits defeat the enemy.
     PLD = PlayerScript.PlayerLevel;
     PLDamage =  PLD*2+1-0.5f;
        // Only levels below 5 and exactly 5, 10, 15, 20 or 25 set MaxHP; any other level keeps the
        // serialized value, 7 by default.
        if (PlayerScript.PlayerLevel < 5)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 1f;
        }

        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 1f;
        }
        
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 1f;
        }
        
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 3f + 1f;
        }
        
        if (PlayerScript.PlayerLevel == 20)
        {
            // Level 20 lowers the multiplier to 2: PLDamage 40.5 gives (41) * 2 + 1 = 83.
            MaxHP = (PLDamage + 0.5f) * 2 + 1f;
        }
        
        if (PlayerScript.PlayerLevel == 25)
        {
            // Level 25 uses a multiplier of 1: PLDamage 50.5 gives 52.
            MaxHP = (PLDamage + 0.5f) * 1 + 1f;
        }
    }
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            // The 0.1 s delay lets the hit particles and flash start before the object is removed.
            Invoke("EnemyDefeat",0.1f);
            
        }
        else
        {
            audioSource.clip = soundDamage;          
            audioSource.Play();
        }
    }

    /// <summary>
    /// Stores the target only; the bar itself moves in EnemyHPController.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount,actualState,Time.deltaTime * speed);
        }

        // Keeps actualHP between 0 and MaxHP once per physics step, after the damage methods may
        // have pushed it outside.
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
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab,EnDefPartic.position, EnDefPartic.rotation);
        // The orb depends on the RandomizeDrop phase at the moment of defeat.
        if (i == 2)
        {
            Instantiate(OrbePrefab,SpawnOrbe.position,SpawnOrbe.rotation);
        }
        // DropRecovery is never set in this class, so the recovery drop comes from its serialized
        // value or another script.
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab,SpawnDropRecovery.position, SpawnDropRecovery.rotation);    
        }

        // Adds to PlayerScript's static experience and score for each enemy defeated.
        PlayerScript.PlayerExp += 15;
        
        PlayerScript.Score += 12;
    }

    /// <summary>
    /// Two windows from one hit: EnemyOnKnockBack for 0.1 s blocks movement and most damage,
    /// EnemyKnockBack for 0.3 s blocks only BulletGatlingun hits.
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
    
    IEnumerator ChangeColorEnemy()
        {
            // Tints the sprite yellow for 0.1 s, then shows it at about 70 percent opacity for 0.1
            // s, then restores plain opaque white.
            spriteRenderer.color = new Color(1f, 1f, 170f / 255f, 1f);
            yield return new WaitForSeconds(0.1f);
                                             // Cor para color Branco
            spriteRenderer.color = new Color(1f, 1f, 1f, 180f / 255f);
            yield return new WaitForSeconds(0.1f);
            spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
        }

    /// <summary>
    /// Editor-only view of four of the ranges as green circles around the enemy; rangeShoot is not
    /// drawn.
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
