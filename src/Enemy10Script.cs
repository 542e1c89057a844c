/*
 * Each physics step it picks which of four directions points toward the player and sets the
 * matching animator bool. It then measures the distance, walks toward the player between
 * rangeAttack and rangePersecution, and fires within rangeAttack through Attacking and the
 * CanAttack cooldown. Trigger hits from the five bullet tags run a fixed chain: particles, a
 * level-scaled DownHP variant, CheckHP, knockback and two timed coroutines, with EnemyOnKnockBack
 * blocking further hits for 1 s. Defeat is deferred 0.1 s through Invoke and pays experience, and
 * the counter i cycled by RandomizeDrop decides whether an orb drops. A nonzero
 * PlayerScript.ToEvent pauses movement, animation switching and attacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enemy behaviour that chases the player inside rangePersecution, stops at rangeAttack and fires
/// on a 3 second cooldown. Its state flags belong to each enemy; only faceLeft and enemyDefeated
/// are static and shared by every instance of this script.
/// </summary>
public class Enemy10Script : MonoBehaviour
{
    public float enemySpeed = 2.5f;
    public float rangeVision = 7f, rangeClose = 2f, rangeAttack = 1f, rangePersecution = 5;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public BoxCollider2D colaider;

    private Transform player;
    public Rigidbody2D rb2D;

    /// <summary>
    /// Drop phase counter written only by RandomizeDrop; EnemyDefeat spawns an orb only while it
    /// holds 2.
    /// </summary>
    private int i = 0;

    /// <summary>
    /// Distance from the player to the rigidbody, recomputed every FixedUpdate and compared against
    /// the range fields.
    /// </summary>
    public float playerPos;

    /// <summary>
    /// Static, so with several of these enemies it holds whatever the last one to run FixedUpdate
    /// wrote; it is left unchanged when player and enemy share the same x.
    /// </summary>
    public static bool faceLeft;

    public bool OnRange;

    public bool Attack;

    public float MaxHP = 15f;
    /// <summary>
    /// Set to MaxHP in Start and lowered by the DownHP variants; nothing clamps it, so it can go
    /// below zero.
    /// </summary>
    public float actualHP;

    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;

    public Transform PointImpact;

    public GameObject HitParticlesPrefab;

    public Transform SpawnProjectil;
    public GameObject ProjectilPrefab;

    /// <summary>
    /// Static, unlike the knockback flag below, so every Enemy10Script in the scene shares it.
    /// </summary>
    public static bool enemyDefeated;
    /// <summary>
    /// While true, hits are ignored and chasing stops; EnemyKnocbak sets it and OutOfKnockBack
    /// clears it 1 s later.
    /// </summary>
    public bool EnemyOnKnockBack;

    public GameObject OrbePrefab;
    public Transform SpawnOrbe;

    public AudioSource audioSource;
    public AudioClip soundDamage;


    /// <summary>
    /// Serialized so it shows in the inspector; holds a point one unit from the enemy toward the
    /// player and is used only to pick the animation direction.
    /// </summary>
    [SerializeField] private Vector2 enemyPosition;

    void Start()
    {
           
        // This is a global physics setting, so it affects every object on these two layers, not
        // only this enemy, and stays in force after this enemy is destroyed.
        Physics2D.IgnoreLayerCollision(9, 10 , true);
  
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 to the position converts it with z = 0, so this puts the enemy on z
        // = 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // Resets the static flag for every instance whenever any of these enemies starts.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;

        // An object tagged Player must exist when Start runs; otherwise FindGameObjectWithTag
        // returns null and reading transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        
    }

    void FixedUpdate()
    {


        // The x axis wins: with the player at (3, 5) and the enemy at (0, 0) the point becomes (1,
        // 0), so a vertical step is chosen only when both x values are equal.
        if (player.position.x < transform.position.x)
        {

            enemyPosition = new Vector2(transform.position.x - 1f, transform.position.y);
        }
        else if (player.position.x > transform.position.x)
        {

            enemyPosition = new Vector2(transform.position.x + 1f, transform.position.y);
        }
        else if (player.position.y < transform.position.y)
        {

            enemyPosition = new Vector2(transform.position.x, transform.position.y - 1f);
        }
        else if (player.position.y > transform.position.y)
        {

            enemyPosition = new Vector2(transform.position.x, transform.position.y + 1f);
        }
        else if (player.position.x == transform.position.x)
        {
            // Player and enemy at the same point leave enemyPosition on the enemy itself, so none
            // of the animation branches below fires.
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }
        else if (player.position.y == transform.position.y)
        {
            enemyPosition = new Vector2(transform.position.x, transform.position.y);
        }



        // Exactly one Move bool is left true and the other three false; if ToEvent is nonzero or
        // enemyPosition equals the position, the bools keep their previous values.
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



        // Measured to rb2D.position rather than transform.position, so it follows the physics
        // body.
        playerPos = Vector2.Distance(player.position, rb2D.position);



        // This is the speed MoveTowards uses below: 0 during knockback, otherwise 2.5.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 2.5f;
        }



        // Chasing runs only while the distance lies strictly between rangeAttack and
        // rangePersecution (1 and 5 by default), so the enemy halts once it is close enough to
        // shoot.
        if (playerPos < rangePersecution && !EnemyOnKnockBack && PlayerScript.ToEvent == 0 && playerPos > rangeAttack)
        {
            Vector2 faceMove = new Vector2(player.position.x, player.position.y);
            // In FixedUpdate Time.deltaTime returns the fixed timestep, so at 0.02 s the enemy
            // advances 2.5 × 0.02 = 0.05 units per step.
            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, faceMove, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPosition);
        }




        if (playerPos < rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 2.5f;
        }

        if (Attack)
        {
            enemySpeed = 0;
        }
        if (!Attack)
        {
            enemySpeed = 2.5f;
        }



        // Attack is set inside Attacking and cleared 3 s later, so at most one shot fires per 3 s
        // for each enemy.
        if (playerPos <= rangeAttack && PlayerScript.ToEvent == 0 && !Attack)
        {
            Attacking();
        }








        // A scale x of 1 faces left and -1 mirrors the sprite to face right; equal x keeps the
        // last scale.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);

            faceLeft = false;
        }



        // Starts a new RandomizeDrop every physics step; runs that begin while i is not 0 finish
        // at once.
        StartCoroutine(RandomizeDrop());
    }

    /// <summary>
    /// Sets the horizontal and vertical bools independently and never clears the opposite
    /// direction, so more than one can be true at once, unlike the switching in FixedUpdate.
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

    void Attacking()
    {

        // Set before the spawn check, so the 3 s cooldown runs even when no projectile is created
        // because the x values match.
        Attack = true;
        // A projectile spawns while the player is to either side.
        if (player.position.x != transform.position.x)
        {
            // The projectile takes SpawnProjectil's position and rotation; how it flies is left to
            // the prefab.
            Instantiate(ProjectilPrefab, SpawnProjectil.position, SpawnProjectil.rotation);
        }

        StartCoroutine(CanAttack());

    }

    private IEnumerator CanAttack()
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
    /// A run started while i is 0 sets i to 1 after 1 s, to 2 after another 1 s and back to 0 after
    /// 2 s more, so i holds 2 for the last 2 s of each 4 s cycle; a run started while i is 1 or 2
    /// ends immediately.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {

            // waits 1 second
            yield return new WaitForSeconds(1f);
            // counter to function 1
            i = 1;

            if (i == 1)
            {
                // waits 1 second
                yield return new WaitForSeconds(1f);
                // counter to function 2
                i = 2;

                if (i == 2)
                {
                    // waits 2 seconds
                    yield return new WaitForSeconds(2f);

                    // reset to drop 1
                    i = 0;
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Every bullet tag follows the same sequence and differs only in the DownHP variant it
        // calls; a hit during knockback is ignored entirely, so hits land at most once per second.
        if (col.tag == "Bullet")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHP();
                CheckHP();
                // EnemyKnocbak must run before OutOfKnockBack starts, because the coroutine checks
                // the flag on its first step and would exit at once if it were still false;
                // CheckHP has just cleared enemyDefeated, so knockback always starts here.
                EnemyKnocbak();
                StartCoroutine(OutOfKnockBack());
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


        // Writes 12 into PlayerScript.cgType, where Enemy11AScript writes 13, but only while
        // PlayerScript.OnHG is 0.
        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            PlayerScript.cgType = 12f;
        }
    }

    /// <summary>
    /// Level bands are below 5, 5–14, 15–19 and 20 up, and the first two deal the same damage. At
    /// level 1 a Bullet deals 2, so 15 HP takes 8 hits, at least 7 s apart in total given the 1 s
    /// knockback.
    /// </summary>
    public void DownHP()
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
    /// At level 20 or higher a BulletB deals 6, so 15 HP takes 3 hits.
    /// </summary>
    public void DownHPb()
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
    /// At level 15–19 a BulletC deals 7, leaving 1 of 15 HP after two hits, so a third is needed.
    /// </summary>
    public void DownHPc()
    {


        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 5;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 7;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 9;
        }
        else
        {
            actualHP -= 5;
        }
    }

    /// <summary>
    /// At level 15–19 a BulletD deals 12, leaving 3 of 15 HP, so a second hit is needed.
    /// </summary>
    public void DownHPd()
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
    /// At level 20 or higher a BulletE deals 18, more than the 15 MaxHP, so one hit defeats the
    /// enemy.
    /// </summary>
    public void DownHPe()
    {


        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 9;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 14;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 18;
        }
        else
        {
            actualHP -= 9;
        }
    }

    /// <summary>
    /// The name passed to Invoke must match the method name exactly; a second defeat is not
    /// scheduled in practice because knockback blocks hits for 1 s, long after the 0.1 s delay.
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
    /// Destroy takes effect only at the end of the frame, so the particles, the orb and the
    /// experience below are still produced.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // Adds 50 to the static experience total for each defeat.
        PlayerScript.PlayerExp += 50f;

    }

    void EnemyKnocbak()
    {

        if (!enemyDefeated && !EnemyOnKnockBack)
        {
            EnemyOnKnockBack = true;
        }
        
    }

    /// <summary>
    /// If called while knockback is false it ends at once without waiting.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        if (EnemyOnKnockBack)
        {
            yield return new WaitForSeconds(1f);
            EnemyOnKnockBack = false;
        }
    }

    /// <summary>
    /// Fades the sprite to about 29% opacity for 2 s, which outlasts the 1 s knockback, then
    /// restores opaque white, replacing any tint the sprite had.
    /// </summary>
    private IEnumerator ChangeColorEnemy()
    {

        spriteRenderer.color = new Color(1f, 1f, 1f, 0.294117659f);
        yield return new WaitForSeconds(2f);
        spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }
    /// <summary>
    /// Draws the four ranges as green circles in the scene view so they can be tuned against each
    /// other.
    /// </summary>
    void OnDrawGizmos()
    {

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);

        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
