/*
 * Runs an enemy with a fixed 225 HP whose damage taken depends on the bullet tag that hits it and
 * on the player's level band. Each physics step advances the drop timer and tries to fire a
 * projectile, which happens only while OnRange is true and no 2.5-second cooldown runs. A hit from
 * one of the five Bullet tags spawns particles, subtracts that tag's damage, and starts the
 * knockback and fade coroutines. Touching the player can set PlayerScript.cgType. At zero HP,
 * EnemyDefeat follows after 0.1 s, spawning particles, maybe an orb, and adding 105 to
 * PlayerScript.PlayerExp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class E06C4Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;    
    public Collider2D colaider;

    /// <summary>
    /// The value is fixed rather than level-scaled; BulletE at level 10 deals 9, so it takes
    /// exactly 25 hits.
    /// </summary>
    public float MaxHP = 225;
    public float rangeVision = 5f;
    public float rangeClose = 1f;  
    public float rangeShoot = 1f; 
    public float rangeAttack = 1.5f;
    public float rangePersecution = 3.5f;
    public float actualHP;
    private int i;
    public float playerPos;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public Transform EnDefPartic, PointImpact, SpawnOrbe, ProjectilSpawn;
    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, OrbePrefab, ProjectilPrefab;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    void Start()
    {
        // This is a global physics setting that affects every object on layers 9 and 10, not only
        // this enemy.
        Physics2D.IgnoreLayerCollision(9,10, true);
        actualHP = MaxHP;
        transform.position = new Vector2 (transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;  
    }
    void FixedUpdate()
    {
        StartCoroutine(RandomizeDrop());

        Attacking();        
    }
    private void Attacking()
    {
        // OnRange is never set in this class, so attacks depend on something else
        // setting it.
        if(OnRange && !Attack && PlayerScript.ToEvent == 0f)
        {
            // Attack is raised before spawning and cleared by CanAttack 2.5 s later, capping fire
            // at one projectile per 2.5 s.
            Attack = true;

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

            StartCoroutine(CanAttack());
        }
    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2.5f); 
        Attack = false;
    }
    /// <summary>
    /// One pass steps i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s
    /// more; a call that begins while i is 1 or 2 ends immediately.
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
    private void OnTriggerEnter2D(Collider2D col)
    {
        // The five bullet branches differ only in which DownHP variant they call. A collider
        // carries a single tag, so at most one branch runs per contact. Each branch is skipped
        // while EnemyKnockBack is true.
        if(col.tag == "Bullet" && EnemyKnockBack == false)
        {    
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);                
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());            
        }
        if(col.tag == "BulletB" && EnemyKnockBack == false)
        {    
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);                
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());            
        }
        if(col.tag == "BulletC" && EnemyKnockBack == false)
        {    
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);                
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());            
        }
        if(col.tag == "BulletD" && EnemyKnockBack == false)
        {    
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);                
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());            
        }
        if(col.tag == "BulletE" && EnemyKnockBack == false)
        {    
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);                
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());            
        }  
        // Contact with the player sets PlayerScript.cgType to 1, but only while PlayerScript.OnHG
        // is 0.
        if(col.tag == "Player" && PlayerScript.OnHG == 0f)
        {
            PlayerScript.cgType = 1f;           
        } 
    }

    /// <summary>
    /// Plain Bullet damage by level: 2 below level 15 (the else branch covers levels under 5), 3
    /// for levels 15 to 19, and 5 from level 20.
    /// </summary>
    public void DownHP()
    {
        if(PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP -= 2f;

        }
        else if(PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 3f;

        }
        else if(PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 5f;

        }
        else
        {
            actualHP -= 2f;
        }
    }

    public void DownHPb()
    {
        if(PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP -= 3f;

        }
        else if(PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 5f;

        }
        else if(PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 6f;

        }
        else
        {
            actualHP -= 3f;
        }
    }

    /// <summary>
    /// BulletC deals 7 below level 15 and 9 from level 15 upward, since its last two bands match.
    /// </summary>
    public void DownHPc()
    {
        if(PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP -= 7f;

        }
        else if(PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 9f;

        }
        else if(PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 9f;

        }
        else
        {
            actualHP -= 7f;
        }
    }

    public void DownHPd()
    {
        if(PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP -= 7f;

        }
        else if(PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 9f;

        }
        else if(PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 10f;

        }
        else
        {
            actualHP -= 7f;
        }
    }

    /// <summary>
    /// BulletE is the heaviest: 9 below level 15, 12 for 15 to 19, and 14 from 20. At level 22,
    /// sixteen hits remove 224 HP and the seventeenth finishes the enemy.
    /// </summary>
    public void DownHPe()
    {
        if(PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP -= 9f;

        }
        else if(PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 12f;

        }
        else if(PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 14f;

        }
        else
        {
            actualHP -= 9f;
        }
    }
    public void CheckHP()
    {
        enemyDefeated = false;
        if(actualHP <= 0)
        {
            // Delay before defeat; a second lethal hit in this window does not call EnemyDefeat again.
            if(!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat", 0.1f);
           
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    /// <summary>
    /// Destroy is deferred to the end of the frame, so the spawns and the flat 105 experience below
    /// still happen, whatever the player's level.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb drops only when defeat lands in the 2-second phase of the RandomizeDrop cycle,
        // where i is 2.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        PlayerScript.PlayerExp += 105f;

    }

    /// <summary>
    /// Each wait runs only if its flag is already true when the coroutine starts. This class sets
    /// both flags only to false, so the EnemyKnockBack gate in OnTriggerEnter2D depends on
    /// something else raising it.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        if(EnemyOnKnockBack)
        {
            yield return new WaitForSeconds(0.5f);      
            EnemyOnKnockBack = false;                   
        }
        
       if(EnemyKnockBack)
       {
            yield return new WaitForSeconds(1.5f);  
            EnemyKnockBack = false;
       }
    }

    /// <summary>
    /// Fades the sprite to about 29% alpha for 2 s after a hit, then restores full opacity.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {

        Color newColor1 = new Color(1f, 1f, 1f, 0.29411766f);
        spriteRenderer.color = newColor1;

        yield return new WaitForSeconds(2f);

        Color newColor2 = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = newColor2;      
    }
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
