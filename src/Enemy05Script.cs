/*
 * Runs one enemy each physics step. It measures the distance to the player, walks toward the
 * player inside the chase radius unless knocked back or an event is running, fires a projectile on
 * a 3.5 s cooldown inside the attack radius, and flips its scale to face the player. Bullet
 * triggers take HP through a per-tag table keyed on PlayerScript.PlayerLevel. CheckHP then queues
 * EnemyDefeat, while EnemyKnocbak and OutOfKnockBack open a 1 s window in which later hits are
 * dropped. A coroutine started every step moves i through 0, 1 and 2, and an orb drops only if the
 * enemy dies while i is 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chasing, firing and facing enemy with 10 HP. Its facing and defeat flags are static, so every
/// instance shares them; knockback and attack cooldown belong to each enemy.
/// </summary>
public class Enemy05Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    public Animator animator;

    public Rigidbody2D rb2D;

    /// <summary>
    /// Overwritten every physics step: 0 during knockback or inside rangeClose, 1 otherwise, so a
    /// value set in the Inspector lasts only until the first FixedUpdate.
    /// </summary>
    public float enemySpeed = 1f;

    /// <summary>
    /// Radii in world units around this enemy. By default, the chase starts within 6, the walk
    /// animation stops within 1 and firing needs under 2. rangeVision is drawn as a gizmo.
    /// </summary>
    public float rangeVision = 7f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    public float rangePersecution = 6f;

    public BoxCollider2D colaider;

    /// <summary>
    /// Must be assigned, because FixedUpdate reads its position on every physics step.
    /// </summary>
    public Transform player;

    /// <summary>
    /// Drop phase written by RandomizeDrop and read by EnemyDefeat.
    /// </summary>
    private int i = 0;

    /// <summary>
    /// Holds the distance to the player, not a position.
    /// </summary>
    public float playerPos;

    public static bool faceLeft;

    public bool OnRange;

    public bool Attack;

    public float MaxHP = 10f;
    public float actualHP;

    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;

    public Transform PointImpact;
    public GameObject HitParticlesPrefab;
    public GameObject ProjectilPrefab;
    public Transform SpawnProjectil;

    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;

    public GameObject OrbePrefab;
    public Transform SpawnOrbe;

    public AudioSource audioSource;
    public AudioClip soundDamage;
    // Start is called before the first frame update
    void Start()
    {
        // Turns off contacts between layers 9 and 10 for the whole physics world, not just this
        // object, and every instance repeats the call.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Going through Vector2 drops z, so the enemy always starts at z = 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // Any instance starting resets this shared flag for all instances.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
    }

    // FixedUpdate is called once per physics step
    void FixedUpdate()
    {
        
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if(EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }

        else if(EnemyOnKnockBack == false)
        {
            enemySpeed = 1;
        }
        //For at enemy to Start persecution when you are in range
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 targetPos = new Vector2(player.position.x, player.position.y);
            // MoveTowards never overshoots the player. Inside FixedUpdate, Time.deltaTime is the
            // fixed step, so with speed 1 and a 0.02 s step the enemy moves 0.02 units per step,
            // or 1 unit per second. The speed used here is the one the knockback check just set.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, targetPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
            animator.SetBool("Move", true);
        }
        

        //For at enemy to Stop persecution when it is too far
        if(playerPos > rangePersecution)
        {
            // Between rangeClose and rangePersecution while knocked back, neither block touches
            // Move, so it keeps its last value.
            animator.SetBool("Move", false);
        }

        //For at enemy to Stop persecution when it is too close
        if(playerPos < rangeClose)
        {
            enemySpeed = 0f;
            // This runs after the chase block, so inside rangeClose it overrides the Move = true
            // written earlier in the same step.
            animator.SetBool("Move", false);
        }

        else
        {
          enemySpeed = 1;
        }

        //For making the enemy attack when in range of attack
        if(playerPos < rangeAttack && Attack == false && PlayerScript.ToEvent == 0)
        {
            // The Attack flag keeps this to one shot per cooldown even though the check repeats
            // every step.
            Attacking();
        }

        //For having the enemy sprite to look where the player is
        if(player.position.x < transform.position.x)
        {
            // Scale x is +1 when the player is to the left and -1 when to the right. When both x
            // values are equal, the scale and faceLeft stay unchanged.
            transform.localScale = new Vector3(1f,1f,1f); 
            faceLeft = true;
        }

        else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1, 1);
            faceLeft = false;
        }

        // Started every step, but each run ends at once unless i is 0.
        StartCoroutine(RandomizeDrop());
    }

    //For fire.

    private void Attacking()
    {
        // Set before spawning so that the guard in FixedUpdate stays closed until CanAttack clears
        // it.
        Attack = true;
        Instantiate(ProjectilPrefab, SpawnProjectil.position, SpawnProjectil.rotation);
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(3.5f);
        Attack = false;       
    }

    IEnumerator RandomizeDrop()
    {
        // A run that starts while i is 0 waits 1 s and sets i to 1, waits 1 s and sets 2, then
        // waits 2 s and sets 0. Each inner check holds because it follows its own assignment. Runs
        // started on every step during that first second go through the same sequence, so i holds
        // whatever the latest write left.
        if(i == 0)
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

    //Health taking method.

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Each bullet tag runs the same sequence with its own damage method. CheckHP must follow
        // the damage, and knockback is set right after it, so a later hit within 1 s cannot queue
        // a second EnemyDefeat before the 0.1 s delay ends.
        if (col.tag == "Bullet")
        {
            // Hits are ignored while in knockback, which gives about 1 second of immunity after
            // each hit. The flag belongs to this instance.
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
        
        // Player contact ignores knockback and writes 6 into PlayerScript.cgType only while
        // PlayerScript.OnHG is 0.
        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            PlayerScript.cgType = 6;
        }
        

    }

    /// <summary>
    /// Below level 15 a hit takes 1 HP, levels 15 to 19 take 2, and level 20 and up take 3. At
    /// level 20 a full enemy goes 10, 7, 4, 1, -2, which is four hits at least 1 s apart.
    /// </summary>
    public void DownHP()
    {
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 1;
        }

        else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 2;
        }

        else if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 3;
        }

        else
        {
            actualHP = actualHP - 1;
        }

    }

    /// <summary>
    /// Below level 15 a hit takes 2 HP, levels 15 to 19 take 3, and level 20 and up take 5. At
    /// level 20, two hits leave exactly 0, which CheckHP counts as a defeat.
    /// </summary>
    public void DownHPb()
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
    /// Hits take 5, 6 or 7 HP by level, so two hits reach 0 or less at any level.
    /// </summary>
    public void DownHPc()
    {
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 5;
        }

        else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 6;
        }

        else if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 7;
        }

        else
        {
            actualHP = actualHP - 5;
        }

    }

    /// <summary>
    /// Levels 5 to 14 take 3 HP, levels below 5 and levels 15 to 19 take 5, and level 20 and up
    /// take 6.
    /// </summary>
    public void DownHPd()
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
            actualHP = actualHP - 5;
        }

    }

    /// <summary>
    /// Hits take 8, 9 or 12 HP by level. From level 20 one hit takes 10 down to -2; at lower levels
    /// two are needed, for example 10, 2, -6.
    /// </summary>
    public void DownHPe()
    {
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 8;
        }

        else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 9;
        }

        else if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 12;
        }

        else
        {
            actualHP = actualHP - 8;
        }

    }

    /// <summary>
    /// Clearing the shared flag on every hit makes EnemyKnocbak's check on it pass. HP at or below
    /// 0 schedules the defeat 0.1 s later instead of destroying at once.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {

            Invoke("EnemyDefeat", 0.1f);
        }
    }

    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the particle, orb and experience lines
        // below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb spawns only if the drop cycle stands at 2 at the moment of death.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        PlayerScript.PlayerExp += 15f;
    }

    private void EnemyKnocbak()
    {
        // Reached from a hit only while the knockback flag is false and just after CheckHP cleared
        // enemyDefeated, so from OnTriggerEnter2D it always sets the flag.
        if(enemyDefeated == false && EnemyOnKnockBack == false)
        {
            EnemyOnKnockBack = true;
        }
    }

    IEnumerator OutOfKnockBack()
    {
        // Started right after EnemyKnocbak, so the flag is true here. Clearing it after 1 s lets
        // the next bullet count and gives FixedUpdate back speed 1.
        if(EnemyOnKnockBack == true)
        {
            yield return new WaitForSeconds(1f);
            EnemyOnKnockBack = false;
        }
    }

    IEnumerator ChangeColorEnemy()
    {
        // The sprite fades to about 29% alpha for 2 s as hit feedback, then returns to opaque
        // white.
        Color EnWhitew = new Color(1f, 1f, 1f, 0.29411766f);
        spriteRenderer.color = EnWhitew;
        yield return new WaitForSeconds(2f);
        Color EnWhite = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = EnWhite;
    }

    void OnDrawGizmos()
    {
        // Draws the four radii as green wire circles around the enemy in the Scene view, to help
        // tune the ranges.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }


}
