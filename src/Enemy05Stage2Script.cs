/*
 * Runs a chasing, firing enemy with 20 HP on every physics step. It measures the distance to the
 * player, chases inside rangePersecution unless knocked back or PlayerScript.ToEvent is nonzero,
 * fires every 3.5 s inside rangeAttack and flips to face the player. faceLeft and enemyDefeated
 * are static and shared by every instance, while HP, knockback and the attack cooldown belong to
 * each enemy. Five bullet tags take HP by tables keyed on PlayerScript.PlayerLevel. A defeat is
 * queued 0.1 s after HP reaches 0, grants 35 experience and drops an orb when the drop phase i is
 * 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy05Stage2Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    public Animator animator;

    public Rigidbody2D rb2D;

    /// <summary>
    /// FixedUpdate rewrites this on every step, 0 or 1, so an Inspector value is not kept.
    /// </summary>
    public float enemySpeed = 1f;

    /// <summary>
    /// Default radii in world units. The chase begins within 6, the walk animation stops inside 1,
    /// shots need under 2, and rangeVision appears in the gizmos.
    /// </summary>
    public float rangeVision = 7f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    public float rangePersecution = 6f;

    public BoxCollider2D colaider;

    /// <summary>
    /// Must be assigned, because every physics step reads its position.
    /// </summary>
    public Transform player;

    /// <summary>
    /// Drop phase 0, 1 or 2, advanced by RandomizeDrop and checked when the enemy dies.
    /// </summary>
    private int i = 0;

    public float playerPos;

    /// <summary>
    /// Static, so the facing of whichever instance ran last is what every reader sees.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;

    public bool Attack;

    public float MaxHP = 20f;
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
        // A global physics setting, not limited to this object, that stops layers 9 and 10 from
        // colliding.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // The Vector2 round trip sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // Static, so any new instance resets it for all existing ones.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
    }

    // FixedUpdate is called once per physics step
    void FixedUpdate()
    {
        
        // Straight-line distance in units, used by every range check below.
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
            // The step is speed times the fixed timestep: at speed 1 and 0.02 s the enemy moves
            // 0.02 units, and MoveTowards stops on the player rather than passing them.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, targetPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
            animator.SetBool("Move", true);
        }
        

        //For at enemy to Stop persecution when it is too far
        if(playerPos > rangePersecution)
        {
            // Leaving the chase radius stops the walk animation. Inside the radius during
            // knockback, Move keeps its previous value.
            animator.SetBool("Move", false);
        }

        //For at enemy to Stop persecution when it is too close
        if(playerPos < rangeClose)
        {
            enemySpeed = 0f;
            // Runs after the chase block, so close to the player this last write leaves Move false
            // for the step.
            animator.SetBool("Move", false);
        }

        else
        {
          enemySpeed = 1f;
        }

        //For making the enemy attack when in range of attack
        if(playerPos < rangeAttack && Attack == false && PlayerScript.ToEvent == 0)
        {
            // Fires at most once per 3.5 s, because Attacking sets the Attack flag that this check
            // requires to be false.
            Attacking();
        }

        //For having the enemy sprite to look where the player is
        if(player.position.x < transform.position.x)
        {
            // +1 x scale faces left and -1 faces right. Equal x positions change nothing.
            transform.localScale = new Vector3(1f,1f,1f); 
            faceLeft = true;
        }

        else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1, 1);
            faceLeft = false;
        }

        // A new run starts every step, but one that finds i other than 0 returns immediately.
        StartCoroutine(RandomizeDrop());
    }

    //For fire.

    private void Attacking()
    {
        // The flag goes up first so that no second shot spawns before CanAttack lowers it.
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
        // One run takes 4 s in total: 1 s then i = 1, 1 s then i = 2, 2 s then i = 0. Runs started
        // during the first second overlap, and the latest write decides i.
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
        // Damage comes before CheckHP so the check sees the new HP. Knockback follows, and because
        // it lasts 1 s, longer than the 0.1 s defeat delay, no further hit can schedule
        // EnemyDefeat twice.
        if (col.tag == "Bullet")
        {
            // Knockback makes only the enemy that was hit ignore further hits for 1 second.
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
        
        // Contact with the player while PlayerScript.OnHG is 0 writes 6 into PlayerScript.cgType,
        // with no knockback check.
        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            PlayerScript.cgType = 6;
        }
        

    }

    /// <summary>
    /// Below level 15 a hit takes 2 HP, levels 15 to 19 take 3, and level 20 and up take 5. At
    /// level 1 ten hits are needed, at least 9 s from first to last because of knockback.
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
    /// Hits take 3, 5 or 6 HP by level. At level 20 the enemy goes 20, 14, 8, 2, -4, which is four
    /// hits.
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
    /// Hits take 6, 7 or 9 HP by level. Below level 15 that is 20, 14, 8, 2, -4; from level 20 it
    /// is 20, 11, 2, -7.
    /// </summary>
    public void DownHPc()
    {
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 6;
        }

        else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 7;
        }

        else if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 9;
        }

        else
        {
            actualHP = actualHP - 6;
        }

    }

    /// <summary>
    /// Hits take 5, 6 or 7 HP by level. Below level 15, four hits bring 20 to exactly 0.
    /// </summary>
    public void DownHPd()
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
    /// Hits take 9, 12 or 15 HP by level. From level 20 two hits finish the enemy, 20, 5, -10;
    /// below 15 three are needed, 20, 11, 2, -7.
    /// </summary>
    public void DownHPe()
    {
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 9;
        }

        else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 12;
        }

        else if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 15;
        }

        else
        {
            actualHP = actualHP - 9;
        }

    }

    /// <summary>
    /// Clears the shared flag so that EnemyKnocbak can set knockback. A result of 0 or less defers
    /// the defeat by 0.1 s.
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
        // Destruction waits until the end of the frame, so everything below in this call still
        // runs.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // An orb spawns only when the drop phase is 2 at the moment of death.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // Each defeat adds 35 to the player's static experience total.
        PlayerScript.PlayerExp += 35f;
    }

    private void EnemyKnocbak()
    {
        // Called right after CheckHP cleared enemyDefeated and inside the knockback guard, so this
        // always sets the flag.
        if(enemyDefeated == false && EnemyOnKnockBack == false)
        {
            EnemyOnKnockBack = true;
        }
    }

    IEnumerator OutOfKnockBack()
    {
        // The flag is already true when this starts. After 1 s it clears, reopening hits and
        // chasing.
        if(EnemyOnKnockBack == true)
        {
            yield return new WaitForSeconds(1f);
            EnemyOnKnockBack = false;
        }
    }

    IEnumerator ChangeColorEnemy()
    {
        // Makes the sprite about 29% opaque for 2 s to show the hit, then restores full white.
        Color EnWhitew = new Color(1f, 1f, 1f, 0.29411766f);
        spriteRenderer.color = EnWhitew;
        yield return new WaitForSeconds(2f);
        Color EnWhite = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = EnWhite;
    }

    void OnDrawGizmos()
    {
        // Shows the four radii around the enemy in the Scene view.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }


}
