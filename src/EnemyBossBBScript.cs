/*
 * Drives a ranged boss. On each physics step it measures its distance to the player and, when in
 * range and not cooling down, spawns a projectile. Trigger hits tagged Bullet to BulletE lower HP,
 * start a one-second window that ignores further hits, and fade the sprite. Once HP is zero or
 * less, EnemyDefeat runs 0.1 seconds later. It spawns an orb only if the counter i, stepped by
 * RandomizeDrop, is 2 at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class EnemyBossBBScript : MonoBehaviour
{
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2f;
    public float MaxHP = 15f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public Transform player;
    /// <summary>
    /// Private timed counter, starting at 0. RandomizeDrop advances it and EnemyDefeat reads it to
    /// decide the orb drop.
    /// </summary>
    int i;
    public float playerPos;
    /// <summary>
    /// The static flags are shared by every instance of this class; each boss keeps its own attack
    /// and knockback state.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;
    public float actualHP;
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public GameObject HitParticlesPrefab;
    public Transform PointImpact;
    public GameObject ProjectilPrefab;
    public Transform SpawnProjectil;
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public AudioSource audioSource;
    public AudioClip soundDamage;


    void Start()
    {
        // This setting is project-wide, not per object: once any boss starts, objects on layer 9
        // stop colliding with layer 10.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 to the position sets z to 0, so this keeps x and y and flattens
        // depth.
        transform.position = new Vector2(transform.position.x, 
        transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
    }



    private void FixedUpdate()
    {
        // Example: player at (3,0) and boss at (1.5,0) gives 1.5. That is inside the default
        // rangeAttack of 2, so a projectile spawns if Attack is false and ToEvent is 0.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (playerPos <= rangeAttack && Attack == false && PlayerScript.ToEvent == 00)
        {
            Attacking();
        }

        StartCoroutine(RandomizeDrop());
    }


    private void Attacking()
    {
        // Attack is set before spawning so FixedUpdate skips attacks until CanAttack clears it 3.5
        // seconds later. This allows at most one projectile per 3.5 seconds.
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
        // One run moves i to 1 after a second, to 2 after another second, and back to 0 after two
        // more. Runs that start while i is not 0 do nothing.
        if (i == 0){
        yield return new WaitForSeconds(1);
        i = 1;

            if (i == 1){
            yield return new WaitForSeconds(1);
            i = 2;
            }
            if (i == 2){
            yield return new WaitForSeconds(2);
            i = 0;
            }
        }
    }

    /// Area para sinadi damageada
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Damage per tag: Bullet 1, BulletB 2, BulletC 2, BulletD 3, BulletE 9. With MaxHP 15, two
        // BulletE hits take HP from 15 to 6 to -3 and trigger defeat.
        if (col.tag == "Bullet" &&  !EnemyOnKnockBack)
        {
        Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

        DownHP();
        CheckHP();

        // This must run before OutOfKnockBack starts, because that coroutine only waits and clears
        // the flag if it is already true. In the reverse order the flag would stay set and block
        // all later hits.
        EnemyKnocbak();
        StartCoroutine(OutOfKnockBack());
        StartCoroutine(ChangeColorEnemy());

        }

        if (col.tag == "BulletB" &&  !EnemyOnKnockBack)
        { 
        Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
        DownHPb();
        CheckHP();
        EnemyKnocbak();
        StartCoroutine(OutOfKnockBack());
        StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" &&  !EnemyOnKnockBack)
        { 
        Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
        DownHPc();
        CheckHP();
        EnemyKnocbak();
        StartCoroutine(OutOfKnockBack());
        StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" &&  !EnemyOnKnockBack)
        { 
        Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
        DownHPd();
        CheckHP();
        EnemyKnocbak();
        StartCoroutine(OutOfKnockBack());
        StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" &&  !EnemyOnKnockBack)
        { 
        Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
        DownHPe();
        CheckHP();
        EnemyKnocbak();
        StartCoroutine(OutOfKnockBack());
        StartCoroutine(ChangeColorEnemy());
        }

    }
    
    public void DownHP()
    {
        actualHP = actualHP - 1;
    }

    public void DownHPb()
    {
        actualHP = actualHP - 2;
    }


    public void DownHPc()
    {
        actualHP = actualHP - 2;
    }


    public void DownHPd()
    {
        actualHP = actualHP - 3;
    }

    public void DownHPe()
    {
        actualHP = actualHP - 9;
    }



    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // Invoke looks up EnemyDefeat by its name string, so renaming that method needs this
            // string changed too.
            Invoke("EnemyDefeat", 0.1f);
        }
    }

    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the lines below still run and read this
        // object's transforms and i.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2) {
        Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 70;
    }

    private void EnemyKnocbak()
    {
        if (enemyDefeated == false && EnemyOnKnockBack == false)
        {
            EnemyOnKnockBack = true;
        }
    }

    IEnumerator OutOfKnockBack()
    {   
        if (EnemyOnKnockBack == true)
        {
        yield return new WaitForSeconds(1f);
        EnemyOnKnockBack = false;
        }
    }

    IEnumerator ChangeColorEnemy()
    {
        // Alpha 75/255 is about 0.29. After two seconds the colour returns to opaque white,
        // replacing any other tint on the renderer.
        spriteRenderer.color = new Color(1, 1, 1, 75f / 255f);
        yield return new WaitForSeconds(2);
        spriteRenderer.color = new Color(1, 1, 1, 1);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
