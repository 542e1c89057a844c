/*
 * Runs a shooting enemy. Each physics step it measures the distance to the Player-tagged object;
 * when that is under rangeShoot and no cooldown is active, it spawns Enemy03BulletPrefab and
 * blocks firing for 2.5 seconds. Triggers tagged Bullet through BulletE subtract HP by a per-tag
 * table keyed on PlayerScript.PlayerLevel. A hit also opens a 1-second window in which further
 * bullets are ignored and the sprite is translucent. At zero HP, EnemyDefeat runs 0.1 seconds
 * later: it spawns particles, spawns an orb when the drop counter reads 2, and adds 35 to
 * PlayerScript.PlayerExp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enem03Script : MonoBehaviour
{
    public Collider2D colaider;
    public Animator animator;
    public SpriteRenderer spriteRenderer;
    public float playerPos;
    private Transform player;
    /// <summary>
    /// rangeShoot decides firing; MaxHP is copied into actualHP once in Start.
    /// </summary>
    public float rangeClose = 1f, rangeShoot = 3f, rangeAttack = 5f, MaxHP = 12f;
    public float actualHP;
    /// <summary>
    /// OnAttack, OnRange and the knockback flag belong to each enemy, so each keeps its own fire
    /// cooldown and hit window.
    /// </summary>
    public bool OnAttack;
    public bool OnRange;
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic, PointImpact;
    public GameObject HitParticlesPrefab;
    public Transform ProjectilSpawn;
    public GameObject Enemy03BulletPrefab;
    /// <summary>
    /// Static, so all Enem03Script instances share it; CheckHP clears it before EnemyKnocbak reads
    /// it.
    /// </summary>
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;
    /// <summary>
    /// Drop counter cycled 0, 1, 2 by RandomizeDrop; EnemyDefeat drops an orb only when it reads 2.
    /// </summary>
    private int i = 0;
    public AudioSource audioSource;
    public AudioClip soundDamage;

    void Start()
    {
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        // An object tagged Player must exist at Start; its Transform is cached and read every
        // physics step.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, transform.position);

        if (EnemyOnKnockBack) { }
        else if (!EnemyOnKnockBack) { }

        // Strictly under rangeShoot, and only while OnAttack is false, which lasts 2.5 seconds
        // after each shot.
        if (playerPos < rangeShoot && !OnAttack)
        {
            if (PlayerScript.ToEvent == 0)
            {
                Attack();
            }
        }

        if (playerPos < rangeClose) { }
        else if (playerPos > rangeAttack) { }
        else if (playerPos >= rangeClose && playerPos <= rangeAttack) { }

        // A coroutine is started every step, but only those started while i is 0 advance the drop
        // cycle.
        StartCoroutine(RandomizeDrop());
    }

    void Attack()
    {
        OnAttack = true;
        // The bullet copies ProjectilSpawn's position and rotation; any travel after spawning is
        // up to the prefab.
        Instantiate(Enemy03BulletPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
        StartCoroutine(CanAttack());
    }

    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2.5f);
        OnAttack = false;
    }

    IEnumerator RandomizeDrop()
    {
        // Starting while i is 0 moves i to 1, 2 and back to 0 after 1, 2 and 4 seconds; otherwise
        // the coroutine ends at once.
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

    void OnTriggerEnter2D(Collider2D col)
    {
        // The five tag blocks follow one pattern and differ only in the damage table they call; a
        // collider has a single tag, so at most one of them runs per contact.
        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            // Hit particles spawn at this enemy's PointImpact, not at the bullet's position.
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            // EnemyKnocbak must run before OutOfKnockBack starts, because that coroutine only
            // waits and clears the flag if the flag is already true.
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

        if (col.tag == "Player")
        {
            // cgType is set to 3 only when PlayerScript.OnHG is 0.
            if (PlayerScript.OnHG == 0) { PlayerScript.cgType = 3f; }
        }
    }

    public void DownHP()
    {
        // Levels below 15 take 1, 15 to 19 take 2, and 20 and above take 3; the final else catches
        // only levels below 5.
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15) { actualHP -= 1f; }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) { actualHP -= 2f; }
        else if (PlayerScript.PlayerLevel >= 20) { actualHP -= 3f; }
         else
            actualHP -= 1f;
    }

    public void DownHPb()
    {
        // BulletB takes 3 below level 15, 5 for 15 to 19, and 6 from 20.
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15) { actualHP -= 3f; }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) { actualHP -= 5f; }
        else if (PlayerScript.PlayerLevel >= 20) { actualHP -= 6f; }
        else
            actualHP -= 3f;
    }

    public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15) { actualHP -= 3f; }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) { actualHP -= 5f; }
        else if (PlayerScript.PlayerLevel >= 20) { actualHP -= 6f; }
        else
            actualHP -= 3f;
    }

    public void DownHPd()
    {
        // BulletD is the heaviest table here: 9, 12 or 15. At level 16, one hit removes 12, the
        // whole default MaxHP.
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15) { actualHP -= 9f; }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) { actualHP -= 12f; }
        else if (PlayerScript.PlayerLevel >= 20) { actualHP -= 15f; }
        else
            actualHP -= 9f;
    }

    public void DownHPe()
    {
        // BulletE takes 7 below level 15. At level 10 with the default 12 HP, a first hit leaves 5
        // and a second leaves -2, which CheckHP treats as defeat.
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15) { actualHP -= 7f; }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20) { actualHP -= 9f; }
        else if (PlayerScript.PlayerLevel >= 20) { actualHP -= 12f; }
        else
            actualHP -= 7f;
    }

    public void CheckHP()
    {
        enemyDefeated = false;
        // Zero counts as defeat; the 1-second knockback set by the same hit keeps further bullets
        // out while the 0.1-second Invoke is pending.
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
        }
    }

    public void EnemyDefeat()
    {
        // Destroy is deferred to the end of the frame, so the spawns below still read valid
        // transforms.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2) { Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation); }
        PlayerScript.PlayerExp += 35f;
    }

    void EnemyKnocbak()
    {
        // Sets the flag only when it is clear and enemyDefeated is false; otherwise the call
        // changes nothing.
        if (!enemyDefeated && !EnemyOnKnockBack)
        {
            EnemyOnKnockBack = true;
        }
    }

    IEnumerator OutOfKnockBack()
    {
        if (EnemyOnKnockBack)
        {
            // One second of hit immunity, matching the translucent second in ChangeColorEnemy.
            yield return new WaitForSeconds(1f);
            EnemyOnKnockBack = false;
        }
    }

    IEnumerator ChangeColorEnemy()
    {
        // The sprite stays at alpha 75/255 for 1 second, then returns to opaque white.
        Color Alpha = new Color(1f, 1f, 1f, (75f / 255f));
        spriteRenderer.color = Alpha;
        yield return new WaitForSeconds(1f);
        Color FullAlpha = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = FullAlpha;
    }

    void OnDrawGizmos ()
    {
        // Editor-only drawing of the three ranges.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeShoot);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }
}
