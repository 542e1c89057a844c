/*
 * A 2D enemy that chases the object tagged Player, takes damage from tagged trigger colliders, and
 * shows its health on a bar above it. Start takes MaxHP and hit damage from
 * PlayerScript.PlayerLevel. Each FixedUpdate then finds the distance to the player, chases inside
 * rangePersecution, updates OnRange and turns to face the player. A hit runs a damage method for
 * its tag, then CheckHP, knockback and a color flash; the bar eases toward the ratio that
 * RefreshHP stores. At zero HP, EnemyDefeat runs after a short delay to spawn effects and drops
 * and reward the player.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class E01V3KScript : MonoBehaviour
{
    /// <summary>
    /// FixedUpdate resets this to 0 or 2.5 every step, depending on knockback, so an Inspector
    /// value does not last.
    /// </summary>
    public float enemySpeed = 2.5f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    /// <summary>
    /// The chase, OnRange and facing logic compares these world-unit radii with playerPos, the
    /// distance from the enemy to the player.
    /// </summary>
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    float inicialSpeed = 2f;
        
    Transform player;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    /// <summary>
    /// Bar fill rate per second in EnemyHPController. At a 0.02 s step it is 2 per step, so the bar
    /// reaches its target in a single step.
    /// </summary>
    float speed = 100f;

    /// <summary>
    /// Every ratio divides by MaxHP, so it must not be zero.
    /// </summary>
    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// Phase 0, 1 or 2 advanced by RandomizeDrop; the orb drops on defeat only at 2.
    /// </summary>
    private int i;
    /// <summary>
    /// Must be exactly 1 for the recovery drop to spawn; nothing here changes it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    /// <summary>
    /// Holds the enemy-to-player distance from the last physics step.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this class shares them; the
    /// knockback and attack flags belong to each enemy and apply only to it.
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

    /// <summary>
    /// PLDamage is the base damage a player hit deals, derived from PLD, the player level.
    /// </summary>
    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// The fill ratio the bar moves toward, written by RefreshHP.
    /// </summary>
    float actualState;
    public Transform CanvasPos;
    public GameObject CanvasE;
    
    // Start is called before the first frame update
    void Start()
    {
        PLD = PlayerScript.PlayerLevel;
        // Runs before actualHP = MaxHP, so the enemy starts at full computed health.
        EnemyMaxHP();
        // A physics-wide setting for layers 9 and 10, repeated by each instance.
        Physics2D.IgnoreLayerCollision(9,10,true);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        // Overrides any body assigned in the Inspector.
        rb2D = GetComponent<Rigidbody2D>();
        // Converting to Vector2 zeroes z.
        transform.position = new Vector2(transform.position.x,transform.position.y);
        // Static, so this resets the flag for every enemy of this class.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // Throws if no active object tagged Player exists when Start runs.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState  , Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        // The bar ends at actualHP / MaxHP, which is 1 here, and RefreshHP matches actualState to
        // it.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move",true);
        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        // Places the health canvas 1 unit above CanvasPos.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y  + 1f);

        playerPos = Vector2.Distance(player.position, rb2D.position);
        
        // A hit sets EnemyOnKnockBack for 0.1 s, and during that time speed is 0, so the enemy
        // does not move.
        if(EnemyOnKnockBack)
        {
            enemySpeed = 0f;
        }
        else if(!EnemyOnKnockBack)
        {
            enemySpeed = 2.5f;
        }

        //Movimento do inimigo até o jogador

        if(playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            // Each step moves at most enemySpeed × deltaTime, for example 2.5 × 0.02 = 0.05 units,
            // and stops at the player's point.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }
        
        if(playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 2.5f;
        }
        
        //Inimigo atira no jogador
        
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // With ToEvent at 0, any distance below rangeAttack gives true. The rangeClose test
            // matters only when ToEvent is nonzero, and between the two ranges OnRange then keeps
            // its old value.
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
        
        //Inimigo fica para o lado de nassce quando o jogador se posiciona ao seu lado

        if (player.position.x < this.transform.position.x)
        {
            // x scale 1 faces left and -1 faces right, and the canvas follows with 0.2 or -0.2.
            // The shared faceLeft takes the value from whichever enemy ran last.
            this.transform.localScale = new Vector3(1f,1f,1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f,0.2f,1);
        }
        else if (player.position.x > this.transform.position.x)
        {
            this.transform.localScale = new Vector3(-1f,1f,1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f,0.2f, 1);
        }
        
        //Recovery Drop
        StartCoroutine(RandomizeDrop());
        Random.Range(0,RandomDrop.Length);
    }
    
        /// <summary>
        /// Shoots at once and again after 0.5 s, and keeps Attack set for 3 s, which also stops the
        /// chase.
        /// </summary>
        private void Attacking()
    {
        
        if(OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab,ProjectilSpawn.transform.position,ProjectilSpawn.transform.rotation);
            // Invoke is name-based and must match the SpawnProjectil method name.
            Invoke("SpawnProjectil",0.5f);
            StartCoroutine(CanAttack());
        }
        
    }
    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab,ProjectilSpawn.transform.position,ProjectilSpawn.transform.rotation);
    }

    /// <summary>
    /// Movement is allowed again after 0.5 s, and the next volley only after 3 s in total.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    
    /// <summary>
    /// A coroutine that starts while i is 0 moves it to 1 after 1 s, to 2 after 2 s and back to 0
    /// after 4 s; one that starts with i nonzero does nothing. A new one starts every physics step.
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
    /// Only one tag can match per collider. Damage comes before CheckHP, and knockback flags are
    /// set at once, blocking repeat hits.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        // The gatling gate uses the 0.3 s EnemyKnockBack flag, and its particles spawn at the
        // bullet; the other tags use the 0.1 s flag and PointImpact.
        if(col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab,colPos.position,colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab,PointImpact.position,PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab,PointImpact.position,PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        
        if(col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab,PointImpact.position,PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab,PointImpact.position,PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab,PointImpact.position,PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Grenade" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab,PointImpact.position,PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        
         if(col.tag == "Splash" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab,PointImpact.position,PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    /// <summary>
    /// At level 5 this removes 10.5 of 27 HP, leaving a ratio near 0.61.
    /// </summary>
    public void DownHP()
    {
        actualHP -= PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Fixed damage of 28, and 25 for splash, independent of level.
    /// </summary>
    public void DownHPG()
    {
        actualHP -= 28;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 25;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Bonuses over PLDamage are +9 for B and C, +7 for D and +5 for E.
    /// </summary>
    public void DownHPb()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 9;
        RefreshHP(actualHP / MaxHP);
    }
     public void DownHPd()
    {
        actualHP -= PLDamage + 7;
        RefreshHP(actualHP / MaxHP);
    }
     public void DownHPe()
    {
        actualHP -= PLDamage + 5;
        RefreshHP(actualHP / MaxHP);
    }
    
     /// <summary>
     /// A hit on any instance clears the static enemyDefeated. Zero HP schedules EnemyDefeat after
     /// 0.1 s by name; otherwise the damage sound plays.
     /// </summary>
     public void CheckHP()
     {
        enemyDefeated = false;
        if(actualHP <= 0)
        {
            Invoke("EnemyDefeat",0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
     }

    /// <summary>
    /// Stores the target only; the bar moves later.
    /// </summary>
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    /// <summary>
    /// The clamp applies only here, after a hit's ratio and CheckHP have used the raw value.
    /// </summary>
    private void EnemyHPController()
    {
        if(EnemyHPBarr.fillAmount !=  actualState){
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState  , Time.deltaTime * speed);
        }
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
    /// The object is destroyed at the end of the frame, so the drops and the +15 experience and +10
    /// score still happen.
    /// </summary>
    public void EnemyDefeat()
    {
       Destroy(this.gameObject);
       Instantiate(EnemyDefeatParticlesPrefab,EnDefPartic.position,EnDefPartic.rotation);
        
        // Spawns the orb when i is 2 at the moment of defeat.
        if(i == 2)
        {
            Instantiate(OrbePrefab,SpawnOrbe.position,SpawnOrbe.rotation);
        }

        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab,SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        PlayerScript.PlayerExp += 15;
        PlayerScript.Score += 10;
    }   
     /// <summary>
     /// MaxHP equals 4 × level + 7 (27 at level 5) and is set only at levels 5, 10, 15, 20 and 25.
     /// </summary>
     private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        PLDamage = ((PLD * 2) + 1) - 0.5f;
        
        if(PlayerScript.PlayerLevel == 5)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 5;    
        }
        if(PlayerScript.PlayerLevel == 10)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 5;
        }
        if(PlayerScript.PlayerLevel == 15)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 5;
        }
       if(PlayerScript.PlayerLevel == 20)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 5;
        }
        if(PlayerScript.PlayerLevel == 25)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 5;
        }
    }
    
    /// <summary>
    /// Flags set before the first yield; one clears after 0.1 s, the other after 0.3 s.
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
    //esse método muda as cores do inimigo trasformando ele em amarelo quando atingido
    IEnumerator ChangeColorEnemy()
    {
        // Yellowish tint, then translucent white, then opaque white, each step held for 0.1 s.
        Color newColor = new Color(1,1,0.6666667f,1);
        spriteRenderer.color = newColor;
        yield return new WaitForSeconds(0.1f);
        Color newColor2 = new Color(1,1,1,0.7058824f);
        spriteRenderer.color = newColor2;
        yield return new WaitForSeconds(0.1f);
        Color newColor3 = new Color(1,1,1,1);
        spriteRenderer.color = newColor3;
    }

     /// <summary>
     /// Circles drawn only in the editor for rangeVision, rangeClose, rangeAttack and
     /// rangePersecution.
     /// </summary>
     private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position,rangeVision);
        Gizmos.DrawWireSphere(transform.position,rangeClose);
        Gizmos.DrawWireSphere(transform.position,rangeAttack);
        Gizmos.DrawWireSphere(transform.position,rangePersecution);
    }
}
