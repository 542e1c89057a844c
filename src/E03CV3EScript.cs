/*
 * Runs a ranged enemy whose health and damage taken both scale with the player's level. PLDamage
 * is derived from the level and added into most hit amounts. On every physics step it faces the
 * player and updates its health bar, and it starts a single-shot attack with a 2 s cooldown
 * whenever the player is within rangeAttack. Trigger contacts apply damage by bullet tag, start a
 * hit-immunity window and flash the sprite. Defeat is delayed, spawns particles and possible
 * drops, and rewards the player.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class E03CV3EScript : MonoBehaviour
{
    private Transform player;

    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    /// <summary>
    /// Initial value only: EnemyMaxHP overwrites it at levels 5, 10, 15, 20 and 25.
    /// </summary>
    public float MaxHP = 25;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    private float inicialSpeed = 2f;
    private float speed = 100f;

    /// <summary>
    /// Drop-cycle phase set by RandomizeDrop; the orb drops on defeat only while this is 2.
    /// </summary>
    private int i;
    public float DropRecovery;

    public float[] RandomDrop;

    public float playerPos;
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
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    private Transform colPos;

    public float PLD;
    /// <summary>
    /// Level-based damage bonus computed in EnemyMaxHP as 2 × level + 0.5; the Bullet, B, C, D and
    /// E hits all add it.
    /// </summary>
    public float PLDamage;

    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;

    void Start()
    {
        Physics2D.IgnoreLayerCollision(9,10);
        PLD = PlayerScript.PlayerLevel;
        // Must run before actualHP takes MaxHP and before any hit, since it sets both MaxHP and
        // PLDamage.
        EnemyMaxHP();
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1f;
        // Equals 1 here because actualHP was just set to MaxHP.
        EnemyHPBarr.fillAmount = actualHP / MaxHP;
        RefreshHP(actualHP / MaxHP);
        // Recomputes PLD, PLDamage and MaxHP from the current player level, after actualHP was
        // already copied.
        EnemyMaxHP();
    }

    private void FixedUpdate()
    {
        animator.SetBool("Move", true);  
        EnemyMaxHPtext.text = MaxHP.ToString(); 

        EnemyHPController();
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1f);
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Unlike a rangeClose check, this fires at any distance up to and including rangeAttack,
        // even right next to the player.
        if(playerPos <= rangeAttack && !Attack && PlayerScript.ToEvent == 0)
            Attacking();
        
        // When both x values are equal, the previous facing is kept.
        if(player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1); 
        }
        
        StartCoroutine(RandomizeDrop());
        int RandomRoll = Random.Range(0, RandomDrop.Length);
    }
    

    /// <summary>
    /// Fires one projectile and plays the attack animation trigger; the caller's !Attack check
    /// together with CanAttack limits it to once every 2 s.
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
/// Starting from i = 0, this sets i to 1 after 1 s, to 2 after 2 s and to 0 after 4 s; otherwise it
/// returns at once.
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
    /// One tag matches per contact. The gatling tag is blocked for 0.3 s after a hit and every
    /// other tag for 0.1 s.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            // Gatling hit particles spawn at the bullet itself rather than at PointImpact.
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
    /// For example, at level 5 PLDamage is 10.5, so a Bullet takes MaxHP 47 down to 36.5, a fill of
    /// about 0.78.
    /// </summary>
    public void DownHP()
    {
        actualHP = actualHP - PLDamage;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// Grenade (35) and Splash (28) do fixed damage that does not grow with level.
    /// </summary>
    public void DownHPG()
    {
        actualHP = actualHP - 35;
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPS()
    {
        actualHP = actualHP - 28;
        RefreshHP(actualHP / MaxHP);
    }

    /// <summary>
    /// At level 5 this is 10.5 + 15 = 25.5; at level 25 it is 50.5 + 15 = 65.5.
    /// </summary>
    public void DownHPb()
    {
        actualHP = actualHP - (PLDamage + 15);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPc()
    {
        actualHP = actualHP - (PLDamage + 12);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPd()
    {
        actualHP = actualHP - (PLDamage + 7);
        RefreshHP(actualHP / MaxHP);
    }

    public void DownHPe()
    {
        actualHP = actualHP - (PLDamage + 9);
        RefreshHP(actualHP / MaxHP);
    }
    /// <summary>
    /// Plays the damage sound only on survival; at 0 or below it schedules EnemyDefeat by name
    /// after 0.1 s.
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

    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }
    /// <summary>
    /// With a 0.02 s fixed step, MoveTowards may move the bar up to 2 per step, so it reaches the
    /// target in one step. HP is clamped only afterwards.
    /// </summary>
    private void EnemyHPController()
    {
        if(EnemyHPBarr.fillAmount != actualState)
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
    /// Destroy is deferred to the end of the frame, so the spawns and score updates below still
    /// execute.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        GameObject instantiatedParticles = Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if(i == 2)
        {
            GameObject instantiatedParticlesOrb= Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(DropRecovery == 1)
        {
            GameObject instantiatedParticlesRecovery= Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }
        // Each defeat gives 26 experience and 20 score.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 26;
        PlayerScript.Score = PlayerScript.Score + 20;
        
    }

    private void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;   
        // Worked values: level 5 gives 10.5, level 10 gives 20.5 and level 25 gives 50.5.
        PLDamage = PLD * 2 + 1 - 0.5f;

        if(PlayerScript.PlayerLevel == 5)
        {
            // Level 5 gives (10.5 + 0.5) × 2 + 25 = 47 and level 10 gives 67. Level 15 uses +15
            // for 77, level 20 gives 97 and level 25 uses +5 for 107.
            MaxHP = (PLDamage + 0.5f) * 2 + 25;  
        } 
        if(PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 25;
        }
        if(PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 15;
        } 
        if(PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 15;
        } 
        if(PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + 0.5f) * 2 + 5;   
        }
    }

    /// <summary>
    /// Sets both flags at once; the first clears after 0.1 s and the second after 0.3 s total.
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
    /// Flashes the sprite yellow, then semi-transparent, each for 0.1 s, and ends on opaque white.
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
    /// Draws the vision, close and attack radii around the enemy in the editor.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
