/*
 * Drives one enemy that walks toward the player and takes damage from five bullet tags in a 2D
 * Unity scene. Each physics step measures the distance to the Player, approaches a point one unit
 * left of the player within rangeVision when CanMove is true and PlayerScript.ToEvent is 0, and
 * updates OnRange and facing. Each bullet tag maps to its own damage method, which subtracts a
 * fixed amount picked by the PlayerScript.PlayerLevel tier; CheckHP then plays a sound or
 * schedules a single EnemyDefeat. Touching the Player while PlayerScript.OnHG is 0 sets
 * PlayerScript.cgType to 1, and defeat awards 75 PlayerExp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class E01AC1Script : MonoBehaviour
{
    /// <summary>
    /// Not scaled by level here; Start copies this value straight into actualHP.
    /// </summary>
    public float MaxHP = 65;
    public float enemySpeed = 2.5f;
    public float rangeVision = 5f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 3f;

    Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    /// <summary>
    /// Steps 0, 1, 2 and back to 0 through RandomizeDrop; EnemyDefeat spawns the orb only if it
    /// holds 2 then.
    /// </summary>
    int i;

    public float playerPos;
    private float inicialSpeed = 2f;
    /// <summary>
    /// faceLeft and enemyDefeated are static and shared across all instances of this class; the
    /// other flags belong to each enemy, so Start resets them only for itself.
    /// </summary>
    [HideInInspector] public static bool faceLeft = false;
    [HideInInspector] public bool OnRange = false;
    [HideInInspector] public bool Attack = false;
    [HideInInspector] public static bool enemyDefeated = false;
    [HideInInspector] public bool EnemyOnKnockBack = false;
    [HideInInspector] public bool EnemyKnockBack = false;
    [HideInInspector] public bool CanMove = false;

    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;
    public GameObject ProjectilPrefab;
    public Transform ProjectilSpawn;
    public AudioSource audioSource;
    public AudioClip soundDamage;

    // Use this for initialization
    void Start () {

        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();

        transform.position = new Vector2(transform.position.x, transform.position.y);

        // enemyDefeated is static, so this also resets it for every other instance of this class.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;

        // Needs an object tagged Player present at Start; reading .transform throws if none is
        // found.
        player = GameObject.FindGameObjectWithTag("Player").transform;

        

        EnemyKnockBack = false;
        // FixedUpdate moves the enemy only while CanMove is true, so it must start true.
        CanMove = true;
    }

    void FixedUpdate()
    {
        playerPos = Vector2.Distance(player.position, rb2D.position);

        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 2.5f;
        }


        // This later assignment decides the speed the chase below uses: 0 within rangeClose,
        // otherwise 2.5.
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 2.5f;
        }

        // Example: player at (4,0) and enemy at (0,0) gives distance 4 < 5, so the target is
        // (3,0). The step is 2.5 × 0.02 = 0.05 units, and MoveTowards never passes the target.
        if (playerPos < rangeVision && PlayerScript.ToEvent == 0 && CanMove == true)
        {
            Vector2 target = new Vector2(player.position.x - 1, player.position.y);

            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPosition);
           
        }

        // While ToEvent is non-zero, a distance between rangeClose and rangeAttack matches no
        // branch, so OnRange keeps its previous value.
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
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

        // Scale x is 1 when the player is to the left and −1 when to the right; equal x leaves it
        // unchanged. faceLeft is static and shared.
        if (player.position.x < this.transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
        }
        else if (player.position.x > this.transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
        }

        StartCoroutine(RandomizeDrop());
    }

    /// <summary>
    /// Attack is a lock: each pass fires one projectile and starts CanAttack, which frees CanMove
    /// after 0.5 s and Attack after 3 s.
    /// </summary>
    void Attacking()
    {
        if (OnRange == true && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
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
    }

    /// <summary>
    /// A copy that starts while i is 0 steps it to 1 after 1 s, to 2 after another 1 s, and back to
    /// 0 after 2 s more. A copy that starts while i is non-zero ends at once.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if (i == 0)
        {
            yield return new WaitForSeconds(1);
            i = 1;


            if (i == 1)
            {
                yield return new WaitForSeconds(1);
                i = 2;

                if (i == 2)
                {
                    yield return new WaitForSeconds(2);
                    i = 0;
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Bullet, BulletB to BulletE pick DownHP, DownHPb to DownHPe in that order. Each tag is
        // tested on its own, but a collider has one tag, so at most one branch runs.
        if (col.tag == "Bullet" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine( OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletB" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletC" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletD" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        if (col.tag == "BulletE" && EnemyKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // Touching the Player deals no damage here; it only sets PlayerScript.cgType to 1 while
        // OnHG is 0.
        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            PlayerScript.cgType = 1;
        }
    }
    
    //Public Functions
    public void DownHP()
    {

        // Levels below 5 and 5–14 both remove 1, 15–19 remove 2, and 20 and up remove 3. At level
        // 1 it takes 65 hits to clear 65 HP.
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 1;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 2;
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

        // Removes 2, 2, 3 and 5 HP across the same level tiers; at level 20, 13 hits clear 65 HP.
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

    public void DownHPc()
    {

        // Removes 3, 3, 5 and 6 HP by tier; at level 20, 11 hits clear 65 HP (6 × 11 = 66).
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

    public void DownHPd()
    {

        // Removes 5, 5, 7 and 9 HP by tier; at level 20, 8 hits clear 65 HP (9 × 8 = 72).
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 5f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 7f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 9f;
        }
        else
        {
            actualHP -= 5f;
        }
    }

    public void DownHPe()
    {

        // The strongest tag removes 9, 9, 11 and 14 HP by tier. At level 1 it takes 8 hits (9 × 8
        // = 72); at level 20 it takes 5 hits (14 × 5 = 70).
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 9f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 11f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 14f;
        }
        else
        {
            actualHP -= 9f;
        }
    }

    public void CheckHP()
    {
        // enemyDefeated is static, so clearing it here affects every instance.
        enemyDefeated = false;

        if (actualHP <= 0f)
        {
            // Defeat runs 0.1 s later; a further hit in that window finds it pending and does not
            // schedule it again.
            if (!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            // The damage sound plays only when the enemy survives the hit.
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    public void EnemyDefeat()
    {
        // Destroy is deferred to the end of the frame, so the spawn transforms below are still
        // valid.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // Every defeat adds 75 to PlayerScript.PlayerExp, whether or not the orb spawns.
        PlayerScript.PlayerExp += 75;
    }

    //Figth Changes 
    IEnumerator OutOfKnockBack()
    {
        // Waits and clears a flag only when that flag is already true: EnemyOnKnockBack after 0.5
        // s, then EnemyKnockBack after a further 1.5 s. A flag that is false is skipped with no
        // wait.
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

    /// <summary>
    /// Each hit starts its own 2 s translucent phase. An earlier coroutine that finishes first
    /// restores full opacity even while a later one is still running.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color HitI = new Color(1, 1, 1, 0.29411766f);
        spriteRenderer.color = HitI;
        yield return new WaitForSeconds(2);
        Color HitF = new Color(1, 1, 1, 1);
        spriteRenderer.color = HitF;
    }

    /// <summary>
    /// Editor-only range circles; rangeShoot and rangePersecution are drawn here as well as the
    /// ranges the movement reads.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeShoot);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);
    }
}
