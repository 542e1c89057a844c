/*
 * Controls one ranged enemy with 29 base HP: it shoots a projectile prefab at a player within
 * rangeAttack, takes bullet damage scaled by PlayerScript.PlayerLevel, and on defeat adds
 * experience and may leave an orb. Start resets its state and finds the player by tag. FixedUpdate
 * then measures distance each physics step, fires behind the Attack cooldown, sets faceLeft and
 * keeps RandomizeDrop cycling i. Bullet triggers run damage, CheckHP, a one-second knockback and a
 * fade. CheckHP schedules EnemyDefeat 0.1 s after HP reaches 0, and EnemyDefeat reads i to decide
 * the orb.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy07CScript : MonoBehaviour
{
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;

    /// <summary>
    /// Start copies this into actualHP; at player level 20 or more, two BulletE hits (16 each) take
    /// it from 29 to 13 and then to -3, ending the enemy.
    /// </summary>
    public float MaxHP = 29;

    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;

    public Collider2D colaider;
    Transform player;
    /// <summary>
    /// Phase counter: RandomizeDrop moves it 0, 1, 2 and back to 0, and EnemyDefeat drops the orb
    /// only when it reads 2.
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
    /// enemyDefeated is static, so all instances of this class share defeat state. Knockback is per
    /// instance: a hit blocks bullet damage to that enemy only, for a second.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;

    public GameObject OrbePrefab;
    public Transform SpawnOrbe;

    //Sound
    public AudioSource audioSource;
    public AudioClip soundDamage;

    // Start is called before the first frame update
    void Start()
    {
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        // The Vector2 converts back to a Vector3 with z set to 0, so this flattens the object onto
        // z = 0 while keeping x and y.
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;

        // FixedUpdate depends on this lookup, so an object tagged Player must exist when Start
        // runs; with several such objects the call returns one of them.
        player = GameObject.FindGameObjectWithTag("Player").transform;

    }

    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Attack is per enemy, so one instance's two-second cooldown stops only its own firing.
        if (playerPos <= rangeAttack && !Attack && PlayerScript.ToEvent == 0)
        {
            Attacking();
        }

        if (player.position.x < transform.position.x)
        {
           // Equal x leaves faceLeft as it was; the flag is static, so the instance that ran last
           // sets it for every instance of this class.
           faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            faceLeft = false;
        }

        StartCoroutine(RandomizeDrop());
    }

    void Attacking()
    {
        // Raised before the spawn so the very next physics step already sees it and cannot fire a
        // second projectile.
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
        // A cycle started at 10 s sets i to 1 at 11 s, 2 at 12 s and 0 at 14 s, so a defeat during
        // 12–14 s spawns the orb; cycles started while i is 1 or 2 end immediately.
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
        // Each bullet tag runs the same sequence and differs only in the damage method; during
        // knockback the branch is skipped entirely, hit particles included.
        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHP();
            CheckHP();
            // Ordered before OutOfKnockBack because that coroutine tests the flag the instant it
            // starts and only then waits the second and clears it.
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

        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            PlayerScript.cgType = 9;
        }
    }

    /// <summary>
    /// PlayerLevel tiers: under 15 subtracts 2, since the else and the 5–14 branch agree, 15–19
    /// subtracts 3, 20 and up 5; actualHP is not clamped.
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
        // Reset on every hit before the test, which guarantees EnemyKnocbak, called next, sees
        // false and starts knockback.
        enemyDefeated = false;

        if (actualHP <= 0f)
        {
            // The 0.1 s delay is shorter than the knockback started just after, so further bullets
            // cannot queue another EnemyDefeat.
            Invoke("EnemyDefeat", 0.1f);
        }
    }

    public void EnemyDefeat()
    {
        // Object destruction is deferred to the end of the frame, so the lines below still spawn
        // particles and the orb and give experience.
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

    /// <summary>
    /// Scene-view only: three green circles for the vision, close and attack radii.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green; Gizmos.DrawWireSphere(transform.position, rangeVision);

        Gizmos.DrawWireSphere(transform.position, rangeClose); Gizmos.DrawWireSphere(transform.position, rangeAttack);

    }
}
