/*
 * Drives a 2D enemy that chases the player, shoots projectiles at close range and loses HP to
 * bullet triggers, with damage scaled by PlayerScript.PlayerLevel. Each FixedUpdate measures the
 * distance to the player and moves toward it within rangePersecution, unless knockback, an attack
 * lock or event mode stops it. It then updates facing and calls Attacking, whose CanAttack
 * coroutine releases movement after 0.5 s and allows the next shot after 3 s. Trigger hits go
 * through a damage method and CheckHP, which schedules EnemyDefeat; that grants 45 experience and
 * may drop an orb, depending on the counter RandomizeDrop cycles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy012BScript : MonoBehaviour
{
    // Variables
    Transform player;
    public Rigidbody2D rb2D;
    public SpriteRenderer spriteRenderer;
    public Animator animator;

    #region A.I.
    public float enemySpeed = 3f;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2.5f;
    public float rangePersecution = 6.5f;
    /// <summary>
    /// Holds the distance in units from this body to the player, not a position; it is refreshed
    /// every FixedUpdate and every range check compares against it.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this class shares them; a defeat
    /// on one enemy applies to all live copies. Knockback and attack locks belong to each enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    #endregion

    #region Vida
    public float MaxHP = 35f;
    public float actualHP;
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject HitParticlesPrefab;
    public GameObject ProjectilPrefab;
    public Transform ProjectilSpawn;
    #endregion

    #region Estados
    public static bool enemyDefeated;
    /// <summary>
    /// While true, FixedUpdate zeroes the speed and skips chasing, and OnTriggerEnter2D ignores
    /// every bullet tag.
    /// </summary>
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    /// <summary>
    /// Attacking clears this for the first 0.5 s of each attack, so the enemy stands still while it
    /// fires.
    /// </summary>
    public bool CanMove;
    #endregion

    #region Randomizar
    /// <summary>
    /// Counter that RandomizeDrop steps 0→1→2→0; EnemyDefeat drops an orb only when it reads 2.
    /// </summary>
    private int i = 0;
    #endregion

    #region Drop
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;
    #endregion

    #region Effect
    public AudioSource audioSource;
    public AudioClip soundDamage;
    #endregion

    // Start is called before the first frame update
    void Start()
    {
        // Layer collision settings are global to the physics world, so every enemy's Start
        // reapplies the same setting.
        Physics2D.IgnoreLayerCollision(9, 10, true);        // Ignorar la colision del jugador con projectiles

        actualHP = MaxHP;
        // Replaces any body assigned in the inspector with the one on this GameObject, so the
        // object needs a Rigidbody2D for FixedUpdate to work.
        rb2D = GetComponent<Rigidbody2D>();

        // Going through Vector2 drops z, so this keeps x and y and sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // Life System
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // A GameObject tagged Player must exist when Start runs, or FindGameObjectWithTag returns
        // null and reading .transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Knock Back Effect
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3f;
        }

        // Se desactiva el movimiento si esta en modo de eventos
        if (PlayerScript.ToEvent == 0)
        {
            // Seguimiento
            if (playerPos <= rangePersecution && EnemyOnKnockBack == false && CanMove == true)
            {
                Vector2 targetPos = new Vector2(player.position.x, player.position.y);
                // Inside FixedUpdate, Time.deltaTime is the fixed step; with a 0.02 s step the
                // body advances 3 × 0.02 = 0.06 units per step and never passes the target.
                Vector2 newPos = Vector2.MoveTowards(rb2D.position, targetPos, enemySpeed * Time.deltaTime);
                rb2D.MovePosition(newPos);
            }
        }
        
        // Pararse cerca del jugador
        if (playerPos <= rangeClose)
        {
            // This overrides the stored speed only after movement has used it, and the top of the
            // next FixedUpdate sets it again from the knockback state.
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3f;
        }

        // Attack
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // Outside event mode, OnRange turns true below 2.5 units by default. At exactly
            // rangeAttack, or in event mode between rangeClose and rangeAttack, it keeps its
            // previous value.
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)
        {
            OnRange = false;
        }

        // Mirada
        if (player.position.x < transform.position.x)
        {
            // A scale of 1 faces left and -1 mirrors to the right; equal x values leave both the
            // scale and faceLeft unchanged.
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
        }

        Attacking();

        // A new RandomizeDrop run starts every physics step; a run that finds i nonzero ends at
        // once, while runs started during a 0 phase overlap.
        StartCoroutine(RandomizeDrop());
    }
    void Attacking()
    {
        if(OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            // Attack stays true for 3 s (0.5 + 2.5 in CanAttack), so while OnRange holds true one
            // projectile is spawned every 3 s.
            Attack = true;
            CanMove = false;
            animator.SetBool("E02A", true);
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            StartCoroutine(CanAttack());
        }
    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
        animator.SetBool("E02A", false);
    }
    IEnumerator RandomizeDrop()
    {
        // A run that sees 0 sets i to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 s
        // more; the inner checks always pass because i was just assigned.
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

    private void OnTriggerEnter2D(Collider2D col)
    {
        // The five bullet tags run the same sequence and differ only in their damage method; any
        // hit is skipped while either knockback flag is set.
        if (col.tag == "Bullet")
        {
            if (EnemyOnKnockBack == false && EnemyKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletB")
        {
            if(EnemyOnKnockBack == false && EnemyKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPb();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletC")
        {
            if (EnemyOnKnockBack == false && EnemyKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPc();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletD")
        {
            if (EnemyOnKnockBack == false && EnemyKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPd();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletE")
        {
            if (EnemyOnKnockBack == false && EnemyKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPe();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }

        if (col.tag == "Player")
        {
            // On contact with the player, PlayerScript.cgType is set to 14 only while
            // PlayerScript.OnHG is 0.
            if (PlayerScript.OnHG == 0)
            {
                PlayerScript.cgType = 14;
            }
        }
    }

    /// <summary>
    /// Damage tiers by player level: below 5, 5–14, 15–19 and 20 or more. This method subtracts 1,
    /// 1, 2 and 3, so at level 16 a hit costs 2 of the 35 HP.
    /// </summary>
    public void DownHP()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 1;

        } else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 2;

        } else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 3;

        } else {
            actualHP -= 1;

        }
    }

    /// <summary>
    /// Same tiers, subtracting 3, 3, 5 and 6; at level 20 six hits take 36 HP and defeat a 35 HP
    /// enemy.
    /// </summary>
    public void DownHPb()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 3;

        } else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 5;

        } else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 6;

        } else {
            actualHP -= 3;

        }
    }

    public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 2;

        } else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 3;

        } else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 5;

        } else {
            actualHP -= 2;
        }
    }

    /// <summary>
    /// Below level 5 this subtracts 2, while 5–14 subtracts 5, 15–19 subtracts 8 and 20 or more
    /// subtracts 10.
    /// </summary>
    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 5;

        } else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 8;

        } else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 10;

        } else {
            actualHP -= 2;
        }
    }

    /// <summary>
    /// Same tiers, subtracting 7, 7, 9 and 12; at level 22, three hits remove 36 HP.
    /// </summary>
    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 7;

        } else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 9;

        } else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 12;

        } else {
            actualHP -= 7;
        }
    }

    /// <summary>
    /// Because enemyDefeated is shared, a hit on any live instance rewrites it, and a surviving
    /// enemy sets it back to false.
    /// </summary>
    public void CheckHP()
    {
        if (actualHP <= 0)
        {
            enemyDefeated = true;
            // Further hits during the 0.1 s delay call CheckHP again but queue no second Invoke.
            if (!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat", 0.1f);
        } else
        {
            enemyDefeated = false;
        }
    }

    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the lines below still read this
        // object's transforms.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The drop depends on where the RandomizeDrop cycle stands when the 0.1 s invoke fires.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        PlayerScript.PlayerExp += 45;
    }

    /// <summary>
    /// The 0.5 s wait and the 1.5 s wait each run only if their flag is already set when the
    /// coroutine starts; if neither is set, it ends at once.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        if (EnemyOnKnockBack == true)
        {
            yield return new WaitForSeconds(0.5f);
            EnemyOnKnockBack = false;
        }
        if (EnemyKnockBack == true)
        {
            yield return new WaitForSeconds(1.5f);
            EnemyKnockBack = false;
        }
    }
    IEnumerator ChangeColorEnemy()
    {
        // Fades the sprite to partial alpha for 0.5 s, then restores opaque white; an overlapping
        // hit restarts the fade, and the older run still restores the colour on its own timer.
        Color a = new Color(1f,1f,1f,0.29411766f);
        spriteRenderer.color = a;
        yield return new WaitForSeconds(0.5f);
        Color b = new Color(1f,1f,1f,1f);
        spriteRenderer.color = b;
    }

    void OnDrawGizmos()
    {
        // The four radii are drawn as green wire spheres around the enemy in the editor.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
