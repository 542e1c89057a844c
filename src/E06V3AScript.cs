/*
 * Drives one enemy that chases the player, spawns ProjectilPrefab in two-shot volleys, loses a
 * fixed amount of health per trigger tag, and shows that health on a floating bar. Start adds it
 * to StageTimeScript.NoEnemiesOnField, picks MaxHP from the player's level band, and fills HP and
 * the bar. FixedUpdate then animates the bar, measures the distance, chases, sets OnRange and
 * facing, and calls Attacking. OnTriggerEnter2D lowers actualHP, passes the new fraction to
 * RefreshHP and calls CheckHP, which schedules EnemyDefeat for drops, rewards and the field count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E06V3AScript : MonoBehaviour
{
    //Enemigos Normales
    public float MaxHP;

    private Transform player;

    /// <summary>
    /// FixedUpdate sets this each step to 0 during knockback and 3 otherwise, so retune the chase
    /// through those literals, not this default.
    /// </summary>
    public float enemySpeed = 3f;

	public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    /// <summary>
    /// Compared with the player's distance from this Rigidbody2D: below rangeAttack (2.5) a volley
    /// starts, and within rangePersecution (5) the enemy chases.
    /// </summary>
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;

	//Components
    public SpriteRenderer spriteRenderer;
    public Animator animator;

    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;

    private float inicialSpeed = 2f;

    private int i = 0;
    public float DropRecovery = 0f;        
    public float[] RandomDrop;

    public float playerPos;

    public static bool faceLeft;

    public bool OnRange;
    /// <summary>
    /// Held true for 3 s per volley by Attacking and CanAttack; meanwhile the enemy neither chases
    /// nor fires again.
    /// </summary>
    public bool Attack;

    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public bool CanMove;

    //Efectos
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
    /// At a 0.02 s fixed step each bar update moves up to 2, so the bar jumps to its target in one
    /// step.
    /// </summary>
    private float speed = 100f;
    private float actualState;

    //Aparicion de HUD Enemigo
    public Transform CanvasPos;
    public GameObject CanvasE;

    // Start is called before the first frame update
    void Start()
    {
        // EnemyDefeat lowers this count again, so each enemy adds one from spawn until its defeat.
        StageTimeScript.NoEnemiesOnField++;

        PLD = PlayerScript.PlayerLevel;
        EnemyMaxHP();

        Physics2D.IgnoreLayerCollision(9, 10, true);

        // EnemyMaxHP has already run, so HP starts at the full band value.
        actualHP = MaxHP;

        RefreshHP(actualHP/MaxHP);

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);

        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;

        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);

        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = actualHP/MaxHP;
        // These leave the bar full with its target at 1, so EnemyHPController has nothing to
        // animate until the first hit.
        RefreshHP(actualHP/MaxHP);
    }

    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, (CanvasPos.position.y + 1f));
        
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if(EnemyOnKnockBack == true)
        {
            enemySpeed = 0f;
        } else if(EnemyOnKnockBack == false)
        {
            enemySpeed = 3f;
        }
                
        // Chases within rangePersecution when no knockback runs, no volley is active and
        // PlayerScript.ToEvent is 0. Each step moves at most 3 × step time, e.g. 0.06 units at a
        // 0.02 s step.
        if(playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0f)
        {
            Vector2 MovePos = new Vector2(player.position.x, player.position.y);
            Vector2 NewPos = Vector2.MoveTowards(rb2D.position, MovePos, enemySpeed * Time.deltaTime );

            rb2D.MovePosition(NewPos);
                      
        }

        if(playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        } else
        {
            enemySpeed = 3f;
        }

        // When the distance is exactly rangeAttack, or during an event with the player between
        // rangeClose and rangeAttack, no branch runs and OnRange keeps its last value.
        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0f)
            {
                OnRange = true;
            } else if(playerPos > rangeAttack)
            {
                OnRange = false;
            } else if(playerPos < rangeClose)
            {
                OnRange = false;
            }
        // Both comparisons are strict, so when the player's x equals the enemy's, neither branch
        // runs and the facing from the previous step stays.
        if(player.position.x < transform.position.x)
        {   
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);

        }else if(player.position.x > transform.position.x)
        {   
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }


        Attacking();

        // Starts another RandomizeDrop run on every physics step; only a run begun while i is 0
        // advances i.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    private void Attacking()
    {
        // Attack, OnRange and CanMove belong to each E06V3AScript, so an attacking enemy does not
        // block the others.
        if(OnRange == true && Attack == false && PlayerScript.ToEvent == 0f)
        {
            Attack = true;
            CanMove = false; 

            // Two shots from ProjectilSpawn: this one now and another through SpawnProjectil 0.5 s
            // later, fired even if the player has since left range.
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack());

        }
    }

    /// <summary>
    /// Reached only by name through Invoke, so renaming it silently drops the second shot.
    /// </summary>
    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Volley timer: CanMove returns after 0.5 s and Attack clears 3 s after the volley began,
    /// which caps volleys at one per 3 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// A run begun while i is 0 sets i to 1 after 1 s, to 2 after another 1 s, and back to 0 after
    /// 2 s more; other runs end at once.
    /// </summary>
    private IEnumerator RandomizeDrop()
    {
        if(i==0)
        {
            yield return new WaitForSeconds(1f);
            i=1;

                if(i==1)
                {
                    yield return new WaitForSeconds(1f);
                    i=2;

                        if(i==2)
                        {
                            yield return new WaitForSeconds(2f);
                            i=0;
                        }
                }

        }
    }

    /// <summary>
    /// Damage here is fixed per tag and ignores level: Bullet and BulletGatlingun 19, Grenade 20,
    /// Splash 18, BulletB 26, BulletC 35, BulletD 40, BulletE 46. At level 12 MaxHP is 37, so two
    /// Bullet hits (38) defeat the enemy, and one BulletC leaves 2.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {    
        if(col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {                  
            colPos = col.transform;

            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);

            DownHP();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHP();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPb();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPc();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPd();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPe();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPG();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPS();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Player")
        {   
            bool DOHG = PlayerScript.OnHG != 0;
        }              

    }

    public void DownHP()
    {
        actualHP -= 19;

        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPG()
    {
        actualHP -= 20f;

        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 18f;
        
        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPb()
    {
        actualHP -= 26;

        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= 35;

        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= 40;

        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= 46;

        RefreshHP(actualHP/MaxHP);
    }

    /// <summary>
    /// Bands of five levels, lower bound included: below 5 gives 26, then 32, 37, 42 and 48, and 25
    /// or more gives 58. Level 12 falls in the 10 to 15 band, so MaxHP is 37.
    /// </summary>
    private void EnemyMaxHP()
    {
 
        if(PlayerScript.PlayerLevel < 5f)
        {
            MaxHP = 26f;
        }
        if(PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 10f)
        {
            MaxHP = 32f;
        }

        if(PlayerScript.PlayerLevel >= 10f && PlayerScript.PlayerLevel < 15f)
        {
            MaxHP = 37f;
        }

        if(PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            MaxHP = 42f;
        }

        if(PlayerScript.PlayerLevel >= 20f && PlayerScript.PlayerLevel < 25f)
        {
            MaxHP = 48f;
        }

        if(PlayerScript.PlayerLevel >= 25f)
        {
            MaxHP = 58f;
        }
        
    }

    /// <summary>
    /// HP at or below 0 schedules EnemyDefeat by name 0.1 s later; any other hit plays the damage
    /// clip, so the killing hit is silent.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if(actualHP <= 0)
        {   
            Invoke("EnemyDefeat", 0.1f);
        } else 
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    public void RefreshHP(float healthPercentage)
    {   
        actualState = healthPercentage;
    }

    private void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
            {
                EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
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
    /// Destroy takes effect only at the end of the frame, so the effects and drops below still
    /// spawn at this object's transforms. The orb drops only if i is 2 then.
    /// </summary>
    public void EnemyDefeat()
    {   
        Destroy(gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if(i==2)
        {   
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        if(DropRecovery == 1f)
        {   
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }

        // Rewards 18 PlayerExp and 35 Score, then lowers the counter raised in Start.
        PlayerScript.PlayerExp += 18f;
        PlayerScript.Score += 35f;

        StageTimeScript.NoEnemiesOnField--;
    }

    /// <summary>
    /// EnemyOnKnockBack blocks movement and most bullet types for 0.1 s, and EnemyKnockBack blocks
    /// Gatling hits for 0.3 s. Both belong to each enemy.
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
    /// Hit flash: 0.1 s with blue lowered, 0.1 s partly transparent, then opaque white, so
    /// overlapping flashes also end opaque.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color EffectA = new Color(1f ,1f ,0.6666667f ,1f);
        spriteRenderer.color = EffectA;
        yield return new WaitForSeconds(0.1f);
        Color EffectB = new Color(1f ,1f ,1f,0.7058824f);
        spriteRenderer.color = EffectB;
        yield return new WaitForSeconds(0.1f);
        Color EffectC = new Color(1f ,1f ,1f,1f);
        spriteRenderer.color = EffectC;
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
