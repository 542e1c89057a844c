/*
 * Runs a ranged enemy that, each physics step, measures its distance to an assigned player and
 * fires one projectile when the player is within rangeAttack. It also takes bullet damage scaled
 * by PlayerScript.PlayerLevel. Every counted hit runs one chain: hit particles, a DownHP variant,
 * CheckHP, then the knockback and fade coroutines. Because of that chain, bullets are ignored for
 * 1 s after each hit. Lethal damage schedules EnemyDefeat 0.1 s later, which destroys the object,
 * awards 80 experience and drops an orb only if the counter i, cycled by RandomizeDrop, is 2. The
 * static faceLeft and enemyDefeated are shared by every instance of this class.
 */
using UnityEngine;
using System.Collections;

public class Enemy13AScript : MonoBehaviour
{

    public SpriteRenderer spriteRenderer;

    public Animator animator;

    public Rigidbody2D rb2D;

    public Collider2D colaider;

    //Sonidos
    public AudioSource audioSource;
    public AudioClip soundDamage;

    //Player Target
    public Transform player;

    //Vision rango
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 2.5f;

    /// <summary>
    /// Counter that RandomizeDrop moves 0, 1, 2 and back to 0; EnemyDefeat spawns the orb only when
    /// it equals 2.
    /// </summary>
    int i;

    /// <summary>
    /// Distance from the player to this Rigidbody2D, recomputed every FixedUpdate and compared with
    /// rangeAttack and with the two zone distances.
    /// </summary>
    public float playerPos;

    /// <summary>
    /// Written by every instance each step, so with several enemies it holds the value of whichever
    /// instance ran last.
    /// </summary>
    public static bool faceLeft;
    /// <summary>
    /// Static members are one value for the whole class, so every instance writes the same
    /// faceLeft; OnRange, Attack and NextAttack are per instance.
    /// </summary>
    public bool OnRange;
    public bool Attack;

    //Enemy Stats
    public float MaxHP = 23f;
    public float actualHP; 

    //Efectos
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject HitParticlesPrefab;

    //Projectil
    public GameObject ProjectilPrefab;
    public Transform SpawnProjectil;

    //Conditions to the Game
    public static bool enemyDefeated;
    /// <summary>
    /// While true, OnTriggerEnter2D ignores all five bullet tags, so each hit is followed by about
    /// 1 s of immunity.
    /// </summary>
    public bool EnemyOnKnockBack;

    //Drops
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;

    //Next Attack
    public Transform ZonePointA;
    /// <summary>
    /// The player's distances to these two points set the band in which NextAttack holds back
    /// attacks.
    /// </summary>
    public Transform ZonePointB;
    public float OnRangeA;
    public float OnRangeB;
    /// <summary>
    /// True only while playerPos lies strictly between OnRangeA and OnRangeB; it is set after the
    /// attack check, so it blocks Attacking on the following step.
    /// </summary>
    public bool NextAttack;

    //Inicializar
    void Start()
    {
        // Physics2D layer ignores are global, so this turns off contact between every object on
        // layers 9 and 10, not only this enemy; each instance repeats the same setting.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        //Inicializar Variables
        actualHP = MaxHP;
        // Overwrites any Rigidbody2D set in the Inspector with the one on this object; FixedUpdate
        // reads its position.
        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 converts it to a Vector3 with z of 0, so this keeps x and y and
        // moves the enemy onto z = 0.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        //Conditions
        enemyDefeated = false;
        EnemyOnKnockBack = false;

        Attack = false;
        NextAttack = false;

    }

    private void FixedUpdate()
    {

        // player must be assigned in the Inspector before play, since it is read here every step.
        playerPos = Vector2.Distance(player.position, rb2D.position);

        //Atacando
        if (playerPos <= rangeAttack && !Attack && PlayerScript.ToEvent == 0 && !NextAttack)
        {
            // Fires only when Attack is clear (CanAttack clears it 3.5 s after a shot),
            // PlayerScript.ToEvent is 0 and NextAttack, as left by the previous step, is false.
            Attacking();
        }

        //Get mirada
        if (player.position.x < transform.position.x)
        {
            // When both x values are equal, neither branch runs and faceLeft keeps its last value.
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            faceLeft = false;
        }


        // A new RandomizeDrop coroutine starts every step; only those that find i at 0 wait, and
        // the rest end at once.
        StartCoroutine(RandomizeDrop());

        // Both zone values are measured from the player, not from the enemy, and are then compared
        // with the enemy's distance playerPos.
        OnRangeA = Vector2.Distance(player.position, ZonePointA.position);

        OnRangeB = Vector2.Distance(player.position, ZonePointB.position);

        // Example: OnRangeA 2, OnRangeB 5 and playerPos 3 give true, while playerPos 1 or 6 gives
        // false through the checks below. If playerPos equals either bound exactly, no branch
        // matches and NextAttack keeps its previous value.
        if (playerPos > OnRangeA && playerPos < OnRangeB)
        {
            NextAttack = true;
        }
        if (playerPos < OnRangeA && playerPos > OnRangeB)
        {
            NextAttack = false;
        }
        if (playerPos < OnRangeA)
        {
            NextAttack = false;
        }
        if (playerPos > OnRangeB)
        {
            NextAttack = false;
        }

    }

    //Seccion Para los ataques

    private void Attacking()
    {
        // Set before spawning so that following steps cannot fire again until CanAttack clears it.
        Attack = true;
        // The string must match a trigger parameter name in the assigned Animator controller.
        animator.SetTrigger("E07ATrigger");
        Instantiate(ProjectilPrefab, SpawnProjectil.position, SpawnProjectil.rotation);
        StartCoroutine(CanAttack());
    }

    /// <summary>
    /// Attack stays true for 3.5 s, so at most one projectile per 3.5 s per instance.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(3.5f);

        Attack = false;
    }

    /*------------------------------*/
    private void CheckMoving()
    {
        if (i == 0)
        {
            
        }
        else if (i == 1)
        {
            
        }
    }

    //Randomize
    IEnumerator RandomizeDrop()
    {
        // A call that finds i at 0 waits 1 s, sets 1, waits 1 s, sets 2, waits 2 s and sets 0. The
        // nested checks pass because each follows its assignment with no yield between them.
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

    //------***Knockback

    //Daño
    private void OnTriggerEnter2D(Collider2D col)
    {
        //Damage
        if (col.tag == "Bullet" && !EnemyOnKnockBack)
        {
            // Each bullet tag runs these same steps with its own damage table. OutOfKnockBack must
            // start after EnemyKnocbak sets the flag; otherwise it would find the flag false, end
            // at once, and leave the enemy ignoring bullets for good.
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        // A collider has a single tag, so at most one of these branches runs per contact.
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

        // Touching the player writes into PlayerScript.cgType only while PlayerScript.OnHG is 0;
        // Enemy14AScript writes a different value.
        if (col.tag == "Player")
        {
            if (PlayerScript.OnHG == 0)
            {
                PlayerScript.cgType = 15;
            }
        }
    }

    //Total de Daño a Recibir
    public void DownHP()
    {
        // Levels below 5 fall to the else branch and take the same damage as levels 5 to 14.
        // Example for Bullet: level 3 or 12 costs 2 HP, level 17 costs 3 and level 25 costs 5, so
        // MaxHP 23 needs 12, 8 or 5 hits.
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 2;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 3;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 5;
        }
        else
        {
            actualHP = actualHP - 2;
        }
    }
    /// <summary>
    /// Uses the same level bands as DownHP, costing 3, 5 and 7 HP.
    /// </summary>
    public void DownHPb()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 3;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 5;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 7;
        }
        else
        {
            actualHP = actualHP - 3;
        }
    }
    public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 6;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 8;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 10;
        }
        else
        {
            actualHP = actualHP - 6;
        }
    }
    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 5;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 7;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 9;
        }
        else
        {
            actualHP = actualHP - 5;
        }
    }
    /// <summary>
    /// Heaviest table here: 12, 14 and 18 HP, so two hits at level 20 take 36, past MaxHP 23.
    /// </summary>
    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 12;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 14;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 18;
        }
        else
        {
            actualHP = actualHP - 12;
        }
    }

    //Chequear el monto de vida
    public void CheckHP()
    {
        // Clears the class-wide enemyDefeated on every hit taken by any instance.
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            // Calls EnemyDefeat by name after 0.1 s, so a rename is not caught at compile time.
            // The 1 s knockback keeps a second bullet from scheduling it again within that delay.
            Invoke("EnemyDefeat", 0.1f);


        }
    }

    //Deshabilitar al enemigo de la escena
    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the particles, orb and experience below
        // still run; it also stops this object's coroutines.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // Each defeat adds 80 to the shared experience total.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 80;
    }

    //KnockBack
    void EnemyKnocbak()
    {
        if (!enemyDefeated && !EnemyOnKnockBack)
        {
            EnemyOnKnockBack = true;
        }

    }

    /// <summary>
    /// Clears the flag 1 s after a hit, ending the immunity. If the flag is already false when this
    /// starts, it ends without waiting.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
        if (EnemyOnKnockBack)
        {
            yield return new WaitForSeconds(1f);
            EnemyOnKnockBack = false;
        }
    }

    //Daño Visual
    IEnumerator ChangeColorEnemy()
    {
        // An alpha below 1 makes the sprite translucent for 2 s, after which it returns to opaque
        // white; setting RGB to white both times replaces any other tint. Hits 1 s apart each
        // start their own fade, and the earlier one restores opacity at its own 2 s mark.
        Color OldColor = new Color(1f, 1f, 1f, 0.294117647f);
        spriteRenderer.color = OldColor;
        yield return new WaitForSeconds(2f);
        Color NewColor = new Color(1f, 1f, 1f, 1f);
        spriteRenderer.color = NewColor;
    }

    //OnDrawGizmos
    void OnDrawGizmos()
    {
        // Draws the three range radii as green wire circles around the transform in the Scene
        // view, whether or not the object is selected.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);

    }
}
