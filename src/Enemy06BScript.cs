/*
 * Runs an enemy with 26 HP that never moves itself. Each physics step it measures the distance to
 * the player, fires a projectile on a 3 s cooldown when the player is under 2 units away, and
 * flips its scale to face the player. Bullet triggers take HP by per-tag tables keyed on
 * PlayerScript.PlayerLevel and play a damage sound when it survives. When HP reaches 0,
 * EnemyDefeat is queued 0.1 s later; it grants 57 experience and drops an orb if the drop phase i
 * is 2. Knockback here only blocks hits for 1 s, since no movement reads it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy06BScript : MonoBehaviour
{
    
    public SpriteRenderer spriteRenderer;

    public Animator animator;

    public Rigidbody2D rb2D;

    /// <summary>
    /// Default radii in world units. Only rangeAttack drives firing, and all three are drawn as
    /// gizmos.
    /// </summary>
    public float rangeVision = 5f;
    public float rangeClose = 2f;
    public float rangeAttack = 2f;

    public Collider2D colaider;

    /// <summary>
    /// Must be assigned, because each physics step reads its position.
    /// </summary>
    public Transform player;

    /// <summary>
    /// Drop phase cycled by RandomizeDrop and checked by EnemyDefeat.
    /// </summary>
    private int i = 0;

    public float playerPos;

    /// <summary>
    /// Static and therefore shared by every instance of this class.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;

    public bool Attack;

    public float MaxHP = 26f;
    public float actualHP;

    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;

    public Transform PointImpact;
    public GameObject ProjectilPrefab;
    public Transform ProjectilSpawn;

    public GameObject HitParticlesPrefab;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;

    public GameObject OrbePrefab;
    public Transform SpawnOrbe;

    public AudioSource audioSource;
    public AudioClip soundDamage;
    // Start is called before the first frame update
    void Start()
    {
        // Applies to the whole physics world: layers 9 and 10 stop colliding once any instance
        // starts.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Sets z to 0 by passing through Vector2.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // Resets the shared defeat flag for every instance.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
    }

    // FixedUpdate is called once per physics step
    void FixedUpdate()
    {
        
        // Distance in units that gates firing.
        playerPos = Vector2.Distance(player.position, rb2D.position);
        //For making the enemy attack when in range of attack
        if(playerPos < rangeAttack && Attack == false && PlayerScript.ToEvent == 0)
        {
            // The shot fires only when Attack is false, so one projectile goes out per 3 s
            // cooldown.
            Attacking();
        }

        //For having the enemy sprite to look where the player is
        if(player.position.x < transform.position.x)
        {
            // +1 x scale when the player is to the left and -1 when to the right. Equal x
            // positions leave the scale and faceLeft as they were.
            transform.localScale = new Vector3(1f,1f,1f); 
            faceLeft = true;
        }

        else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1, 1);
            faceLeft = false;
        }

        // Restarted every step, but each run does nothing unless i is 0.
        StartCoroutine(RandomizeDrop());
    }

    //For fire.

    private void Attacking()
    {
        // Raised before spawning so that FixedUpdate's check blocks new shots until CanAttack
        // resets it.
        Attack = true;
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(3f);
        Attack = false;       
    }

    IEnumerator RandomizeDrop()
    {
        if(i == 0)
        {
            // A run from i = 0 sets i to 1 after 1 s, to 2 after 1 more second and back to 0 after
            // 2 more. Overlapping runs started in that first second each do the same, so the
            // latest write wins.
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

    //Health taking method.

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Damage runs first so that CheckHP sees the reduced HP. Knockback is set next, and since
        // it outlasts the 0.1 s defeat delay, later hits cannot queue EnemyDefeat again.
        if (col.tag == "Bullet")
        {
            // Knockback gives this enemy about 1 second of immunity.
            if(EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);            
                DownHP();
                CheckHP();
                EnemyKnocbak();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "BulletB")
        {
            if(EnemyOnKnockBack == false)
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
            if(EnemyOnKnockBack == false)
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
            if(EnemyOnKnockBack == false)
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
            if(EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);            
                DownHPe();
                CheckHP();
                EnemyKnocbak();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        
        // Player contact writes 8 into PlayerScript.cgType when PlayerScript.OnHG is 0, whatever
        // the knockback state.
        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            PlayerScript.cgType = 8;
        }
        

    }

    /// <summary>
    /// Hits take 2, 3 or 5 HP by level. Below level 15, 13 hits bring 26 to exactly 0, at least 12
    /// s from first to last.
    /// </summary>
    public void DownHP()
    {
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 2;
        }

        else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 3;
        }

        else if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 5;
        }

        else
        {
            actualHP = actualHP - 2;
        }

    }

    /// <summary>
    /// Hits take 3, 5 or 6 HP by level. At level 20 the enemy goes 26, 20, 14, 8, 2, -4.
    /// </summary>
    public void DownHPb()
    {
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 3;
        }

        else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 5;
        }

        else if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 6;
        }

        else
        {
            actualHP = actualHP - 3;
        }

    }

    /// <summary>
    /// Hits take 9, 10 or 12 HP by level. From level 20 it goes 26, 14, 2, -10, which is three
    /// hits.
    /// </summary>
    public void DownHPc()
    {
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 9;
        }

        else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 10;
        }

        else if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 12;
        }

        else
        {
            actualHP = actualHP - 9;
        }

    }

    /// <summary>
    /// Hits take 10, 12 or 14 HP by level. Below level 15 it goes 26, 16, 6, -4.
    /// </summary>
    public void DownHPd()
    {
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 10;
        }

        else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 12;
        }

        else if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 14;
        }

        else
        {
            actualHP = actualHP - 10;
        }

    }

    /// <summary>
    /// Hits take 20, 22 or 25 HP by level. Even at level 20, one hit leaves 1 HP, so two are always
    /// needed.
    /// </summary>
    public void DownHPe()
    {
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 20;
        }

        else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 22;
        }

        else if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 25;
        }

        else
        {
            actualHP = actualHP - 20;
        }

    }

    /// <summary>
    /// A lethal result schedules EnemyDefeat 0.1 s later; the damage sound is skipped.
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
            // Needs audioSource to be assigned. Each surviving hit replaces the clip and restarts
            // playback.
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    public void EnemyDefeat()
    {
        // Destroy is deferred to the end of the frame, so the rest of this method still runs.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // An orb drops only while the drop phase reads 2.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // Each defeat adds 57 to the shared experience total.
        PlayerScript.PlayerExp += 57f;
    }

    private void EnemyKnocbak()
    {
        // Called just after CheckHP cleared the flag and inside the knockback guard, so this
        // always sets knockback.
        if(enemyDefeated == false && EnemyOnKnockBack == false)
        {
            EnemyOnKnockBack = true;
        }
    }

    IEnumerator OutOfKnockBack()
    {
        // True here because EnemyKnocbak ran first. After 1 s the flag clears and hits count
        // again.
        if(EnemyOnKnockBack == true)
        {
            yield return new WaitForSeconds(1f);
            EnemyOnKnockBack = false;
        }
    }

    IEnumerator ChangeColorEnemy()
    {
        // Shows the hit by dropping alpha to about 0.29 for 2 s, then restoring opaque white.
        Color EnWhitew = new Color(1f, 1f, 1f, 0.29411766f);
        spriteRenderer.color = EnWhitew;
        yield return new WaitForSeconds(2f);
        Color EnWhite = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = EnWhite;
    }

    void OnDrawGizmos()
    {
        // Draws the three radii as green wire circles in the Scene view.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
