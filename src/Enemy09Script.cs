/*
 * Runs a lighter chase-and-shoot enemy. FixedUpdate steers a one-unit probe for the walk
 * animation, moves toward the player inside the chase radius, shoots left or right at close range
 * with a 2 s cooldown, and flips to face the player. It also drives an Animator "Move" bool, set
 * true while chasing and false during knockback. Bullet triggers subtract a level-banded amount
 * per tag and start knockback and a fade. A delayed call by name then removes the enemy, maybe
 * drops an orb, and grants experience. PlayerScript values gate movement and scale damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy09Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public BoxCollider2D colaider;
    /// <summary>
    /// Replaced in Start by GetComponent on this object, whatever the Inspector held.
    /// </summary>
    public Rigidbody2D rb2D;

    /// <summary>
    /// Public, but Start overwrites it with the object tagged "Player", so an Inspector assignment
    /// does not survive; Start throws if no object has that tag.
    /// </summary>
    public Transform player;
    
    /// <summary>
    /// Only 0 or 2.5 in practice, because the knockback, close-range and Attack checks each rewrite
    /// it during a step.
    /// </summary>
    public float enemySpeed = 2.5f;
    /// <summary>
    /// Read only by OnDrawGizmos.
    /// </summary>
    public float rangeVision = 9f;
    public float rangeClose = 0.5f;
    public float rangeAttack = 1f;
    public float rangePersecution = 6f;
    /// <summary>
    /// Drop phase read by EnemyDefeat; a value of 2 means an orb spawns.
    /// </summary>
    private int i = 0;
    public float playerPos;

    /// <summary>
    /// Shared static: all instances of this class write it, so it reflects whichever ran last.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    /// <summary>
    /// With the default 18 and 3 damage per "Bullet" hit below level 15, 6 hits kill; at level 20
    /// and above, 6 per hit, 3 hits do.
    /// </summary>
    public float MaxHP = 18f;
    public float actualHP;

    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;

    public GameObject HitParticlesPrefab;
    /// <summary>
    /// Static across every instance; the only writes here set it to false.
    /// </summary>
    public static bool enemyDefeated;

    public GameObject ProjectilPrefab;
    public GameObject ProjectilRightPrefab;
    public Transform SpawnProjectil;

    /// <summary>
    /// Blocks the chase, sets speed to 0 and makes bullets pass without effect until OutOfKnockBack
    /// clears it.
    /// </summary>
    public bool EnemyOnKnockBack;

    public GameObject OrbePrefab;
    public Transform SpawnOrbe;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    /// <summary>
    /// Serialized so the probe point can be watched in the Inspector; it never moves the body.
    /// </summary>
    [SerializeField] private Vector2 enemyPosition;

    // Start is called before the first frame update
    void Start()
    {
        // Applies to the global 2D physics settings, so it affects every object on those layers.
        Physics2D.IgnoreLayerCollision(9,10, true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();

        // Writing a Vector2 back through implicit conversion zeroes z.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // Each spawn resets the static enemyDefeated for all instances, and its own other flags.
        enemyDefeated = false;
        EnemyOnKnockBack = false;

        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;
    }
    private void FixedUpdate()
    {


        // Horizontal difference takes priority, and y is compared only when x matches exactly. For
        // example, player at (4, 9) and enemy at (4, 2) give probe (4, 3) and the up animation.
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
            // Only reached when both coordinates match; the probe then sits on the enemy and no
            // direction bool changes.
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if(player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }



        // Skipped entirely while ToEvent is nonzero, leaving whatever direction was set last.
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



        // Measured in the xy plane from the rigidbody, not from the transform.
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
            // Set true only here and false only during knockback, so it stays true after the
            // player leaves range or during an attack pause.
            animator.SetBool("Move", true);
            Vector2 target = new Vector2(player.position.x,player.position.y);
            // Time.deltaTime inside FixedUpdate returns the fixed step; at the default 0.02 s that
            // gives 2.5 × 0.02 = 0.05 units per step. MoveTowards stops at the target instead of
            // passing it.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);   
        }

        if(EnemyOnKnockBack)
        {
            animator.SetBool("Move", false);
        }

        // The Attack checks that follow overwrite this, so the value left after the step depends
        // only on Attack.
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


        // Attack is per enemy, so a shooter blocks only itself for 2 s.
        if(playerPos <= rangeAttack && PlayerScript.ToEvent == 0f && !Attack)
        {
            Attacking();
        }  
        // Mirrors the sprite through scale: 1 when the player is to the left, -1 when to the
        // right, unchanged when x is equal.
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

     
        // Started every physics step; copies begun while i is nonzero end at once.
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
    /// Raising Attack first keeps FixedUpdate from firing again and also halts the chase until
    /// CanAttack lowers it.
    /// </summary>
    private void Attacking()
    {
        Attack = true;

        // These are two independent checks: at equal x neither projectile spawns, but the 2 s
        // cooldown still runs.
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
    /// Waits 2 s of scaled game time, so a timeScale of 0 also pauses the cooldown.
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
    /// All copies started in the first second enter the i == 0 branch. Their staggered writes leave
    /// i at 1 during the second second and at 2 from about 2 s to 4 s, then back at 0 to start
    /// over.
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
        // While knockback is set, this enemy ignores bullets for 1 s.
        if(col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            
            DownHP();
            CheckHP();
            EnemyKnocbak();
            // Order matters here: OutOfKnockBack checks the flag before its first wait, so the
            // flag must be set first or it would stay set.
            StartCoroutine(OutOfKnockBack());
            // The 2 s fade outlasts the 1 s immunity. A hit after immunity ends restarts the fade,
            // while the earlier copy still restores full alpha at its own 2 s mark.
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
        // Player contact sets PlayerScript.cgType to 11 unless PlayerScript.OnHG is nonzero.
        if(col.tag == "Player" && PlayerScript.OnHG == 0f)
        {
            PlayerScript.cgType = 11f;
        }
    }
    /// <summary>
    /// The two lowest bands share a value: 3 below level 15, 5 from 15 to under 20, and 6 from 20.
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
    /// BulletB bands: 5, 5, 7 and 10.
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
    /// BulletC bands: 7, 7, 9 and 12; three hits below level 15 leave 18 − 21 = −3, a kill.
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
        /// BulletD equals BulletC except for 14 from level 20.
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
       /// BulletE bands: 10, 10, 14 and 18, so two hits kill the default 18 HP at any level.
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
    /// HP may end negative; any value of 0 or below schedules the defeat after 0.1 s.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;

        if(actualHP <= 0)
        {
            // String-based Invoke; the knockback from this same hit stops other bullets from
            // queuing a second call.
            Invoke("EnemyDefeat", .1f);
        }
    }
    public void EnemyDefeat()
    {
        // Unity destroys the object at the end of the frame, so the lines after this still
        // execute.
        Destroy(gameObject);
            Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb spawns only if the drop phase is 2 at this instant.
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        // Grants 25 experience per defeat.
        PlayerScript.PlayerExp += 25f;
    }

    /// <summary>
    /// Called right after CheckHP has cleared enemyDefeated and under the trigger's knockback
    /// guard, so it always raises the flag.
    /// </summary>
    private void EnemyKnocbak()
    {

        if(!enemyDefeated && !EnemyOnKnockBack)
        {
            EnemyOnKnockBack = true;
        }

    }   

    /// <summary>
    /// Starts once per counted hit; since no hit counts while the flag is up, only one copy runs at
    /// a time.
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
    /// Sets alpha to 75/255 (about 0.29) for 2 s with colour channels kept at 1, then returns to
    /// fully opaque.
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
    /// Editor-only view of the four ranges; it has no gameplay effect.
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
