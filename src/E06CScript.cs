using System.Collections;
using UnityEngine;


/// <summary>
/// Stationary shooter that fires on a fixed cooldown while OnRange is set and takes fixed damage
/// per bullet tag, scaled by player level bands. Only faceLeft and enemyDefeated below are static,
/// so all instances of this class share them.
/// </summary>
public class E06CScript : MonoBehaviour
{
    // Variables For Enemy
    private Transform player;
    public float MaxHP = 225; // Max HP of the Enemy
    public SpriteRenderer spriteRenderer; // Enemy sprite
    public Animator animator; // Enemy animations
    public Collider2D colaider; // Show the collider of the enemy
    public float rangeVision = 5f; // Limit of the enemy vision
    public float rangeClose = 1f; // Limit of the enemy pursuit
    public float rangeShoot = 1f; // Limit of the enemy attack distance
    public float rangeAttack = 1.5f; // Limit of the enemyattack distance
    public float rangePersecution = 3.5f; // Limit of the enemy pursuit distance
    public float actualHP; // Current HP of the enemy
    private int i; // Which object of the array do i get
    //Variables for player
    public float playerPos; // Current player position
    // Variables For Sprite Rotation
    public static bool faceLeft; // Set the way the enemy has to face
    /// <summary>
    /// Never set in this class; firing depends on whatever else writes it.
    /// </summary>
    public bool OnRange; // If the player is inside the enemy vision 
    /// <summary>
    /// Per instance, so one enemy firing blocks only its own next shot until CanAttack clears
    /// it.
    /// </summary>
    public bool Attack; // Attack with the enemy
    // Variables for Enemy Defeat
    public static bool enemyDefeated; // If the enemy HP value is equal to 0
    /// <summary>
    /// Only ever cleared here, never set, so the 0.5 s branch in OutOfKnockBack runs only if
    /// another script sets it.
    /// </summary>
    public bool EnemyOnKnockBack; // If the enemy can be reached by hits or be pushed back
    /// <summary>
    /// Hits are ignored while this is true, but nothing in this class sets it true.
    /// </summary>
    public bool EnemyKnockBack; // If the enemy can move
    // Enemy Particles
    public Transform EnDefPartic; // Position of the particles at the moment of the enemy's death
    public Transform PointImpact; // Position of the enemy at the moment of impact
    public Transform SpawnOrbe; // Position of where will the orb appear at the moment of the enemy's death
    public Transform ProjectilSpawn; // Position of where will appear the projectile
    public GameObject EnemyDefeatParticlesPrefab; // Enemy death animation
    public GameObject HitParticlesPrefab; // Impact animation on the enemy
    public GameObject OrbePrefab; // Object when the enemy dies and makes it drop something
    public GameObject ProjectilPrefab; // Enemy projectile
    // Sound Managment
    public AudioSource audioSource; // Audio management
    public AudioClip soundDamage; // Enemy damage sound
    
    private void Start()
    {
        // Layers 9 and 10 stop colliding globally, not only for this enemy; every instance repeats
        // the same call.
        Physics2D.IgnoreLayerCollision(9, 10);
        actualHP = MaxHP; // Refresh the actual HP instantly
        // Rewriting the position through a Vector2 zeroes z.
        transform.position = new Vector2(transform.position.x, transform.position.y); // Set the position of the enemy
        enemyDefeated = false; // The enemy doesn't start defeated
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false; // The enemy doesn't start attacking
        // Set the player transform as origin to be able to face the enemy to the target
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }
    /// <summary>
    /// Runs every physics step, so a new RandomizeDrop coroutine starts each step; i only cycles
    /// because each one returns at once unless i is 0.
    /// </summary>
    void FixedUpdate()
    {
        // Drop related management
        StartCoroutine(RandomizeDrop()); // Randomize drop
        // Handling the attack of the enemy
        Attacking();
    }
    private void Attacking()
    {
        // ToEvent must be 0, so no shots are fired during a player event.
        if (OnRange && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Attack stays true for 2.5 s, which is the only fire-rate limit.
            StartCoroutine(CanAttack());
        }
    }
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// Cycles i 0 to 1 to 2 and back over 4 s: 1 s at 0, 1 s at 1, 2 s at 2. The orb drops only if
    /// death lands in the 2 s window, about half the time. Coroutines started while i is 1 or 2 end
    /// with no effect.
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
    /// <summary>
    /// Each tag checks EnemyKnockBack separately, so a collider with several matching conditions is
    /// handled by each branch in order; only the first five compare tags.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Handling the knockback of the enemy after a hit
        if (col.tag == "Bullet" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP(); // Damage managment
            CheckHP(); // Check the current HP of the enemy
            StartCoroutine(OutOfKnockBack()); // Let the enemy move
            StartCoroutine(ChangeColorEnemy()); // Change the color of the enemy
        }
        if (col.tag == "BulletB" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb(); // Damage managment
            CheckHP(); // Check the current HP of the enemy
            StartCoroutine(OutOfKnockBack()); // Let the enemy move
            StartCoroutine(ChangeColorEnemy()); // Change the color of the enemy
        }
        if (col.tag == "BulletC" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc(); // Damage managment
            CheckHP(); // Check the current HP of the enemy
            StartCoroutine(OutOfKnockBack()); // Let the enemy move
            StartCoroutine(ChangeColorEnemy()); // Change the color of the enemy
        }
        if (col.tag == "BulletD" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd(); // Damage managment
            CheckHP(); // Check the current HP of the enemy
            StartCoroutine(OutOfKnockBack()); // Let the enemy move
            StartCoroutine(ChangeColorEnemy()); // Change the color of the enemy
        }
        if (col.tag == "BulletE" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe(); // Damage managment
            CheckHP(); // Check the current HP of the enemy
            StartCoroutine(OutOfKnockBack()); // Let the enemy move
            StartCoroutine(ChangeColorEnemy()); // Change the color of the enemy
        }
        // Player contact only sets cgType when OnHG is 0; this class deals no contact damage
        // itself.
        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            PlayerScript.cgType = 1f;
        }
    }
    /// <summary>
    /// Level bands: below 5 and 5 to 14 both give 2, 15 to 19 give 3, 20 and up give 5. At 225
    /// MaxHP a level-1 player needs 113 hits.
    /// </summary>
    public void DownHP() // Damage managment
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 2;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 3;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 5;
        }
        else
        {
            actualHP -= 2;
        }
    }
    /// <summary>
    /// BulletB: 3 up to level 14, 5 for 15 to 19, 6 from 20.
    /// </summary>
    public void DownHPb() // Damage managment
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 3;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 5;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 6;
        }
        else
        {
            actualHP -= 3;
        }
    }
    /// <summary>
    /// BulletC: 7 up to level 14, 9 from 15 on; the last two bands match.
    /// </summary>
    public void DownHPc() // Damage managment
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 7;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 9;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 9;
        }
        else
        {
            actualHP -= 7;
        }
    }
    /// <summary>
    /// BulletD: 7, then 9, then 10 from level 20.
    /// </summary>
    public void DownHPd() // Damage managment
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 7;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 9;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 10;
        }
        else
        {
            actualHP -= 7;
        }
    }
    /// <summary>
    /// BulletE: 9, then 12, then 14 from level 20.
    /// </summary>
    public void DownHPe() // Damage managment
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 9;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 12;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 14;
        }
        else
        {
            actualHP -= 9;
        }
    }
    /// <summary>
    /// Death is delayed 0.1 s via Invoke by string, so renaming EnemyDefeat breaks it silently.
    /// Another lethal hit within that delay queues no second call.
    /// </summary>
    public void CheckHP ()
    {
        enemyDefeated = false; // Check the current HP of the enemy
        if (actualHP <= 0) // The enemy has been killed
         {
            if (!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat", .1f);
         }
            else
        {
            audioSource.clip = soundDamage; // Sound managment
        audioSource.Play(); // Damage Sound is playing.
        }
    }
    /// <summary>
    /// Destroy only takes effect at the end of the frame, so the lines after it still run and can
    /// read this object's transforms.
    /// </summary>
    public void EnemyDefeat() // Enemy Died Management
    {
        Destroy(gameObject); // The enemy will be eliminated
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation); // Deathly particles
        // The orb drops only if RandomizeDrop's cycle is at i == 2 at death.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation); // Drop something
            
        }
        // A flat 105 experience, with no level scaling.
        PlayerScript.PlayerExp += 105;
    }
    /// <summary>
    /// Both branches depend on flags set elsewhere; with both false it ends immediately.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
        if (EnemyOnKnockBack)
        {
            yield return new WaitForSeconds(.5f); // The enemy can be reached by hits or be pushed back
            EnemyOnKnockBack = false;
        }
        if (EnemyKnockBack)
        {
            yield return new WaitForSeconds(1.5f); // The enemy will be paralyzed for a short time
            EnemyKnockBack = false;
        }
        
    }
    /// <summary>
    /// Dims the sprite to about 29% alpha for 2 s. Overlapping hits start more coroutines, and the
    /// earliest one restores full alpha first.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {
        Color A = new Color(1f, 1f, 1f, 0.29411766f);
        spriteRenderer.color = A;
        yield return new WaitForSeconds(2f);
        Color B = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = B;
    }
    /// <summary>
    /// Editor-only drawing; rangeShoot and rangePersecution are not drawn.
    /// </summary>
    private void OnDrawGizmos() // This area is responsible of the circles that indicates the range to the attack or to the pursuit
    {
        // Enemy Vision
        Gizmos.color = Color.green; // The color of the circle is green
        Gizmos.DrawWireSphere(transform.position, rangeVision); // The circle is following the position of the enemy all the time
        // Enemy Close 
        Gizmos.DrawWireSphere(transform.position, rangeClose); // The circle is following the position of the enemy all the time
        // Attack Distance
        Gizmos.DrawWireSphere(transform.position, rangeAttack); // The circle is following the position of the enemy all the time
    }
} 
