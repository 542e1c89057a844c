/*
 * Drives one ranged enemy from FixedUpdate. Each physics step picks a one-unit probe toward the
 * player to choose a walk animation, measures the distance, steps toward the player, fires when
 * close and flips the sprite to face them. Trigger hits go through a fixed sequence: damage, death
 * check, one-second knockback and a two-second fade. Death is then scheduled by name 0.1 s later.
 * The counter i, advanced by coroutines started every step, decides at death whether an orb drops.
 * Values on PlayerScript tie it to the player: ToEvent gates animation, chase and shots,
 * PlayerLevel scales damage, and PlayerExp receives the reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chases the player within rangePersecution, fires a left or right projectile within rangeAttack
/// with a 2 s cooldown, and takes level-scaled damage per bullet tag. State flags are per instance,
/// so no other instance of this class shares them.
/// </summary>
public class Enemy09CScript : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public BoxCollider2D colaider;
    /// <summary>
    /// Start replaces any Inspector value with the Rigidbody2D found on this same object; both the
    /// chase movement and the distance check use it.
    /// </summary>
    public Rigidbody2D rb2D;

    /// <summary>
    /// Start looks this up by the "Player" tag, and every physics step reads it; if no such object
    /// exists, the .transform access in Start throws.
    /// </summary>
    private Transform player;
    
    /// <summary>
    /// Rewritten to 0 or 2.5 several times per physics step. When the chase runs it is always 2.5,
    /// because the knockback check sets it just before and the chase requires no knockback.
    /// </summary>
    public float enemySpeed = 2.5f;
    /// <summary>
    /// Only drawn as a gizmo; no movement or attack check reads it.
    /// </summary>
    public float rangeVision = 9f;
    public float rangeClose = 0.5f;
    /// <summary>
    /// At 1 unit against the 6-unit chase radius, the enemy walks in before it can fire.
    /// </summary>
    public float rangeAttack = 1f;
    public float rangePersecution = 6f;
    /// <summary>
    /// Drop phase 0, 1 or 2, stepped by RandomizeDrop; EnemyDefeat spawns an orb only when it is 2.
    /// </summary>
    private int i = 0;
    /// <summary>
    /// Distance to the player from the last physics step, in world units, ignoring z.
    /// </summary>
    public float playerPos;

    /// <summary>
    /// Static, so every instance of this class writes the same flag, and whichever runs its physics
    /// step last decides its value.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    /// <summary>
    /// With the default 26 and 3 damage per "Bullet" hit below level 15, this takes 9 hits (8 hits
    /// leave 2 HP); at level 20 or more, 6 per hit, it takes 5.
    /// </summary>
    public float MaxHP = 26f;
    public float actualHP;

    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;

    public GameObject HitParticlesPrefab;
    /// <summary>
    /// Static and shared by all instances of this class; Start and CheckHP both set it to false.
    /// </summary>
    public static bool enemyDefeated;

    public GameObject ProjectilPrefab;
    public GameObject ProjectilRightPrefab;
    public Transform SpawnProjectil;

    /// <summary>
    /// True for 1 s after a counted hit; while set, the enemy neither chases nor takes further
    /// bullet damage.
    /// </summary>
    public bool EnemyOnKnockBack;

    public GameObject OrbePrefab;
    public Transform SpawnOrbe;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    /// <summary>
    /// A point one unit from the enemy toward the player, horizontal first; it is used only to pick
    /// the walk animation.
    /// </summary>
    [SerializeField] private Vector2 enemyPosition;

    // Start is called before the first frame update
    void Start()
    {
        // Turns off collisions between layers 9 and 10 for the whole 2D physics world, not just
        // for this object.
        Physics2D.IgnoreLayerCollision(9,10, true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();

        // Assigning a Vector2 to the Vector3 position sets z to 0 while keeping x and y.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // Each new instance resets its own knockback and attack flags; only the static
        // enemyDefeated is cleared for any that are still alive.
        enemyDefeated = false;
        EnemyOnKnockBack = false;

        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;
    }
    private void FixedUpdate()
    {


        // The x axis wins. With the player at (3, 5) and the enemy at (5, 2), x is smaller, so the
        // probe is (4, 2) and the enemy animates left even though the player is mostly above.
        if(player.position.x < transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x - 1f, transform.position.y);
        }
        else if(player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1f, transform.position.y);
        }
        else if(player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1f);
        }
        else if(player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1f);
        }
        else if(player.position.x == transform.position.x)
        {
            // Reached when player and enemy share both coordinates; the probe then equals the
            // position and none of the animation branches below fires.
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if(player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }



        // When a branch fires, exactly one direction bool is set true. While ToEvent is nonzero,
        // every branch is skipped and the animator keeps its last direction.
        if(enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0f)
        {
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if(enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0f)
        {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if(enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0f)
        {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }
        else if(enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0f)
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }



        // Vector2.Distance uses only x and y, and measures from the rigidbody position rather than
        // the transform.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if(EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if(!EnemyOnKnockBack)
        {
            enemySpeed = 2.5f;
        }

        if(playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0f)
        {


            Vector2 target = new Vector2(player.position.x,player.position.y);
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so at 2.5 and a 0.02 s step
            // the enemy moves 0.05 units per step. MoveTowards never overshoots, so the enemy can
            // stop right on the player.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);   
        }

        // The Attack checks below run last, so after each step enemySpeed reads 0 while an attack
        // cooldown runs and 2.5 otherwise.
        if(playerPos < rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 2.5f;
        }

        if(Attack)
        {
            enemySpeed = 0f;
        }

        if(!Attack)
        {
            enemySpeed = 2.5f;
        }    


        // Attack is set inside Attacking, so only one shot fires per 2 s cooldown of this
        // instance.
        if(playerPos <= rangeAttack && PlayerScript.ToEvent == 0f && !Attack)
        {
            Attacking();
        }  
        // A scale x of 1 faces left and -1 faces right; an equal x leaves both the scale and
        // faceLeft unchanged.
        if(player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f,1f,1f);
            faceLeft = true;
        }   
        else if(player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f,1f,1f);
            faceLeft = false;
        }

     
        // A new copy starts on every physics step; each copy does nothing unless i is 0 when it
        // begins.
        StartCoroutine(RandomizeDrop()); 




    }
    private void Move()
    {


        if(enemyPosition.x < transform.position.x)
        {
            animator.SetBool("MoveLeft", true);
        }
        else if(enemyPosition.x > transform.position.x)
        {
            animator.SetBool("MoveRight", true);
        }
        else
        {
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveRight", false);
        }

        if(enemyPosition.y < transform.position.y)
        {
            animator.SetBool("MoveDown", true);
        }
        else if(enemyPosition.y > transform.position.y)
        {
            animator.SetBool("MoveUp", true);
        }
        else
        {
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveUp", false);
        }


    }

    /// <summary>
    /// Sets Attack before spawning so that FixedUpdate does not call this again. The flag also
    /// stops the chase, so the enemy stands still for the 2 s cooldown.
    /// </summary>
    private void Attacking()
    {
        Attack = true;

        // When player and enemy share the same x, neither prefab spawns, yet the cooldown still
        // starts.
        if(player.position.x < transform.position.x)
        {
            Instantiate(ProjectilPrefab, SpawnProjectil.position, SpawnProjectil.rotation);
        }

        if(player.position.x > transform.position.x)
        {
            Instantiate(ProjectilRightPrefab, SpawnProjectil.position, SpawnProjectil.rotation);
        }

        StartCoroutine(CanAttack());    
    }
    /// <summary>
    /// Clears Attack after 2 s of scaled time; this is the only place besides Start that clears it.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);

        Attack = false;
    }
    public void ES5Projectil()
    {
    }
    
    private void CheckMoving()
    {
    }
    /// <summary>
    /// Copies started during the first second all pass the i == 0 check. As a result, i reads 1
    /// from about 1 s, then 2 from about 2 s until 4 s, then 0 again, and the cycle repeats. An orb
    /// therefore drops only when death falls in the later half of each roughly 4 s cycle.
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
        // Hits are ignored while this enemy's knockback flag is set. One hit therefore makes this
        // instance immune for 1 s.
        if(col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            
            DownHP();
            CheckHP();
            // EnemyKnocbak must run before OutOfKnockBack, which waits only when the flag is
            // already set; in reversed order the flag would never clear.
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            // The fade lasts 2 s against the 1 s immunity. A second hit at 1.5 s starts another
            // fade, and the first coroutine still resets the colour to opaque at its own 2 s mark.
            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPb();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPc();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPd();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if(col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPe();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        // Contact with the player writes 11 to PlayerScript.cgType, but only while
        // PlayerScript.OnHG is 0.
        if(col.tag == "Player" && PlayerScript.OnHG == 0f)
        {
            PlayerScript.cgType = 11f;
        }

    }
    /// <summary>
    /// Levels below 5 and from 5 to under 15 deal the same 3; level 15 to under 20 deals 5, and
    /// level 20 or more deals 6.
    /// </summary>
    public void DownHP()
    {

        if(PlayerScript.PlayerLevel < 5)
        {    
            actualHP -= 3f;
        }
        else if(PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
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

    }
    /// <summary>
    /// Same level bands as DownHP, for "BulletB": 5, 5, 7 and 10.
    /// </summary>
    public void DownHPb()
    {

        if(PlayerScript.PlayerLevel < 5)
        {    
            actualHP -= 5f;
        }
        else if(PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP -= 5f;
        }
        else if(PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 7f;
        }
        else if(PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 10f;
        }

    }
    /// <summary>
    /// For "BulletC": 7, 7, 9 and 12 across the four level bands.
    /// </summary>
    public void DownHPc()
    {

        if(PlayerScript.PlayerLevel < 5)
        {    
            actualHP -= 7f;
        }
        else if(PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP -= 7f;
        }
        else if(PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 9f;
        }
        else if(PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 12f;
        }

    }
        /// <summary>
        /// For "BulletD": matches BulletC up to level 20, then 14.
        /// </summary>
        public void DownHPd()
    {

        if(PlayerScript.PlayerLevel < 5)
        {    
            actualHP -= 7f;
        }
        else if(PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP -= 7f;
        }
        else if(PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 9f;
        }
        else if(PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 14f;
        }

    }
       /// <summary>
       /// For "BulletE": 10, 10, 14 and 18, so below level 15 three hits finish the default 26 HP.
       /// </summary>
       public void DownHPe()
    {

        if(PlayerScript.PlayerLevel < 5)
        {    
            actualHP -= 10f;
        }
        else if(PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        {
            actualHP -= 10f;
        }
        else if(PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        {
            actualHP -= 14f;
        }
        else if(PlayerScript.PlayerLevel >= 20f)
        {
            actualHP -= 18f;
        }

    }
    /// <summary>
    /// Does not clamp actualHP, so it can go below zero; any value at or below 0 schedules the
    /// defeat.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;

        if(actualHP <= 0)
        {
            // Invoke looks the method up by name, so renaming EnemyDefeat breaks this call. The 1
            // s knockback from this same hit keeps further bullets from scheduling it again during
            // the 0.1 s wait.
            Invoke("EnemyDefeat", .1f);
        }
    }
    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the particles, orb check and experience
        // below still run.
        Destroy(gameObject);
            Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // Reads the drop phase at the moment of death.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // Adds 45 experience once per defeat.
        PlayerScript.PlayerExp += 45f;
    }

    /// <summary>
    /// Both guards already hold on the shown path: OnTriggerEnter2D checks the flag, and CheckHP
    /// has just cleared enemyDefeated.
    /// </summary>
    private void EnemyKnocbak()
    {

        if(!enemyDefeated && !EnemyOnKnockBack)
        {
            EnemyOnKnockBack = true;
        }

    }   

    /// <summary>
    /// Each counted hit starts one copy; since hits are ignored while the flag is set, copies never
    /// overlap.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        if(EnemyOnKnockBack)
        {
            yield return new WaitForSeconds(1f);
            EnemyOnKnockBack = false;
        } 


    }

    /// <summary>
    /// Drops alpha to 75/255, about 0.29, for 2 s while keeping full RGB, then restores full
    /// opacity.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color tmp;

        tmp = new Color(1f, 1f, 1f, 75f/255f);
        spriteRenderer.color = tmp;

        yield return new WaitForSeconds(2f);

        tmp = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = tmp;

    }
    /// <summary>
    /// Draws the four radii as green wire circles in the editor only; they do not affect play.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose); 
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
