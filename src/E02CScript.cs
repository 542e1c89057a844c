/*
 * Drives a ranged enemy that chases the player inside a pursuit radius, fires two-shot volleys
 * when the player comes close, and loses HP to five bullet tags whose damage scales with
 * PlayerScript.PlayerLevel. Each physics step FixedUpdate measures the player distance, decides
 * chasing and OnRange from it, turns the sprite, then calls Attacking and restarts the drop-timer
 * coroutine. A bullet hit runs the matching damage method and then CheckHP, which schedules
 * EnemyDefeat once HP reaches zero. At death the counter i, written by RandomizeDrop, decides
 * whether an orb spawns, and the experience reward goes into the static PlayerScript fields.
 */
using System.Collections;
using UnityEngine;

public class E02CScript : MonoBehaviour
{
    Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    public float MaxHP = 175f;
    public float actualHP;
    public float enemySpeed = 2f;

    /// <summary>
    /// Drop-cycle counter: RandomizeDrop steps it 0, 1, 2 and back to 0, and EnemyDefeat spawns an
    /// orb only while it is 2.
    /// </summary>
    int i;
    public float playerPos;
    public float rangeVision = 6f;
    public float rangeClose = 1f;
    public float rangeAttack = 3f;
    public float rangePersecution = 6.5f;

    /// <summary>
    /// faceLeft and enemyDefeated are static, so every E02CScript instance shares them; each enemy
    /// keeps its own knockback, range and attack cooldown flags.
    /// </summary>
    public static bool faceLeft;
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

    public AudioSource audioSource;
    public AudioClip soundDamage;

    private void Start()
    {
        // Turns off collisions between layers 9 and 10 for the whole physics world, not just this
        // object, so every enemy that starts repeats the same global setting.
        Physics2D.IgnoreLayerCollision(9, 10);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform; //player referenca
    }
    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, rb2D.position);

        //EnemyMovement
        if (EnemyOnKnockBack == true) //nemci vedo po vrsti, ovde kad naleti na neprijatelja prestane da ga goni
        {
            enemySpeed = 0f;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 2f;
        }

        // Chasing needs all four conditions: the player within 6.5 units by default, no knockback,
        // no volley in progress (Attack stays true for 3 s after firing), and PlayerScript.ToEvent
        // at 0.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0f) // provera da li je u dometu
        {
            Vector2 target = new Vector2(player.position.x, player.position.y); //pozicija targetovanja
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so at speed 2 and a 0.02
            // s step the enemy closes 0.04 units per step, and MoveTowards never overshoots the
            // target.
            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime); //smer ka kom ide
            rb2D.MovePosition(newPosition); //aktivacija kretanja
        }
        //EnemyMovement

        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 2f;
        }

        // OnRange keeps its previous value when no branch matches: at exactly rangeAttack, or
        // inside it while ToEvent is non-zero and the player is at least rangeClose away. With the
        // defaults, distance 2 and ToEvent 0 give true, distance 4 gives false, and distance 0.5
        // with ToEvent non-zero gives false.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0f) //da li je blizu za napad
        {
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

        // When the x positions are equal, neither branch runs and the last facing stays; faceLeft
        // is static, so the enemy that updates last sets it for all instances.
        if (player.position.x < transform.position.x) //provera da li je igrac levo
        {
            transform.localScale = new Vector3(1f, 1f, 1f); //rotacija
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x) //provera da li je igrac desno
        {
            transform.localScale = new Vector3(-1f, 1f, 1f); //rotacija
            faceLeft = false;
        }

        Attacking(); //pucanje

        // A new RandomizeDrop starts every physics step. Those started while i is non-zero end at
        // once, and only those started while i is 0 advance the cycle.
        StartCoroutine(RandomizeDrop());
    }

    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0f) //da li je igrac u dometu za napad
        {
            Attack = true;
            CanMove = false;

            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);

            Invoke("SpawnProjectil", 0.5f);

            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }

    /// <summary>
    /// Timed from the volley start: CanMove returns after 0.5 s, about when the second shot fires,
    /// and Attack clears at 3 s. Volleys therefore start at most once every 3 s, and chasing pauses
    /// for that long.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    /// <summary>
    /// With a single chain, i is 0 for 1 s, 1 for 1 s, then 2 for 2 s before returning to 0. The
    /// checks after each assignment always pass, so the body runs as one fixed sequence.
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
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Each bullet tag picks a different damage table; hits are ignored while this enemy's
        // EnemyKnockBack flag is set.
        if (col.tag == "Bullet" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletB" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            // Contact with the player sets the shared PlayerScript.cgType to 1 only while
            // PlayerScript.OnHG is 0; nothing here resets it.
            PlayerScript.cgType = 1;
        }
    }

    /// <summary>
    /// Damage per Bullet hit is 1 below level 15, 2 from 15 to 19 and 3 from 20. Levels under 5
    /// fall to the else branch and take the 5–14 damage, so at the default 175 HP a low-level
    /// player needs 175 hits.
    /// </summary>
    public void DownHP()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 1f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 2f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 3f;
        }
        else
        {
            actualHP -= 1f;
        }
    }

    public void DownHPb()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 3f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 5f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 6f;
        }
        else
        {
            actualHP -= 3f;
        }
    }

    public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 2f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 5f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 6f;
        }
        else
        {
            actualHP -= 2f;
        }
    }

    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 2f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 3f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 5f;
        }
        else
        {
            actualHP -= 2f;
        }
    }

    /// <summary>
    /// The heaviest table: at level 20, 12 per hit takes 175 HP down in 15 hits, because 14 hits
    /// leave 7.
    /// </summary>
    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 7f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 9f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 12f;
        }
        else
        {
            actualHP -= 7f;
        }
    }

    /// <summary>
    /// Below zero the enemy is destroyed 0.1 s later; further hits in that window do not queue
    /// another EnemyDefeat.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            if (!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat", 0.1f);
        }  //provera da li je enemy mrtav
        else
        {
            // A surviving hit replays the damage clip from the start; a lethal hit plays no sound
            // here.
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the particle, orb and experience steps
    /// after it still run and can use this object's transforms.
    /// </summary>
    public void EnemyDefeat() //deaktiviranje enemyja
    {
        Destroy(this.gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if(i == 2)
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        PlayerScript.PlayerExp += 135f;
    }

    /// <summary>
    /// Waits only for flags that are already set: EnemyOnKnockBack clears after 0.2 s, then
    /// EnemyKnockBack after a further 1.5 s. With neither flag set, the coroutine ends at once.
    /// </summary>
    IEnumerator OutOfKnockBack() //kada se udari enemy u knockback, vrati ga u igru
    {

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

    /// <summary>
    /// Fades the sprite to about 29% opacity for 2 s, then restores opaque white. Each hit starts
    /// its own timer, so an earlier timer can restore full opacity while a later one is still
    /// waiting.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color ColorAfter = new Color(1, 1, 1, 0.29411766f);
        spriteRenderer.color = ColorAfter;
        yield return new WaitForSeconds(2f);
        Color ColorBefor = new Color(1, 1, 1, 1f);
        spriteRenderer.color = ColorBefor;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
