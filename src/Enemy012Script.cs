/*
 * Drives one enemy that chases the player, fires projectiles while in range and takes tiered
 * damage from tagged bullet triggers. Each physics step FixedUpdate measures the distance to the
 * Player-tagged object, moves toward it inside rangePersecution, updates OnRange, faces the player
 * and calls Attacking. Attacking limits shots through the Attack flag and the CanAttack timer.
 * OnTriggerEnter2D subtracts HP by bullet tag and player level, then sets a one-second knockback
 * that stops movement and further hits. At zero HP EnemyDefeat removes the enemy, awards
 * experience and spawns an orb only if the RandomizeDrop counter i is 2 at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Enemy012Script : MonoBehaviour
{

    #region Movement

    
    public float enemySpeed = 2f;
    /// <summary>
    /// Found once in Start by tag, so a Player-tagged object must exist when the enemy starts;
    /// FixedUpdate reads it every step.
    /// </summary>
    private Transform player;
    public Rigidbody2D rb2D;
    #endregion

    #region Animations

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    /// <summary>
    /// Cycle counter that RandomizeDrop steps through 0, 1, 2 and back to 0; EnemyDefeat reads it
    /// to decide the orb drop.
    /// </summary>
    private int i = 0;

    #endregion

    #region Distances
    /// <summary>
    /// Distance from the player to the rigidbody, recomputed at the top of every FixedUpdate.
    /// </summary>
    public float playerPos;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 5f;
    /// <summary>
    /// Static, so every instance of this class writes the same flag, and it holds the facing of
    /// whichever enemy ran FixedUpdate last.
    /// </summary>
    public static bool faceLeft;

    #endregion

    #region Attack
    public bool OnRange ;
    /// <summary>
    /// True from a shot until CanAttack clears it 2.5 seconds later; while it is set, the enemy
    /// neither chases nor fires.
    /// </summary>
    public bool Attack ;
    #endregion

    #region HP and Defeated
    public float actualHP;
    public float MaxHP = 15f;
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject HitParticlesPrefab;
    public GameObject ProjectilPrefab;
    public Transform ProjectilSpawn;
    /// <summary>
    /// Static and shared by all instances; CheckHP resets it to false on every hit, and
    /// EnemyKnocbak sets knockback only while it is false.
    /// </summary>
    public static bool enemyDefeated;
    /// <summary>
    /// While true, hits are ignored and the enemy stands still; OutOfKnockBack clears it one second
    /// after a hit.
    /// </summary>
    public bool EnemyOnKnockBack ;
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;
    #endregion

    #region Sound
    public AudioSource audioSource;
    public AudioClip soundDamage;
    #endregion
    // Use this for initialization
    void Start()
    {
        // Turns off collisions between physics layers 9 and 10 for the whole scene, not only for
        // this object.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Writing a Vector2 back into position sets z to 0 and keeps x and y.
        this.transform.position = new Vector2 (this.transform.position.x, this.transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;

    }


    private void FixedUpdate()
    {

        playerPos = Vector2.Distance(player.position, rb2D.position); 
        
        // Knockback zeroes the speed that the chase below uses, so a hit enemy stays in place.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 2f;
        }
        // el enemigo nos sigue
            if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0f)
            {
                Vector2 playerPos = new Vector2(player.position.x, player.position.y);
                // Inside FixedUpdate, Time.deltaTime returns the fixed step, so at speed 2 and a
                // 0.02-second step the enemy moves 0.04 units per step and never past the player.
                Vector2 newPosition = Vector2.MoveTowards(rb2D.position, playerPos, enemySpeed * Time.deltaTime);
                rb2D.MovePosition(newPosition);
            }
        


        // se acercan o se alejan 
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 2f;
        }

        // If ToEvent is nonzero and the player is inside rangeAttack, the first branch fails, and
        // the third branch clears OnRange only below rangeClose. At a distance of 0.8 OnRange
        // becomes false, while at 2.0 it keeps its last value. At exactly 2.5 no branch runs.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0f)
        {
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose )
        {
            OnRange = false;
        }

        // direccion del enemigo
        if (player.position.x < transform.position.x)
        {
            // When both x positions are equal, neither branch runs, and scale and faceLeft keep
            // their previous values.
            transform.localScale = new Vector3(1, 1, 1f);
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1f);
            faceLeft = false;
        }
        // Runs after OnRange is updated, so the shot decision uses this step's distance.
        Attacking();
        // A new RandomizeDrop starts on every physics step; runs that begin while i is not 0 end
        // at once.
        StartCoroutine(RandomizeDrop());

    }
    #region Attacking
    private void Attacking()
    {
        // Attack is set before the spawn, so the following steps fire nothing until CanAttack
        // resets it, which allows at most one projectile per 2.5 seconds.
        if (OnRange && !Attack && PlayerScript.ToEvent == 0f)
        {
            Attack = true;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            StartCoroutine(CanAttack());
        }
    }

    private IEnumerator CanAttack()
    {
        
        yield return new WaitForSeconds(2.5f);
        Attack = false;
       
    }
    #endregion

    #region Item Drop
    /// <summary>
    /// A run that starts with i at 0 waits 1 second and sets i to 1. It then waits 1 second, sets
    /// 2, waits 2 seconds and sets 0. Overlapping runs can shift these transitions, so the value at
    /// any moment depends on timing.
    /// </summary>
    private IEnumerator RandomizeDrop()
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
    #endregion

    #region HP And Defeated

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Every bullet tag follows the same sequence and differs only in the damage method; a hit
        // during knockback is ignored entirely, including its particles.
        if (col.tag == "Bullet")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                // Damage is applied before CheckHP, so the zero check sees this hit; the knockback
                // that follows also blocks hits during the 0.1-second delay before EnemyDefeat.
                DownHP();
                CheckHP();
                EnemyKnocbak();
                // Started after EnemyKnocbak has set the flag, so it waits the full second instead
                // of ending at once.
                StartCoroutine(OutOfKnockBack());
                // The fade lasts 2 seconds, longer than the 1-second knockback, so a second hit
                // can arrive while the sprite is still faded.
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletB")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPb();
                CheckHP();
                EnemyKnocbak();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletC")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPc();
                CheckHP();
                EnemyKnocbak();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletD")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPd();
                CheckHP();
                EnemyKnocbak();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletE")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPe();
                CheckHP();
                EnemyKnocbak();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        //player umbral
        if (col.tag == "Player" && PlayerScript.OnHG == 0f)
        {
            // Touching the player sets PlayerScript.cgType to 14, but only while PlayerScript.OnHG
            // is 0.
            PlayerScript.cgType = 14f;
        }
    }

    /// <summary>
    /// Below level 15 a hit takes 1, levels 15 to 19 take 2, and level 20 and up take 3; with MaxHP
    /// 15, a level-10 player needs 15 Bullet hits.
    /// </summary>
    public void DownHP()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 1f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -=2f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -=3f;
        }
        else
        {
            actualHP -= 1f;
        }
    }
    public void DownHPb()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 3f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 5f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -=6f;
        }
        else
        {
            actualHP -= 3f;
        }
    }
    public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 2f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 3f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 5;
        }
        else
        {
            actualHP -= 2f;
        }
    }
    /// <summary>
    /// Tiers here are 2 below level 5, 5 for levels 5 to 14, 8 for 15 to 19 and 10 from level 20.
    /// </summary>
    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 5f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 8;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 10f;
        }
        else
        {
            actualHP -= 2f;
        }
    }
    /// <summary>
    /// Below level 15 a hit takes 7, levels 15 to 19 take 9, and level 20 and up take 12; at level
    /// 20, two hits take 15 HP to -9.
    /// </summary>
    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 7f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 9;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 12;
        }
        else
        {
            actualHP -= 7f;
        }
    }
    /// <summary>
    /// HP at or below 0 schedules EnemyDefeat by name 0.1 seconds later, so that method must keep
    /// its name.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
        }
        
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the spawns below still read valid
    /// transforms; each kill adds 35 to PlayerExp.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i==2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        PlayerScript.PlayerExp += 35f;
    }
#endregion
    #region Knock Back

    private void EnemyKnocbak()
    {
        if (!enemyDefeated && !EnemyOnKnockBack)
        {
            EnemyOnKnockBack = true;
        }
    }
    /// <summary>
    /// Checks the flag once at the start; if it is false, the coroutine ends without waiting.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
        if (EnemyOnKnockBack)
        {
            yield return new WaitForSeconds(1f);
            EnemyOnKnockBack = false;
        }

    }
    #endregion

    #region Visible Damage
    private IEnumerator ChangeColorEnemy()
    {
        Color color = new Color(1, 1, 1f, 0.294f);
        spriteRenderer.color = color;
        yield return new WaitForSeconds(2f);
        Color color1 = new Color(1, 1, 1f, 1f);
        spriteRenderer.color = color1;
    }
    #endregion
    #region Gizmos
    /// <summary>
    /// Draws the four range radii around the enemy in the Scene view so they can be tuned in the
    /// editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);

    }
    #endregion

}
