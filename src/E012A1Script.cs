/*
 * An enemy that chases the player, shoots one projectile with an attack animation when within 2
 * units, takes fixed damage per hit tag, and on death spawns particles and drops and rewards the
 * player. Start registers the enemy in StageTimeScript.NoEnemiesOnField, and EnemyDefeat removes
 * it. Max health comes from a lookup by PlayerScript.PlayerLevel. FixedUpdate moves, faces the
 * player and starts attacks each physics step. Hits follow the same path as elsewhere: a DownHP
 * variant, then RefreshHP, then CheckHP, with EnemyHPController easing the bar toward the target
 * fill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class E012A1Script : MonoBehaviour {
    
    /// <summary>
    /// Found by the "Player" tag in Start and read every FixedUpdate, so that object must exist
    /// first.
    /// </summary>
    private Transform player;

    /// <summary>
    /// Reset every step to 3, or to 0 during knockback or within rangeClose.
    /// </summary>
    public float enemySpeed = 3f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    /// <summary>
    /// Chase radius; beyond it the Move animation flag is cleared.
    /// </summary>
    public float rangePersecution = 6.5f;

    /// <summary>
    /// Kept for any level the EnemyMaxHP table does not list.
    /// </summary>
    public float MaxHP = 40f;
    private float inicialSpeed = 2f;
     
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// Drop cycle step (0, 1, 2); EnemyDefeat drops an orb only when it is 2.
    /// </summary>
    private int i;
    public float DropRecovery;
    public float[] RandomDrop;
    /// <summary>
    /// Bar fill change per second; at 0.02 s per step the bar moves up to 2 per step, reaching its
    /// target at once.
    /// </summary>
    private float speed = 100f; 
    public float playerPos;
    
    
   
        


    /// <summary>
    /// faceLeft is static and shared by every instance of this class, but not with
    /// E012A10V2Script. OnRange and Attack belong to each enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public float actualHP;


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
    


    public static bool enemyDefeated;
    /// <summary>
    /// True for 0.1 s after a hit; it stops the chase and blocks every hit tag except
    /// BulletGatlingun.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// True for 0.3 s after a hit; only BulletGatlingun checks it.
    /// </summary>
    public bool EnemyKnockBack;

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

    void Start() {

        // The shared count stays balanced only when the enemy leaves through EnemyDefeat, which
        // decrements it.
        StageTimeScript.NoEnemiesOnField++;
        // Must run before actualHP = MaxHP so that the enemy starts at full level-based health.
        EnemyMaxHP();
        Physics2D.IgnoreLayerCollision(9, 10,true);
        actualHP = MaxHP;
        
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // The bar starts full and the target matches it, so nothing animates until the first hit.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
        
        
    }

    void FixedUpdate() {

        // Later branches in the same step can set Move to false; the last value set wins.
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack == true) {
            enemySpeed = 0f;
        }
         else if (EnemyOnKnockBack == false) {
            enemySpeed = 3f;
        }


        //Perseguição

        if ((playerPos <= rangePersecution) && (EnemyOnKnockBack == false) && (PlayerScript.ToEvent == 0))
        {
            // Unlike the chase in E012A10V2Script, this one does not check Attack, so the enemy
            // keeps moving while its attack cools down. Each step moves at most enemySpeed *
            // deltaTime, for example 0.06 units at 3 units/s and 0.02 s.
            Vector2 targetPos = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, targetPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
            animator.SetBool("Move", true);
        }
         

         if (playerPos > rangePersecution) {
             animator.SetBool("Move", false);
         }
         

         // Speed set here is replaced by the knockback check at the start of the next step, before
         // the chase uses it.
         if (playerPos < rangeClose)
             {
                 enemySpeed = 0f;
                 animator.SetBool("Move", false);

         }
         else
         {
             enemySpeed = 3f;
         }
        // Attacks within 2 units when no cooldown is running and PlayerScript.ToEvent is 0.
        if ((playerPos <= rangeAttack) && (Attack == false) && (PlayerScript.ToEvent == 0))
        {
            Attacking();
        }

        // The unflipped sprite faces left. Equal x positions leave the facing unchanged, and the
        // canvas scale sign follows the body's.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);

        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }

        

        // Starts a coroutine every step; only those started while i is 0 run the cycle.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length); 
    }

    void Attacking()
    {
        // Setting Attack first blocks a second call until CanAttack clears it 2 s later, so this
        // fires one projectile at most every 2 s.
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());

    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2);
        Attack = false;
    }

    void CheckMoving()
    {
        if (i == 0 || i==1)
        {
        }
        else if (i==2)
        {
        }

    }
    
    /// <summary>
    /// Cycles i: 0, then 1 after 1 s, then 2 after another 1 s, then back to 0 after 2 s; i is 2
    /// for about half of each 4 s.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1);
            i = 1;
            if (i == 1)
            {
                yield return new WaitForSeconds(1);
                i = 2;
                if (i == 2)
                {
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }
    
    //Meios de dano
    void OnTriggerEnter2D(Collider2D col)
    {
        
        // Gatling hits use the 0.3 s window and spawn particles at the bullet. The other tags use
        // the 0.1 s window and PointImpact.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;
            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
              
        }
      
        // Fixed damage per tag: Bullet 12, B 14, C 23, D 30, E 35, Grenade 25, Splash 22. At the
        // default 40 HP, four Bullet hits are needed (12, 24, 36, 48); at level 5 (25 HP), three
        // are enough.
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {  
           Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
           DownHP();
           CheckHP();

           StartCoroutine(OutOfKnockBack());
           StartCoroutine(ChangeColorEnemy());
                     

        }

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

       
        //Condição de dano 
        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
        }
    }

    public void DownHP()
    {
        // HP can go negative here; EnemyHPController clamps it to 0 on the next step, after the
        // negative ratio has already reached RefreshHP.
        actualHP = actualHP - 12f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP = actualHP - 25f;
        RefreshHP(actualHP / MaxHP);
    }
    
    public void DownHPS()
    {
        actualHP = actualHP - 22f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP = actualHP - 14f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - 23f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - 30f;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - 35f;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At zero HP or less, EnemyDefeat is called by name after 0.1 s; otherwise the damage clip
    /// plays, restarting if it is already playing.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;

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

    /// <summary>
    /// Sets only the target; the bar itself moves in EnemyHPController.
    /// </summary>
    public void RefreshHP(float healthPercentage) //pode conferir  o verdadeiro (0 - 1.0)
    {
        actualState = (healthPercentage);
    }

    /// <summary>
    /// Also keeps actualHP within 0 to MaxHP.
    /// </summary>
    private void EnemyHPController()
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
        // Destroy is deferred to the end of the frame, so the spawns, rewards and counter
        // decrement below still run.
        Destroy(gameObject);


        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if (DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        PlayerScript.LevelExp += 25;
        PlayerScript.LevelPoints += 30;
        StageTimeScript.NoEnemiesOnField--;
    }

    void EnemyMaxHP()
    {
        // Matches exact levels only: level 7 keeps the default 40, which is more than level 5's
        // 25.
        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 25f;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 26f;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 35f;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 42f;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 48f;
        }
    }

    /// <summary>
    /// Movement resumes after 0.1 s; gatling hits are accepted again after 0.3 s.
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
    /// Flashes a reduced-blue tint, then translucent white, then opaque white, each for 0.1 s.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color colorR = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = colorR;
        yield return new WaitForSeconds(0.1f);
        Color colorW = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = colorW;
        yield return new WaitForSeconds(0.1f);
        Color colorA = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = colorA;
    }
    /// <summary>
    /// Editor-only view of the vision, close and attack radii; the chase radius is not drawn.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
