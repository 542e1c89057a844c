/*
 * Runs one ranged enemy. Each physics step it measures the distance to the Player-tagged object,
 * moves toward it inside rangePersecution, sets OnRange from rangeAttack, turns to face it and
 * lets Attacking start a volley. Attack blocks both chasing and new volleys until CanAttack clears
 * it three seconds later. A bullet entering the trigger picks a damage table by its tag and the
 * player's level; CheckHP then plays the hurt sound or schedules EnemyDefeat. EnemyDefeat grants
 * experience and may drop an orb, depending on the RandomizeDrop counter. Chasing, range detection
 * and attacking all need PlayerScript.ToEvent to be 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chases the player within rangePersecution and fires two projectiles per attack. Its state flags
/// belong to each enemy; only faceLeft and enemyDefeated are static and shared.
/// </summary>
public class E02C3Script : MonoBehaviour
{
    /// <summary>
    /// With the tables below, a level 20+ player needs 15 BulletE hits (15 × 12 = 180) or 59
    /// BulletA hits (59 × 3 = 177) to bring this to 0.
    /// </summary>
    public float MaxHP = 175;
    public float enemySpeed = 2f;
    private Transform player;
    public float actualHP;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 3f;
    public float rangePersecution = 6.5f;
    /// <summary>
    /// RandomizeDrop cycles this counter, and EnemyDefeat spawns an orb only when it equals 2.
    /// </summary>
    int i = 0;
    public float playerPos;
    /// <summary>
    /// Static, so all instances write the same flag and it holds whichever enemy set it last.
    /// </summary>
    public static bool faceLeft = false;
    public bool OnRange;
    public bool Attack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public AudioSource audioSource;
    public AudioClip soundDamage;
    
    void Start()
    {
        // IgnoreLayerCollision is a global physics setting, so it affects every object on layers 9
        // and 10, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10);

        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 to the position keeps x and y and sets z to 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // Shared static: any instance's Start clears it for all of them.
        enemyDefeated = false;

        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        // Throws if no object is tagged Player; FixedUpdate relies on player being set here.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void FixedUpdate()
    {
        // Distance in world units, recomputed each physics step; every range check below compares
        // against it.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        //Controlador de velocidad durante KnockBack
        if (EnemyOnKnockBack == true)
        {
            // A speed of zero makes the MoveTowards step below zero, which holds the enemy in
            // place while knocked back.
            enemySpeed = 0f;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 2f;
        }

        //Persecucion del jugador
        if (playerPos <= rangePersecution)
        {
            // Chasing also waits while an attack is active, so the enemy stands still for the
            // whole three second cooldown started in Attacking.
            if(EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
            {
                Vector2 Objetive = new Vector2(player.position.x, player.position.y);
                // Inside FixedUpdate, Time.deltaTime gives the fixed step. At speed 2 and the
                // default 0.02 s step, the enemy moves at most 0.04 units per step and never
                // overshoots the player.
                Vector2 targetPos = Vector2.MoveTowards(rb2D.position, Objetive, enemySpeed * Time.deltaTime);
                rb2D.MovePosition(targetPos);
            }
        }

        if(playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 2f;
        }

        //Atacar al jugador
        if (playerPos < rangeAttack)
        {
            // While ToEvent is nonzero, an OnRange that is already true stays true. At exactly
            // rangeAttack, neither branch changes it.
            if(PlayerScript.ToEvent == 0)
            OnRange = true;
        }
        else if(playerPos > rangeAttack)
        {
            OnRange = false;            
        }
        else if (playerPos < rangeClose)
        {
            OnRange = false;
        }

        // The sprite faces left at x scale 1 and is mirrored at -1; when the x positions are
        // equal, the last facing is kept.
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

        Attacking();
        // Starts a new coroutine every physics step; only those started while i is 0 change
        // anything.
        StartCoroutine(RandomizeDrop());
    }

    void Attacking()
    {
        // Attack is set first, so later physics steps cannot start a second volley while this one
        // is pending.
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // Invoke finds SpawnProjectil by name, so renaming that method silently stops the
            // second shot.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// CanMove returns after 0.5 s, when the second shot has fired; Attack returns after 3 s in
    /// total, which is the gap between volleys.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f); //Cuanto debe esperar para atacar de nuevo
        Attack = false;
    }

    /// <summary>
    /// Each coroutine that starts while i is 0 sets it to 1 after one second, to 2 a second later,
    /// and back to 0 two seconds after that. In one undisturbed cycle, i is therefore 2 for two of
    /// its four seconds; overlapping coroutines shift these changes.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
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
        // A collider has one tag, so at most one of these branches runs per contact; all bullet
        // branches are skipped while EnemyKnockBack is true.
        if (col.tag == "Bullet" && EnemyKnockBack == false) //BulletA
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            
            // Damage is applied before CheckHP, which reads actualHP to choose between the hurt
            // sound and defeat.
            DownHP();
            CheckHP();

            // Clears the knockback flags only if they are already true when it starts; this method
            // does not set them.
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }        

        if (col.tag == "BulletB" && EnemyKnockBack == false) //BulletB
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPb();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && EnemyKnockBack == false) //BulletC
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPc();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && EnemyKnockBack == false) //BulletD
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPd();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && EnemyKnockBack == false) //BulletE
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);

            DownHPe();
            CheckHP();

            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // Touching the player sets PlayerScript.cgType to 1 unless PlayerScript.OnHG is nonzero;
        // nothing changes on this enemy.
        if (col.tag == "Player")
        {
            if(PlayerScript.OnHG == 0)
            {
                PlayerScript.cgType = 1;
            }
        }
    }

    /// <summary>
    /// Each table picks damage by PlayerScript.PlayerLevel in bands below 5, 5–14, 15–19 and 20+.
    /// The lowest band repeats the 5–14 amount, so BulletA deals 1, 1, 2, 3 and BulletB at level 17
    /// deals 5.
    /// </summary>
    public void DownHP() //BulletA
    {        
        if (PlayerScript.PlayerLevel >= 5 &&  PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 1;
        }
        else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 2;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 3;
        }
        else
        {
            actualHP -= 1;
        }
    }

    public void DownHPb() //BulletB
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

    public void DownHPc() //BulletC
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 2;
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
            actualHP -= 2;
        }
    }

    public void DownHPd() //BulletD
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
    /// Largest table: a level 10 player's BulletE removes 7, so 25 hits take 175 exactly to 0,
    /// which CheckHP counts as defeat.
    /// </summary>
    public void DownHPe() //BulletE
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
            actualHP -= 12;
        }
        else
        {
            actualHP -= 7;
        }
    }

    public void CheckHP()
    {
        // Reset on every hit, so this static flag reads false for all instances after any instance
        // is hit.
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // Defeat is delayed 0.1 s. A second hit in that window does not schedule EnemyDefeat again.
            if (!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat", 0.1f);
        } //Enemigo vencido

        else //Recibe daño
        {
            // Setting the clip each time reuses one AudioSource; Play restarts it if the sound is
            // still playing.
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the particles, orb and experience below
        // are still handled.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // The orb depends on where the RandomizeDrop cycle stood at the moment of defeat.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }

        PlayerScript.PlayerExp += 135;
    }

    //IENUMERATORS

    IEnumerator OutOfKnockBack()
    {
        // Waits 0.2 s before clearing EnemyOnKnockBack, then another 1.5 s before clearing
        // EnemyKnockBack; if both are false, it ends at once.
        if (EnemyOnKnockBack == true)
        {
            yield return new WaitForSeconds(0.2f);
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
        // Alpha 75/255, about 0.29, leaves the sprite translucent for two seconds after each hit.
        // An earlier hit's coroutine can restore full opacity while a later hit's two seconds are
        // still running.
        Color StartColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 75 / 255f);
        spriteRenderer.color = StartColor;        
        
        yield return new WaitForSeconds(2); //Cuanto dura el efecto
        Color EndColor = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
        spriteRenderer.color = EndColor;
    }

    void OnDrawGizmos() //Aqui dibujamos nuestro Gizmos
    {
        Gizmos.color = Color.green;
        // Draws the four ranges as circles around the enemy in the editor; this has no effect on
        // play.
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
