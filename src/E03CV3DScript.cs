/*
 * Runs one ranged enemy: it adds itself to the stage's enemy count, sizes its health from the
 * player's level, and on every physics step faces the player, updates its health bar and fires
 * when the player is in range. Hits come in through trigger contacts. Each bullet tag subtracts a
 * fixed amount of damage, then runs a death check, a short window that ignores further hits and a
 * colour flash. The damage methods only set actualState, and FixedUpdate moves the bar toward that
 * value. Defeat is delayed through Invoke, spawns particles and possible drops, rewards the player
 * and removes the enemy from the count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E03CV3DScript : MonoBehaviour
{
    private Transform player;

    public float enemySpeed = 4.5f;

    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeShoot = 1.5f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    /// <summary>
    /// Rate per second for the health bar's fill; at 100 the bar can cross its whole 0–1 range in a
    /// single step of 0.01 s or longer.
    /// </summary>
    private float inicialSpeed = 2f;
    private float speed = 100f;

    public float actualHP;
    public float MaxHP;

    /// <summary>
    /// Phase of the drop cycle driven by RandomizeDrop; EnemyDefeat spawns the orb only while this
    /// is 2.
    /// </summary>
    private int i;
    public float DropRecovery;

    public float[] RandomDrop;

    public float playerPos;
    /// <summary>
    /// faceLeft is static and shared by every instance; OnRange and Attack belong to each enemy, so
    /// one enemy attacking sets the flag only for itself.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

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
    /// EnemyOnKnockBack stays true for 0.1 s after a hit and blocks every tag except the gatling
    /// bullet, while EnemyKnockBack stays true for 0.3 s and blocks only the gatling bullet.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;

    public float PLD;
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction for the HP bar, from 0 to 1, set by RefreshHP and approached by
    /// EnemyHPController.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        // Paired with the decrement in EnemyDefeat, so the stage count only drops when this enemy
        // is defeated through that path.
        StageTimeScript.NoEnemiesOnField++;
        // This changes the collision matrix for the whole project, so it affects all objects on
        // layers 9 and 10, not only this enemy.
        Physics2D.IgnoreLayerCollision(9,10);
        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP copies MaxHP. For a player level other than 5, 10, 15, 20 or
        // 25, MaxHP keeps its serialized value.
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
        EnemyHPBarr.fillAmount = 1f;
        // Since actualHP was just set to MaxHP this yields 1, unless MaxHP is 0, in which case 0/0
        // gives NaN.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", true); 
        // Rewritten on every physics step, so a MaxHP changed at runtime shows up on the next
        // step.
        EnemyMaxHPtext.text = MaxHP.ToString(); 

        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        
        // Distance is measured from the Rigidbody2D position, while facing below compares
        // transform positions.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        {
            // Order matters here. At 0.8 units with ToEvent 0 the first branch sets OnRange even
            // though 0.8 is inside rangeClose. At 0.8 with ToEvent 1 the third branch clears it.
            // At 1.5 with ToEvent 1, or at exactly rangeAttack, no branch runs and OnRange keeps
            // its previous value.
            if(playerPos < rangeAttack && PlayerScript.ToEvent == 0)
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
        }
        // When both x values are equal, neither branch runs and the previous facing and faceLeft
        // value remain.
        if(player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            // The canvas x scale takes the same sign as the body's scale and flips together with
            // it.
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1); 
        }
        else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }
        // Runs after OnRange has been refreshed for this step, so the attack decision uses the
        // current distance.
        Attacking();

        StartCoroutine(RandomizeDrop());
        int RandomRoll = Random.Range(0, RandomDrop.Length);
    }
    

    private void Attacking()
    {
        // Attack acts as the cooldown lock: while CanAttack is still running, a player in range
        // does not start another volley.
        if(OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            Attack = true; 
            CanMove = false;  
            // The first projectile spawns now and SpawnProjectil adds a second one 0.5 s later,
            // giving two shots per attack.
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    /// <summary>
    /// Called only by name through Invoke, so renaming it breaks the delayed second shot without a
    /// compile error.
    /// </summary>
    private void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    
    }

    /// <summary>
    /// Timeline from the attack: movement is allowed again at 0.5 s and Attack clears at 3 s, so a
    /// new volley can start at most every 3 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// Starting from i = 0, this sets i to 1 after 1 s, to 2 after 2 s and back to 0 after 4 s;
    /// when i is not 0 at the start, it ends immediately.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if(i == 0)
        {
            yield return new WaitForSeconds(1f);
            i = 1;
            if(i ==1)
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
    /// A collider carries a single tag, so at most one branch runs per contact. StartCoroutine runs
    /// OutOfKnockBack up to its first wait at once, so the flags are already set for the next
    /// contact.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            // Gatling hits spawn their particles at the bullet's own transform, while every other
            // tag uses PointImpact.
            colPos = col.transform;
            GameObject instantiatedParticles = Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            GameObject instantiatedParticles = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation); 
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        
        if(col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            GameObject instantiatedParticles = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        
        if(col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            GameObject instantiatedParticles = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        
        if(col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            GameObject instantiatedParticles = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        
        if(col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            GameObject instantiatedParticles = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        
        if(col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            GameObject instantiatedParticles = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            GameObject instantiatedParticles = Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    /// <summary>
    /// Fixed damage that does not scale with level. For example, at level 5 MaxHP is 24, so one hit
    /// leaves 4 and a fill of 4/24 ≈ 0.17.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - 20;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPG()
    {
        actualHP = actualHP - 35;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - 20;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPb()
    {
        actualHP = actualHP - 20;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        // BulletC subtracts 29, which is more than MaxHP at levels 5 (24) and 10 (29), so one hit
        // defeats the enemy at those levels.
        actualHP = actualHP - 29;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - 35;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - 42;
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// The damage sound plays only when the enemy survives the hit; at 0 or below, defeat is
    /// scheduled instead.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;

        if(actualHP <= 0) 
        {
            // The 0.1 s delay lets the hit particles and flash begin before the object is
            // destroyed.
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    /// <summary>
    /// Called each physics step. In FixedUpdate Time.deltaTime is the fixed step, so with 0.02 s
    /// the bar may move up to 2 per step and reaches actualState in one step.
    /// </summary>
    private void EnemyHPController()
    {
        if(EnemyHPBarr.fillAmount != actualState)
        {
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        
        // Clamping happens here, after the damage methods have already sent the unclamped fraction
        // to RefreshHP; for example, -16/24 becomes a fill target below 0.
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
    /// Destroy takes effect at the end of the frame, so the spawns and rewards below still run on
    /// this object.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        GameObject instantiatedParticles = Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if(i == 2)
        {
            GameObject instantiatedParticlesOrb= Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // A recovery item drops only when DropRecovery equals exactly 1.
        if(DropRecovery == 1)
        {
            GameObject instantiatedParticlesRecovery= Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Each defeat adds 18 experience and 20 score to the player's static totals.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 18;
        PlayerScript.Score = PlayerScript.Score + 20;
        
        StageTimeScript.NoEnemiesOnField--;
    }

    /// <summary>
    /// Only exact matches on level are handled; for example, level 7 leaves MaxHP unchanged.
    /// </summary>
    private void EnemyMaxHP()
    {
        if(PlayerScript.PlayerLevel == 5)
        {
            MaxHP = 24; 
        } 
        if(PlayerScript.PlayerLevel == 10)
        {
            MaxHP = 29;
        }
        if(PlayerScript.PlayerLevel == 15)
        {
            MaxHP = 34;
        } 
        if(PlayerScript.PlayerLevel == 20)
        {
            MaxHP = 37;
        } 
        if(PlayerScript.PlayerLevel == 25)
        {
            MaxHP = 42;
        }
        
    }

    /// <summary>
    /// Both flags go true together. The short flag clears after 0.1 s and the long one after 0.3 s
    /// total.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
        
    }
    /// <summary>
    /// Tints the sprite yellow for 0.1 s, makes it partly transparent for 0.1 s, then restores
    /// opaque white. Overlapping hits restart the sequence, and the last one to finish leaves the
    /// sprite white.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {
        Color Color1 = new Color(1f, 1f, 0.6666667f, 1f);
        spriteRenderer.color = Color1;
        yield return new WaitForSeconds(0.1f);
        Color Color2 = new Color(1f, 1f, 1f, 0.7058824f);
        spriteRenderer.color = Color2;
        yield return new WaitForSeconds(0.1f);
        Color ColorInicial = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = ColorInicial;
    }
    /// <summary>
    /// Only the vision, close and attack radii are drawn in the editor; rangeShoot and
    /// rangePersecution have no gizmo.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
