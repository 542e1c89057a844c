/*
 * Runs one ranged enemy: it fires a projectile when the player is within rangeAttack, loses HP to
 * five bullet tags scaled by PlayerScript.PlayerLevel, and on defeat awards experience and
 * sometimes an orb. FixedUpdate measures the distance to the player each physics step, fires
 * behind the Attack cooldown, updates faceLeft and keeps the counter i cycling through
 * RandomizeDrop. Each bullet hit runs a tag-specific HP cut, then CheckHP, a one-second knockback
 * and a two-second fade. When HP reaches 0, EnemyDefeat runs 0.1 s later and reads i to decide the
 * orb. Start does not look up the player, so it must be assigned from outside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy07BScript : MonoBehaviour
{
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    /// <summary>
    /// FixedUpdate fires when playerPos &lt;= this value, so with the default 2 a player exactly 2
    /// units away still triggers a shot.
    /// </summary>
    public float rangeAttack = 2f;

    /// <summary>
    /// Start copies this into actualHP; with 18, two BulletB hits at player level 15–19 (9 each)
    /// leave 0, which already counts as defeated.
    /// </summary>
    public float MaxHP = 18;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;

    public Collider2D colaider;
    public Transform player;
    /// <summary>
    /// Written only by RandomizeDrop, which moves it 0, 1, 2 and back to 0, and read by
    /// EnemyDefeat, where 2 means the orb spawns.
    /// </summary>
    int i;

    public float playerPos;
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public float actualHP;

    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;

    public Transform PointImpact;
    public GameObject HitParticlesPrefab;

    public GameObject ProjectilPrefab;
    public Transform SpawnProjectil;

    /// <summary>
    /// Static, so every instance of this class shares it; the same holds for faceLeft, but not for
    /// OnRange and Attack.
    /// </summary>
    public static bool enemyDefeated;
    /// <summary>
    /// Per instance: a hit on one enemy blocks bullet damage to that enemy only, for one
    /// second.
    /// </summary>
    public bool EnemyOnKnockBack;

    public GameObject OrbePrefab;
    public Transform SpawnOrbe;

    //Sound
    public AudioSource audioSource;
    public AudioClip soundDamage;

    // Start is called before the first frame update
    void Start()
    {
        // Layer collision settings belong to the whole 2D physics world, so this affects every
        // object on layers 9 and 10, and each instance repeats it.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
    }

    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Attack is per instance, so one instance waiting out its cooldown does not stop the
        // others of this class from firing.
        if (playerPos <= rangeAttack && !Attack && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }

        if (player.position.x < transform.position.x)
        {
           // Equal x positions leave faceLeft unchanged; since it is static, the instance that ran
           // FixedUpdate last decides the value every reader sees.
           faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            faceLeft = false;
        }

        // A fresh RandomizeDrop starts on every physics step; those started while i is not 0 end
        // at once, so only the ones begun while i is 0 advance it.
        StartCoroutine(RandomizeDrop());
    }

    void Attacking()
    {
        // Set before the projectile spawns so later steps skip the attack test; a shot at 3.0 s
        // allows the next no sooner than the first step after 5.0 s.
        Attack = true;
        animator.SetTrigger("E07ATrigger");
        Instantiate(ProjectilPrefab, SpawnProjectil.position, SpawnProjectil.rotation);
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2f);
        Attack = false;
    }

    IEnumerator RandomizeDrop()
    {
        // A cycle begun at 0 s makes i 1 at 1 s, 2 at 2 s and 0 again at 4 s, so a defeat landing
        // between 2 s and 4 s spawns the orb.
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

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHP();
            CheckHP();
            // Must come before OutOfKnockBack starts: StartCoroutine runs that coroutine up to its
            // first yield immediately, and it only waits and clears the flag if the flag is
            // already true.
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }


        if (col.tag == "BulletB" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);


            DownHPb();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);


            DownHPc();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);


            DownHPd();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);


            DownHPe();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // Touching the player writes 9 to PlayerScript.cgType only while PlayerScript.OnHG is 0;
        // this branch ignores knockback and leaves HP alone.
        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            PlayerScript.cgType = 9;
        }
    }

    /// <summary>
    /// Three tiers keyed on PlayerScript.PlayerLevel: below 15 it subtracts 2 (the else matches the
    /// 5–14 branch), 15–19 subtracts 3, 20 and above 5. HP is not clamped, so it can go negative.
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

    public void DownHPb()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 6;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 9;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 12;
        }
        else
        {
            actualHP -= 6;
        }
    }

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
            actualHP -= 10;
        }
        else
        {
            actualHP -= 5;
        }
    }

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
            actualHP -= 15;
        }
        else
        {
            actualHP -= 9;
        }
    }

    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 12;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 14;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 16;
        }
        else
        {
            actualHP -= 12;
        }
    }

    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0f)
        {
            // Knockback begins just after this call and outlasts the 0.1 s delay, so no later
            // bullet can schedule a second EnemyDefeat before the object is gone.
            Invoke("EnemyDefeat", 0.1f);
        }
    }

    public void EnemyDefeat()
    {
        // Destroy takes effect after the current frame's update, so the particle, orb and
        // experience lines below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        PlayerScript.PlayerExp += 35;
    }

    void EnemyKnocbak()
    {
       if (!enemyDefeated && EnemyOnKnockBack == false)
        {
            EnemyOnKnockBack = true;
        }
    }

    IEnumerator OutOfKnockBack()
    {
        if (EnemyOnKnockBack)
        {
            yield return new WaitForSeconds(1);

            EnemyOnKnockBack = false;
        }
    }

    IEnumerator ChangeColorEnemy()
    {
        Color cColor = new Color(1f, 1f, 1f, 0.294117647f);

        spriteRenderer.color = cColor;

        yield return new WaitForSeconds(2);

        Color cColor2 = new Color(1f, 1f, 1f, 1);

        spriteRenderer.color = cColor2;
    }

    private void OnDrawGizmos()
    {
        // Editor-only drawing of the three radii around the current position; it has no effect
        // during play.
        Gizmos.color = Color.green; Gizmos.DrawWireSphere(transform.position, rangeVision);

        Gizmos.DrawWireSphere(transform.position, rangeClose); Gizmos.DrawWireSphere(transform.position, rangeAttack);

    }
}
