/*
 * Controls a ranged 2D enemy that, each physics step, finds its distance to the object tagged
 * Player, chases it within rangePersecution, turns toward it and, inside rangeAttack, starts a
 * cycle that fires two projectiles. Tagged projectile triggers reduce HP through the DownHP
 * methods, after which CheckHP plays a hurt sound or schedules EnemyDefeat, and OutOfKnockBack and
 * ChangeColorEnemy run timed flags and a sprite flash. RefreshHP stores the bar's target ratio,
 * which EnemyHPController approaches while clamping actualHP. HP and damage scale with the static
 * PlayerScript.PlayerLevel read in Start, and defeat adds experience and score to PlayerScript.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E027V3FScript : MonoBehaviour
{
    private Transform player;
    /// <summary>
    /// Units per second for the chase; FixedUpdate writes 0 or 2 into it every step, so an
    /// Inspector value survives only until the first step.
    /// </summary>
    [SerializeField]  public float enemySpeed = 2f;
    [SerializeField]  public float rangeVision = 6f;
    [SerializeField]  public float rangeClose = 1f;
    [SerializeField]  float inicialSpeed = 2f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    /// <summary>
    /// Per-second rate for the HP bar fill; at a 0.02 s fixed step that is 2 per step, which
    /// exceeds the 0–1 range, so each change completes in one step.
    /// </summary>
    float speed = 100f;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;


    public float actualHP;
    public float MaxHP;
    /// <summary>
    /// Counter that RandomizeDrop cycles 0, 1, 2, 0; an orb spawns on defeat only while it equals
    /// 2.
    /// </summary>
    int i;
    
    public float DropRecovery;

    public float[] RandomDrop;

    public float playerPos;
    /// <summary>
    /// Static, so one flag is shared by every instance; it reflects whichever enemy updated last.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    /// <summary>
    /// Static and shared across instances; this class only sets it to false.
    /// </summary>
    public static bool enemyDefeated;
    /// <summary>
    /// True for 0.1 s after a hit; it stops the chase and blocks every hit tag except
    /// BulletGatlingun.
    /// </summary>
    public bool EnemyOnKnockBack;
    /// <summary>
    /// True for 0.3 s after a hit; only BulletGatlingun hits check it.
    /// </summary>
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
    
    /// <summary>
    /// PLD copies PlayerScript.PlayerLevel; PLDamage is the base bullet damage computed from it in
    /// EnemyMaxHP.
    /// </summary>
    public float PLD, PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;


    /// <summary>
    /// Fill ratio the HP bar moves toward, set by RefreshHP and read by EnemyHPController.
    /// </summary>
    float actualState;


    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start ()
    {
        PLD = PlayerScript.PlayerLevel;
        // Has to come before actualHP = MaxHP, since it is what computes MaxHP and PLDamage from
        // the player level.
        EnemyMaxHP();
        // Scene-wide Physics2D switch that disables collisions between layers 9 and 10 for all
        // objects.
        Physics2D.IgnoreLayerCollision(9 , 10, true);
        actualHP = MaxHP;
        RefreshHP(actualHP / MaxHP);
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x,transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        // If nothing carries the Player tag the lookup yields null and reading .transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        //Barra de Vida
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1.0f;
        // Sets the bar straight to the real ratio (1 at full HP), so nothing animates until the
        // first hit.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
        
        
    }

    void FixedUpdate ()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        
        EnemyHPController();
        // Holds the HP canvas 1 unit above CanvasPos on every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x , CanvasPos.position.y + 1f);
        playerPos = Vector2.Distance(player.position, rb2D.position);//represent the player position according with enemy (is like range view)
        // Knockback halts the chase; speed returns to 2 here once the 0.1 s flag is cleared.
        if(EnemyOnKnockBack == true)
        {
            enemySpeed = 0f;
        }
        else if(EnemyOnKnockBack == false)
        {
            enemySpeed = 2f;
        }
        //move to player
        if(playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            // Only while inside rangePersecution, not knocked back, not attacking and with
            // PlayerScript.ToEvent at 0. Time.deltaTime in FixedUpdate equals the fixed step, so
            // speed 2 with a 0.02 s step gives 0.04 units per step, and MoveTowards stops exactly
            // at the player.
            Vector2 targetPos = new Vector2 (player.position.x, player.position.y);//to setup target to move
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, targetPos, enemySpeed * Time.deltaTime); //it's moving
            rb2D.MovePosition(newPos);//enemy to position when player go
            
        }
        //Enemy no more close
        if(playerPos <= rangeClose)
        {
            enemySpeed = 0f;
            
        }
        else 
        {
            enemySpeed = 2f;
        }

        if(playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // Inside rangeAttack without an event sets OnRange, and outside it clears it. With
            // ToEvent non-zero and the player inside rangeAttack, it is cleared only below
            // rangeClose and otherwise keeps its last value; e.g. distance 1.8 with rangeAttack
            // 2.5 and rangeClose 1 during an event changes nothing.
            OnRange = true;
        }
        else if(playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose )
        {
            OnRange = false;
        }
        //flip enemy and flip enemy hp 
        if (player.position.x < transform.position.x)//Face Left
        {
            // Player to the left gives x scale 1, to the right -1, and the HP canvas takes a 0.2
            // scale with the matching sign; when the x values are equal the previous facing is
            // kept.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
        }
        
        else if(player.position.x > transform.position.x)//Face Right
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1f);
        }


        Attacking();
        // A fresh coroutine is started each physics step; only those that see i at 0 wait and
        // advance it.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
        
    }

    void Attacking()
    {
        if(OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            // Attack holds for 3 s via CanAttack, which also pauses the chase. The first
            // projectile spawns immediately and the second after 0.5 s through Invoke, which
            // resolves SpawnProjectil by name, so renaming that method silently drops the second
            // shot.
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        // Uses ProjectilSpawn's position when the delayed call fires, so the second projectile
        // starts from wherever the spawn point is after 0.5 s.
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    IEnumerator CanAttack()
    {
        // CanMove is restored after 0.5 s and Attack after 3 s total, limiting attacks to one
        // every 3 s.
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    IEnumerator RandomizeDrop()
    {
        // Takes i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after a further 2
        // s, a 4 s loop in which i is 2 for 2 s; a run that starts with i not 0 exits at once.
        if(i == 0)
        {
            yield return new WaitForSeconds(1f);
            i = 1;
            if (i == 1)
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

    void OnTriggerEnter2D (Collider2D col)
    {
        // BulletGatlingun is gated by the 0.3 s EnemyKnockBack flag and places hit particles at
        // the bullet's transform; all other tags use the 0.1 s flag and PointImpact. Each branch
        // then calls CheckHP, the knockback timer and the colour flash.
        if(col.tag == "BulletGatlingun" &&  EnemyKnockBack == false)
        {
            colPos = col.transform;
            
            Instantiate(HitParticlesPrefab , colPos.position , colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Bullet" &&  EnemyOnKnockBack == false)
        {
            // At player level 5 (PLDamage 10.5) the hits deal: Bullet 10.5, BulletB 15.5, BulletC
            // 17.5, BulletD 12.5, BulletE 15.5, Grenade 20, Splash 15.
            Instantiate(HitParticlesPrefab , PointImpact.position , PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletB" &&  EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab , PointImpact.position , PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletC" &&  EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab , PointImpact.position , PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletD" &&  EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab , PointImpact.position , PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "BulletE" &&  EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab , PointImpact.position , PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab , PointImpact.position , PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if(col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab , PointImpact.position , PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }
    
    public void DownHP()
    {
        
        // Every DownHP variant subtracts its amount and sends the new ratio to RefreshHP; actualHP
        // may go negative here until the next EnemyHPController call clamps it.
        actualHP = actualHP - PLDamage ;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPG()
    {
        
        // Grenade and Splash deal fixed damage, independent of player level.
        actualHP = actualHP - 20;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPS()
    {
        
        actualHP = actualHP - 15;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPb()
    {
        
        actualHP = actualHP - PLDamage - 5;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPc()
    {
        
        actualHP = actualHP - PLDamage - 7;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPd()
    {
        
        actualHP = actualHP - PLDamage - 2;
        RefreshHP(actualHP / MaxHP);
    }
    public void DownHPe()
    {
        
        actualHP = actualHP - PLDamage - 5;
        RefreshHP(actualHP / MaxHP);
    }
    public void CheckHP()
    {   
        enemyDefeated = false;
        if (actualHP<= 0) 
        {
            // At 0 HP or less, EnemyDefeat is called by name 0.1 s later; above 0 the hurt clip
            // plays on audioSource.
            Invoke("EnemyDefeat" , 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play(); 
        }

    }

    public void RefreshHP(float healthPercentage)
    {   
        // Only the target is stored; the bar itself moves on the next physics step in
        // EnemyHPController.
        actualState = healthPercentage;
    }

    void EnemyHPController() //Update for HP bar enemy
        {
            if (EnemyHPBarr.fillAmount != actualState) 
            {
                EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
            }

            // Keeps actualHP within 0..MaxHP, so HP left at -3 by a hit shows as 0 from the next
            // step.
            if(actualHP >= MaxHP)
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
                // Destroy is applied at the end of the frame, so the spawns and score updates
                // after it still execute.
                Destroy(gameObject);
                Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
                // The orb depends on the RandomizeDrop phase when defeat happens; the recovery
                // drop needs DropRecovery to be exactly 1.
                if(i == 2)
                {
                    Instantiate(OrbePrefab , SpawnOrbe.position, SpawnOrbe.rotation);
                }
                if(DropRecovery == 1)
                {
                    Instantiate(DropRecoveryPrefab , SpawnDropRecovery.position , SpawnDropRecovery.rotation);
                }

                // Every defeat adds 20 experience and 36 score to the static totals in
                // PlayerScript.
                PlayerScript.PlayerExp += 20;
                PlayerScript.Score += 36;
                
    }
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // PLDamage = level × 2 + 0.5, and MaxHP = (PLDamage + 0.5) × 2 + 50 = level × 4 + 52:
        // level 10 gives 20.5 and 92, level 20 gives 40.5 and 132. MaxHP is assigned only at
        // levels 5, 10, 15, 20 and 25; at other levels the field keeps its existing value.
        PLDamage = PLD * 2f + 1f - 0.5f;
        if(PlayerScript.PlayerLevel == 5f)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 50;
        }
        if(PlayerScript.PlayerLevel == 10f)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 50;
        }

        if(PlayerScript.PlayerLevel == 15f)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 50;
        }
        if(PlayerScript.PlayerLevel == 20f)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 50;
        }
        if(PlayerScript.PlayerLevel == 25f)
        {
            MaxHP = ((PLDamage + 0.5f) * 2) + 50;
        }
        
        
    }

    IEnumerator OutOfKnockBack ()
    {
        // Both flags rise together; EnemyOnKnockBack drops after 0.1 s and EnemyKnockBack after
        // 0.3 s overall.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds (0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds (0.2f);
        EnemyKnockBack = false;
    }
    IEnumerator ChangeColorEnemy ()
    {
        // Blue goes to 170/255 for 0.1 s, then alpha goes to 180/255 for 0.1 s, and the sprite
        // ends opaque white whatever its colour was before.
        spriteRenderer.color = new Color (1f, 1f, 170/255f, 1f);
        yield return new WaitForSeconds (0.1f);
        spriteRenderer.color = new Color (1f, 1f, 1f, 180/255f);
        yield return new WaitForSeconds (0.1f);
        spriteRenderer.color = new Color (1f, 1f, 1f, 255/255f);
    }

    void OnDrawGizmos ()
    {
        // Editor-only: draws all four ranges as green wire circles around the enemy; nothing else
        // in the class reads rangeVision.
        Gizmos.color = Color.green;

        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
