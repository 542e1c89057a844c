/*
 * Drives one enemy that chases the player, spawns ProjectilPrefab in three-shot volleys, loses
 * health according to the tag of each trigger that enters it, and shows that health on a floating
 * bar. Start scales MaxHP and the per-hit damage PLDamage from PlayerScript.PlayerLevel, then
 * fills HP and the bar. FixedUpdate then animates the bar, measures the distance to the player,
 * chases, sets OnRange and facing, and calls Attacking. OnTriggerEnter2D lowers actualHP, hands
 * the new fraction to RefreshHP and calls CheckHP, which schedules EnemyDefeat for drops and
 * player rewards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E021Script : MonoBehaviour
{
    //Enemigos Normales
    public float MaxHP = 7f;

    private Transform player;
    //Stats
    public float enemyStandardSpeed = 3.5f;

	public float rangeVision = 6f;
    /// <summary>
    /// Compared with the player's distance from this Rigidbody2D: within rangePersecution the enemy
    /// chases, and below rangeAttack it starts a volley. rangeVision is only drawn as a gizmo.
    /// </summary>
    public float rangeClose = 1f;
    public float rangeAttack = 3f;
    public float rangePersecution = 6.5f;

	//Components
    public SpriteRenderer spriteRenderer;
    public Animator animator;

    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;

	public float enemySpeed;
    public float closeSpeed;
    private float inicialSpeed = 2f;

    /// <summary>
    /// Drop timer that RandomizeDrop moves through 0, 1 and 2; EnemyDefeat spawns the orb only if
    /// it is 2 at that moment.
    /// </summary>
    private int i = 0;
    public float DropRecovery = 0f;        
    public float[] RandomDrop;

    public float playerPos;

    /// <summary>
    /// Static, so every E021Script writes this one flag; it holds the facing of whichever instance
    /// ran FixedUpdate last.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;
    /// <summary>
    /// True from the start of a volley until CanAttack clears it 3 s later; while true the enemy
    /// neither chases nor starts another volley.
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

    private Transform colPos;

    /// <summary>
    /// PLD holds the level used for scaling; PLDamage is what a basic Bullet removes, 6.5 at level
    /// 3.
    /// </summary>
    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;

    /// <summary>
    /// Time.deltaTime in FixedUpdate is the fixed step, so at 0.02 s each bar step is 2, more than
    /// the whole 0–1 fill range, and the bar reaches its target in one step.
    /// </summary>
    private float speed = 100f;
    private float actualState;

    //Aparicion de HUD Enemigo
    public Transform CanvasPos;
    public GameObject CanvasE;

    // Start is called before the first frame update
    private void Start()
    {
        if(GameStatusScript.EnemySpeedPurchased == 1f){enemyStandardSpeed--;}
        
        Physics2D.IgnoreLayerCollision(9, 10, true);

        PLD = PlayerScript.PlayerLevel;
        // MaxHP must be set before actualHP copies it, so the enemy starts at full, level-scaled
        // health.
        EnemyMaxHP();
        actualHP = MaxHP;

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
        RefreshHP(actualHP/MaxHP);
    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();

        EnemyHPController();

        CanvasE.transform.position = new Vector2(CanvasPos.position.x, (CanvasPos.position.y + 1f));
        
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if(EnemyOnKnockBack == true)
        {
            enemySpeed = closeSpeed;
        } else if(EnemyOnKnockBack == false)
        {
            enemySpeed = enemyStandardSpeed;
        }
                
        // Chases only within rangePersecution, with no knockback, no volley and
        // PlayerScript.ToEvent at 0. Each step moves at most enemySpeed × step time, e.g. 3.5 ×
        // 0.02 = 0.07 units.
        if(playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0f)
        {
            Vector2 MovePos = new Vector2(player.position.x, player.position.y);
            Vector2 NewPos = Vector2.MoveTowards(rb2D.position, MovePos, enemySpeed * Time.deltaTime );

            rb2D.MovePosition(NewPos);
                      
        }

        if(playerPos <= rangeClose)
        {
            enemySpeed = closeSpeed;
        } else
        {
            enemySpeed = enemyStandardSpeed;
        }

        // At a distance of exactly rangeAttack, or during an event with the player between
        // rangeClose and rangeAttack away, no branch runs and OnRange keeps its last value.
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
        // Player at or left of the enemy: x scale 1 and faceLeft true. To the right, the body and
        // the health canvas both flip the sign of their x scale.
        if(player.position.x <= transform.position.x)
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

        // Each physics step starts one more RandomizeDrop run; a run advances i only if it begins
        // while i is 0.
        StartCoroutine(RandomizeDrop());
    }

    private void Attacking()
    {
        // Attack, OnRange and CanMove belong to each E021Script, so one attacking enemy does not
        // hold the others back.
        if(OnRange == true && Attack == false && PlayerScript.ToEvent == 0f)
        {
            Attack = true;
            CanMove = false; 

            // A volley is three shots: this one from ProjectilSpawn now, then two from
            // ProjectilSpawnA and ProjectilSpawnB 0.5 s later, fired even if the player has left
            // range.
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack());

        }
    }

    /// <summary>
    /// Reached only by name through Invoke, so renaming it silently stops the follow-up pair.
    /// </summary>
    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawnA.position, ProjectilSpawnA.rotation);
        Instantiate(ProjectilPrefab, ProjectilSpawnB.position, ProjectilSpawnB.rotation);
    }

    /// <summary>
    /// CanMove returns after 0.5 s and Attack clears 2.5 s after that, so volleys start at most
    /// once every 3 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// One run moves i from 0 to 1 after 1 s, to 2 after 1 s more, and back to 0 after 2 s more. A
    /// run begun while i is 1 or 2 ends at once.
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
    /// Each damaging branch lowers HP before CheckHP, so the check sees the new value. At level 10,
    /// PLDamage is 20.5 and MaxHP is 64, so Bullet needs 4 hits and BulletE, at 25.5, needs 3.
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
        actualHP -= PLDamage;

        RefreshHP(actualHP/MaxHP);
    }

    /// <summary>
    /// Grenade and Splash damage, 25 and 15, is flat and does not scale with level.
    /// </summary>
    public void DownHPG()
    {
        actualHP -= 25f;

        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPS()
    {
        actualHP -= 15f;

        RefreshHP(actualHP/MaxHP);
    }

    /// <summary>
    /// BulletB to BulletE add 1, 2, 3 and 5 to the level-scaled PLDamage.
    /// </summary>
    public void DownHPb()
    {
        actualHP -= (PLDamage + 1f);

        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPc()
    {
        actualHP -= (PLDamage + 2f);

        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPd()
    {
        actualHP -= (PLDamage + 3f);

        RefreshHP(actualHP/MaxHP);
    }

    public void DownHPe()
    {
        actualHP -= (PLDamage + 5f);

        RefreshHP(actualHP/MaxHP);
    }

    /// <summary>
    /// PLDamage = 2 × level + 0.5, and MaxHP = (PLDamage + 0.5) × factor + 1. The factor is 12
    /// below level 5, and 5, 3, 3, 2 and 1 at levels 5, 10, 15, 20 and 25. Level 3 gives 7 × 12 + 1
    /// = 85; level 5 gives 11 × 5 + 1 = 56.
    /// </summary>
    private void EnemyMaxHP()
    {   
        PLD = PlayerScript.PlayerLevel;
        PLDamage = (PLD * 2f) + 1f - 0.5f;
                
        if(PlayerScript.PlayerLevel < 5f)
        {
            MaxHP = ((PLDamage + 0.5f) * 12f) + 1f;
        }
        if(PlayerScript.PlayerLevel == 5f)
        {
            MaxHP = ((PLDamage + 0.5f) * 5f) + 1f;
        }

        if(PlayerScript.PlayerLevel == 10f)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 1f;
        }

        if(PlayerScript.PlayerLevel == 15f)
        {
            MaxHP = ((PLDamage + 0.5f) * 3f) + 1f;
        }

        if(PlayerScript.PlayerLevel == 20f)
        {
            MaxHP = ((PLDamage + 0.5f) * 2f) + 1f;
        }

        if(PlayerScript.PlayerLevel == 25f)
        {
            MaxHP = ((PLDamage + 0.5f) * 1f) + 1f;
        }
        
    }

    /// <summary>
    /// At 0 or less, EnemyDefeat runs 0.1 s later by name through Invoke; otherwise the damage clip
    /// plays, so the killing hit is silent.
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
    /// Destroy takes effect at the end of the frame, so the Instantiate calls below still read this
    /// object's spawn transforms.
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

        PlayerScript.LevelExp += 15f;
        PlayerScript.LevelPoints += 12f;

    }

    /// <summary>
    /// EnemyOnKnockBack blocks movement and most bullet types for 0.1 s, and EnemyKnockBack blocks
    /// Gatling hits for 0.3 s. Both belong to this enemy only.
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
    /// Hit flash: 0.1 s with blue lowered, 0.1 s partly transparent, then opaque white. Overlapping
    /// flashes therefore also end opaque.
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
