/*
 * Runs a ranged enemy that fires at the object tagged Player and takes damage from bullets. Each
 * physics step it measures the distance to the player. When the player is within rangeAttack it
 * fires a projectile and plays an attack trigger, then waits two seconds before it can fire again.
 * Bullets with one of five tags lower HP by an amount set by the player's level, and each accepted
 * hit gives one second of immunity and fades the sprite. When HP reaches zero the enemy is
 * destroyed after a short delay and gives experience, plus an orb if the timer counter i reads 2
 * at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy14Script : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public Transform player;
    /// <summary>
    /// Drop-cycle counter changed only by RandomizeDrop; EnemyDefeat spawns the orb when it is 2.
    /// </summary>
    private int i;
    /// <summary>
    /// Only rangeAttack drives behaviour in this class; rangeVision and rangeClose are used just
    /// for the gizmo circles.
    /// </summary>
    public float rangeVision = 6f, rangeClose = 1f, rangeAttack = 2f;
    /// <summary>
    /// Distance in world units between the player and this Rigidbody2D, overwritten every
    /// FixedUpdate.
    /// </summary>
    public float playerPos;
    /// <summary>
    /// faceLeft is static, so every Enemy14Script in the scene shares it; the attack and knockback
    /// flags belong to each instance and gate only that enemy.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    /// <summary>
    /// Starting health; Start copies it into actualHP, which the DownHP methods lower and CheckHP
    /// compares with zero.
    /// </summary>
    public float MaxHP = 20;
    public float actualHP;
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject HitParticlesPrefab;
    public GameObject ProjectilPrefab;
    public Transform SpawnProjectil;
    /// <summary>
    /// Static, so one value is shared by every Enemy14Script; Start and CheckHP set it to false and
    /// EnemyKnocbak reads it.
    /// </summary>
    public static bool enemyDefeated;
    /// <summary>
    /// True for one second after an accepted hit; while it is set, OnTriggerEnter2D ignores every
    /// bullet.
    /// </summary>
    public bool EnemyOnKnockBack;
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;
    public AudioSource audioSource;
    public AudioClip soundDamage;

    void Start()
    {
        // Global physics setting: collisions between layers 9 and 10 are turned off for the whole
        // scene, not just for this object.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Rebuilding the position from a Vector2 keeps x and y and sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        // FindGameObjectWithTag returns null when no object has the tag, so reading .transform
        // then throws; a Player must exist when Start runs.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Attack works as a cooldown flag, true for two seconds after each shot, and
        // PlayerScript.ToEvent must also be 0; the test is inclusive, so with rangeAttack 2 a
        // player exactly 2 units away still triggers a shot.
        if (playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }
        // If both x positions are equal, neither branch runs and faceLeft keeps its previous
        // value.
        if (player.position.x < transform.position.x)
        {
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            faceLeft = false;
        }
        // A new RandomizeDrop coroutine starts on every physics step; any that start while i is
        // not 0 finish at once without changing i.
        StartCoroutine(RandomizeDrop());
    }

    /// <summary>
    /// Sets the cooldown flag first, so the next FixedUpdate cannot fire again, then plays the
    /// trigger, spawns the projectile at SpawnProjectil's pose and schedules the reset.
    /// </summary>
    private void Attacking()
    {
        Attack = true;
        animator.SetTrigger("E14Trigger");
        Instantiate(ProjectilPrefab, SpawnProjectil.position, SpawnProjectil.rotation);
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }

    /// <summary>
    /// Moves i from 0 to 1 after one second, to 2 after another second, and back to 0 two seconds
    /// later; each nested test passes because i was just assigned.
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
    /// Every bullet tag runs the same steps and differs only in the damage method. EnemyKnocbak
    /// must run before OutOfKnockBack, or that coroutine would see the flag false, exit, and leave
    /// the immunity on for good.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Bullet")
        {
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHP();
                // CheckHP runs before the knockback steps, so a lethal hit still sets immunity and
                // fades the sprite during the 0.1 second delay before defeat.
                CheckHP();
                EnemyKnocbak();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletB")
        {
            if (EnemyOnKnockBack == false)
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
            if (EnemyOnKnockBack == false)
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
            if (EnemyOnKnockBack == false)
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
            if (EnemyOnKnockBack == false)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPe();
                CheckHP();
                EnemyKnocbak();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        // Touching the player sets PlayerScript.cgType to 19, but only while PlayerScript.OnHG is
        // 0; this enemy's health is not changed.
        if (col.tag == "Player")
        {
            if (PlayerScript.OnHG == 0f)
            {
                PlayerScript.cgType = 19;
            }
        }
    }

    /// <summary>
    /// Damage from tag Bullet: 2 below level 15, 3 for levels 15 to 19, 5 from level 20; levels
    /// under 5 fall to the else branch, which also takes 2.
    /// </summary>
    public void DownHP()
    {
        if (PlayerScript.PlayerLevel >= 5 & PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 2f;
        }
        else if (PlayerScript.PlayerLevel >= 15 & PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 3f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 5f;
        }
        else
        {
            actualHP = actualHP - 2f;
        }
    }

    /// <summary>
    /// BulletB: 7 below level 15, 9 for 15 to 19, 12 from 20. For example, a level 16 player
    /// hitting at full health 20 leaves 11.
    /// </summary>
    public void DownHPb()
    {
        if (PlayerScript.PlayerLevel >= 5 & PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 7f;
        }
        else if (PlayerScript.PlayerLevel >= 15 & PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 9f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 12f;
        }
        else
        {
            actualHP = actualHP - 7f;
        }
    }

    /// <summary>
    /// BulletC: 6 below level 15, 8 for 15 to 19, 10 from 20, so at level 20 or above two hits take
    /// health from 20 to exactly 0.
    /// </summary>
    public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5 & PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 6f;
        }
        else if (PlayerScript.PlayerLevel >= 15 & PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 8f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 10f;
        }
        else
        {
            actualHP = actualHP - 6f;
        }
    }

    /// <summary>
    /// BulletD: 12 below level 15, 14 for 15 to 19, 18 from 20.
    /// </summary>
    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5 & PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 12f;
        }
        else if (PlayerScript.PlayerLevel >= 15 & PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 14;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 18;
        }
        else
        {
            actualHP = actualHP - 12f;
        }
    }

    /// <summary>
    /// BulletE: 14 below level 15, 16 for 15 to 19, 20 from 20; at level 20 one hit from full
    /// health brings actualHP to exactly 0, which counts as defeat.
    /// </summary>
    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5 & PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 14f;
        }
        else if (PlayerScript.PlayerLevel >= 15 & PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 16;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 20;
        }
        else
        {
            actualHP = actualHP - 14f;
        }
    }

    /// <summary>
    /// Calls EnemyDefeat by name 0.1 seconds later; the one-second immunity set right after keeps
    /// further hits from queuing another call.
    /// </summary>
    public void CheckHP()
    {
        // This writes the shared static, so after any Enemy14Script is hit, every instance reads
        // false.
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", .1f);
        }
    }

    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the particles, the orb and the
        // experience below are still produced.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // Adds 50 to the static PlayerScript.PlayerExp.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 50;
    }

    /// <summary>
    /// Sets the knockback flag unless the shared enemyDefeated is true.
    /// </summary>
    private void EnemyKnocbak()
    {
        if (enemyDefeated == false)
        {
            if (EnemyOnKnockBack == false)
            {
                EnemyOnKnockBack = true;
            }
        }
    }

    /// <summary>
    /// Clears this enemy's knockback flag 1 second after the hit.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        // If EnemyKnocbak left the flag false, this coroutine ends at once without waiting.
        if (EnemyOnKnockBack == true)
        {
            yield return new WaitForSeconds(1f);
            EnemyOnKnockBack = false;
        }
    }

    /// <summary>
    /// Fades the sprite to partial opacity with white tint for two seconds, one second longer than
    /// the hit immunity, then restores opaque white.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color color = new Color(1, 1, 1, .29411766f);
        spriteRenderer.color = color;
        yield return new WaitForSeconds(2f);
        Color normal = new Color(1, 1, 1, 1);
        spriteRenderer.color = normal;
    }

    /// <summary>
    /// Editor only: draws the three ranges as green wire circles around the enemy.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
