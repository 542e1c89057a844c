/*
 * Runs one enemy that follows the player, fires projectiles at close range and takes damage from
 * bullets. Each physics step, FixedUpdate picks a one-axis direction toward the player and sets
 * the matching animator flags. It then moves the body while the player is inside the chase radius,
 * fires inside the attack radius and flips the sprite to face the player. Bullet triggers subtract
 * damage chosen from the bullet tag and PlayerScript.PlayerLevel. They then start a one-second
 * knockback, during which further bullets are ignored, and a two-second translucent flash. At zero
 * HP the object is destroyed after 0.1 s and grants experience, and it spawns an orb if the
 * counter i cycled by RandomizeDrop is 2 at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Expects player, animator, spriteRenderer and every prefab and spawn Transform to be assigned in
/// the Inspector; FixedUpdate reads player on every step with no null check.
/// </summary>
public class Enemy10AScript : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip soundDamage;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
   
    public BoxCollider2D colaider;
    public Rigidbody2D rb2D;
    public Transform player;
    /// <summary>
    /// Counter that RandomizeDrop moves through 0, 1, 2 and back to 0; EnemyDefeat spawns an orb
    /// only when it reads 2.
    /// </summary>
    int i;
    /// <summary>
    /// Holds the straight-line distance between player and body, recomputed every FixedUpdate and
    /// compared against the range fields.
    /// </summary>
    public float playerPos;
    public float enemySpeed = 2.5f;
    public float rangeVision = 7f;
    public float rangeClose = 2f;
    /// <summary>
    /// With the defaults, a player 1 to 5 units away is chased, and a player at or within 1 unit is
    /// shot at instead.
    /// </summary>
    public float rangeAttack = 1f;
    public float rangePersecution = 5f;
    /// <summary>
    /// A point one unit from the enemy toward the player along a single axis; only how it compares
    /// with the current position matters, to choose an animator flag.
    /// </summary>
    [SerializeField] Vector2 enemyPosition;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this class shares one value; a
    /// hit or attack on one enemy changes only that enemy's own flags.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public float MaxHP = 15f;
    public float actualHP;
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject HitParticlesPrefab;
    public Transform SpawnProjectil;
    public GameObject ProjectilPrefab;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;
    
    void Start()
    {
        // Turns off collisions between the two layers for the whole physics world, not just for
        // this enemy, and every instance repeats the same call.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 to a Vector3 position sets z to 0, so the enemy is pinned to the z =
        // 0 plane.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
       
    }
   
    private void FixedUpdate()
    {
        // X differences win over y. For example, with the player at (3, 5) and the enemy at (5,
        // 0), the result is (4, 0), and y is only considered when x values match exactly.
        if (player.position.x < transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x - 1, transform.position.y);
        }

        else if (player.position.x > transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x + 1, transform.position.y);
        }
        else if (player.position.y < transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1);
        }
        else if (player.position.y > transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1);
        }
        else if (player.position.x == transform.position.x)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }

        // When ToEvent is nonzero, or the player's x and y both equal the enemy's, no branch runs
        // and the animator keeps its previous flags.
        if (enemyPosition.x < transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveLeft", true);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.x > transform.position.x && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveRight", true);
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveDown", false);
        }
        else if (enemyPosition.y < transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveDown", true);
            animator.SetBool("MoveUp", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);


        }
       else if (enemyPosition.y > transform.position.y && PlayerScript.ToEvent == 0)
        {
            animator.SetBool("MoveUp", true);
            animator.SetBool("MoveDown", false);
            animator.SetBool("MoveRight", false);
            animator.SetBool("MoveLeft", false);
        }



        playerPos = Vector2.Distance(player.position, rb2D.position);
   
        // Sets the speed that the chase step just below uses: 0 during knockback, 2.5 otherwise.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 2.5f;
        }

        if (playerPos < rangePersecution && EnemyOnKnockBack == false && PlayerScript.ToEvent == 0 && playerPos > rangeAttack )
        {
            Vector2 TargetPredict = new Vector2(player.position.x, player.position.y);
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so at speed 2.5 and a
            // 0.02 s step the body advances 0.05 units. MoveTowards clamps at the target, so it
            // never overshoots.
            Vector2 newEnemyPos = Vector2.MoveTowards(rb2D.position, TargetPredict, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newEnemyPos);
        }

        if (playerPos < rangeClose)
        {
            enemySpeed = 0f;
        }
        else 
        { 
            enemySpeed = 2.5f; 
        }
        if (Attack==true)
        {
            enemySpeed = 0f;
        }
        if (Attack == false)
        {
            enemySpeed = 2.5f;
        }






        // Attack stays true until CanAttack clears it, so this fires at most once per three
        // seconds while the player stays within range.
        if (playerPos <= rangeAttack && PlayerScript.ToEvent == 0 && Attack == false)
        {
            Attacking();
        }

        // Faces the player by the sign of the x scale: 1 when the player is left, -1 when right;
        // when the x values are equal the previous facing is kept.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
        }

        // Starts a new RandomizeDrop coroutine on every physics step; only the ones that begin
        // while i is 0 change the counter.
        StartCoroutine(RandomizeDrop());
    }
    /// <summary>
    /// Sets horizontal and vertical flags independently, so one flag per axis can be true at once;
    /// an axis is cleared only when its coordinate matches exactly.
    /// </summary>
    void Move()
    {

        if (enemyPosition.x < transform.position.x)
        {
            animator.SetBool("MoveLeft", true);
        }
        else if (enemyPosition.x > transform.position.x)
        {
            animator.SetBool("MoveRight", true);
        }
        else
        {
            animator.SetBool("MoveLeft", false);
            animator.SetBool("MoveRight", false);
        }
        if (enemyPosition.y < transform.position.y)
        {
            animator.SetBool("MoveDown", true);
        }
        else if (enemyPosition.y > transform.position.y)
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
    /// Attack is set before the shot so the cooldown applies even when nothing is instantiated; a
    /// projectile is created when the player is to either side.
    /// </summary>
    void Attacking()
    {
         Attack = true;
        if (player.position.x != transform.position.x)
        {
            Instantiate(ProjectilPrefab, SpawnProjectil.position, SpawnProjectil.rotation); //Dispara
        }

        StartCoroutine(CanAttack());




    }
    /// <summary>
    /// Clears Attack after three seconds, which re-enables firing for this instance.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(3f);
        Attack = false;
    }
    public void ES5Projectil()
        {


        }

void CheckMoving()
     {
     }

    /// <summary>
    /// A single run moves i to 1 after one second, to 2 after another second and back to 0 after
    /// two more; a run that starts while i is not 0 ends at once.
    /// </summary>
    IEnumerator RandomizeDrop()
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

    /// <summary>
    /// Every bullet tag runs the same sequence with its own damage method. The knockback check
    /// means only the first bullet in each one-second window counts.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col) //propiedad de recibir daño 
    {
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHP();
            CheckHP();
            EnemyKnocbak();
            // Must start after EnemyKnocbak has set the flag; started earlier, it would find the
            // flag false and return without ever clearing it.
            StartCoroutine(OutOfKnockBack());
             StartCoroutine(ChangeColorEnemy());
        }
        else if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPb();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }
        else if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPc();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }
        else if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());


        }
        else if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPe();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());

        }
        // A separate if rather than part of the else chain, so player contact is handled whatever
        // the knockback state.
        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            PlayerScript.cgType = 12f;
        }
    }

    /// <summary>
    /// Level tiers: below 5 and 5–14 share the lowest value. At level 10, each Bullet hit removes
    /// 2, so a 15 HP enemy falls on the 8th hit (15 − 16 = −1).
    /// </summary>
    public void DownHP()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 2;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 3;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 5;
        }
        else
        {
            actualHP = actualHP - 2;
        }
    }

    /// <summary>
    /// At level 15 each hit removes 5, so three hits bring 15 HP to exactly 0, which counts as a
    /// defeat because CheckHP tests &lt;= 0.
    /// </summary>
    public void DownHPb()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 3;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 5;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 6;
        }
        else
        {
            actualHP = actualHP - 3;
        }
    }

    /// <summary>
    /// At level 20 each hit removes 9: 15 → 6 → −3, a defeat on the second hit.
    /// </summary>
    public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 5;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 7;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 9;
        }
        else
        {
            actualHP = actualHP - 5;
        }
    }

    /// <summary>
    /// At level 15 each hit removes 12: 15 → 3 → −9, two hits.
    /// </summary>
    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 9;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 12;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 14;
        }
        else
        {
            actualHP = actualHP - 9;
        }
    }

    /// <summary>
    /// At level 20 a single hit removes 18, more than the default MaxHP of 15, so one hit defeats
    /// the enemy.
    /// </summary>
    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 9;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 14;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 18;
        }
        else
        {
            actualHP = actualHP - 9;
        }
    }
    public void CheckHP() //Checa el HP del enemigo
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // Invoke finds the method by its string name, so renaming EnemyDefeat without updating
            // this string stops defeats. Knockback blocks further hits for a second, so a second
            // Invoke cannot be queued inside the 0.1 s delay.
            Invoke("EnemyDefeat", 0.1f); //El enemigo muere
        }
    }
    public void EnemyDefeat() //El enemigo esta muerto
    {
        // Destroy takes effect at the end of the frame, so the lines after it still run and can
        // read the spawn points and i.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
     
        // Each defeat adds a flat 50 to the shared PlayerScript.PlayerExp, regardless of level or
        // bullet type.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 50;


    }


    /// <summary>
    /// No force is applied: knockback only sets the flag, which halts chasing and blocks bullet
    /// damage until OutOfKnockBack clears it.
    /// </summary>
    void EnemyKnocbak() //El enemigo retrocede
    {
        
      if( enemyDefeated == false && EnemyOnKnockBack==false)
        {
            EnemyOnKnockBack = true;
                       
        }
            
    }
    IEnumerator OutOfKnockBack()
    {
        if (EnemyOnKnockBack == true)
        {
            yield return new WaitForSeconds(1);
            EnemyOnKnockBack = false;
        }

    }
    /// <summary>
    /// Keeps RGB white and lowers only alpha, for two seconds, twice as long as the knockback that
    /// blocks hits.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1, 1, 1, 0.29411766f);
        yield return new WaitForSeconds(2f);
        spriteRenderer.color = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// Draws the four range circles in the Scene view, all green; with the defaults their radii are
    /// 1, 2, 5 and 7.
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
