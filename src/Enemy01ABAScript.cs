/*
 * Drives one enemy that walks toward the player and takes tiered damage from tagged bullet
 * triggers. Each physics step FixedUpdate measures the distance to the assigned player and moves
 * toward it only between rangeAttack and rangePersecution. It also drives the animator's Move
 * flag, updates OnRange and turns to face the player. OnTriggerEnter2D subtracts HP by bullet tag
 * and player level and plays a damage sound if the enemy survives. It then sets a one-second
 * knockback that halts movement and ignores further hits. At zero HP EnemyDefeat removes the
 * enemy, adds 12 experience and spawns an orb only if the RandomizeDrop counter i is 2 then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Enemy01ABAScript : MonoBehaviour
{

    #region Movement

    public float enemySpeed = 0.5f;
    /// <summary>
    /// Start does not look this up, so it must be assigned on the component before FixedUpdate
    /// first reads it.
    /// </summary>
    public Transform player;

    public Rigidbody2D rb2D;
    #endregion

    #region Animations

    public SpriteRenderer spriteRenderer;

    public Animator animator;
    /// <summary>
    /// Cycle counter that RandomizeDrop steps through 0, 1, 2 and back to 0; an orb drops on defeat
    /// only while it is 2.
    /// </summary>
    private int i = 0;

    #endregion

    #region Distances
    public float playerPos;
    public float rangeVision = 6f;
    public float rangeClose = 0.5f;
    public float rangeAttack = 1f;
    public float rangePersecution = 3.5f;
    /// <summary>
    /// Static, so all instances share one flag, and it reflects whichever enemy updated its facing
    /// last.
    /// </summary>
    public static bool faceLeft;

    #endregion

    #region Attack
    /// <summary>
    /// Per instance, so each Enemy01ABAScript keeps its own range and attack state.
    /// </summary>
    public bool OnRange ;
    /// <summary>
    /// While true, it blocks the chase and forces the Move animation flag to false.
    /// </summary>
    public bool Attack ;
    #endregion

    #region HP and Defeated
    public float actualHP;
    public float MaxHP = 12f;
    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact;
    public GameObject HitParticlesPrefab;
    public GameObject ProjectilE01aPrefab;
    public Transform ProjectilSpawn;
    /// <summary>
    /// Static and shared by all instances; CheckHP resets it to false on every hit, so
    /// EnemyKnocbak's check depends only on the knockback flag.
    /// </summary>
    public static bool enemyDefeated;
    /// <summary>
    /// While true, hits are ignored and movement stops; OutOfKnockBack clears it one second after
    /// the hit.
    /// </summary>
    public bool EnemyOnKnockBack ;
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;
    #endregion

    #region Sound
    public AudioSource audioSource;
    public AudioClip soundDamage;
    #endregion
    // Use this for initialization
    void Start()
    {
        // Disables collisions between layers 9 and 10 scene-wide.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 to position zeroes z and keeps x and y.
        this.transform.position = new Vector2 (this.transform.position.x, this.transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;

    }


    private void FixedUpdate()
    {

        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Knockback zeroes the chase speed; otherwise the speed is 1 unit per second.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0f;
        }
        else if (!EnemyOnKnockBack)
        {
            enemySpeed = 1f;
        }
        // el enemigo nos sigue
        if (playerPos <= rangePersecution && (playerPos > rangeAttack) && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0f)
        {
            // The lower bound stops the approach at rangeAttack, so with the defaults the enemy
            // closes from 3.5 units to just over 1; at a 0.02-second fixed step it moves 0.02
            // units per step.
            animator.SetBool("Move", true);
            Vector2 playerPos = new Vector2(player.position.x, player.position.y);
            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, playerPos, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPosition);
        }


        // The chase sets Move to true and only these two checks set it to false.
        if (EnemyOnKnockBack)
        {
            animator.SetBool("Move", false);
        }
        if (Attack)
        {
            animator.SetBool("Move", false);
        }

        // se acercan o se alejan 
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else
        {
            enemySpeed = 1f;
        }

        // A distance of exactly 1 counts as in range. With ToEvent nonzero and the distance at or
        // under 1, neither branch runs and OnRange keeps its old value.
        if (playerPos <= rangeAttack && PlayerScript.ToEvent == 0f)
        {
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }


        // direccion del enemigo
        if (player.position.x < transform.position.x)
        {
            // With equal x positions, neither branch runs and the facing is unchanged.
            transform.localScale = new Vector3(1, 1, 1f);
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1f);
            faceLeft = false;
        }
        // Starts a RandomizeDrop every physics step; only runs that begin while i is 0 do
        // anything.
        StartCoroutine(RandomizeDrop());

    }

    #region Item Drop
    /// <summary>
    /// From i at 0 the run waits 1 second and sets 1, then waits 1 second and sets 2, then waits 2
    /// seconds and sets 0. Overlapping runs can shift these transitions.
    /// </summary>
    private IEnumerator RandomizeDrop()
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
    #endregion

    #region HP And Defeated

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Each tag repeats the same sequence with a different damage method, and a hit during
        // knockback does nothing.
        if (col.tag == "Bullet")
        {
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                // Damage comes before CheckHP so the zero check sees this hit; knockback then
                // blocks hits during the 0.1-second wait before defeat.
                DownHP();
                CheckHP();
                EnemyKnocbak();
                StartCoroutine(OutOfKnockBack());
                // The 2-second fade outlasts the 1-second knockback, so the sprite can still be
                // faded when the next hit lands.
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletB")
        {
            if (!EnemyOnKnockBack)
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
            if (!EnemyOnKnockBack)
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
            if (!EnemyOnKnockBack)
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
            if (!EnemyOnKnockBack)
            {
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPe();
                CheckHP();
                EnemyKnocbak();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        //player umbral
        if (col.tag == "Player" && PlayerScript.OnHG == 0f)
        {
            // Touching the player sets PlayerScript.cgType to 1, but only while PlayerScript.OnHG
            // is 0.
            PlayerScript.cgType = 1f;
        }
    }

    /// <summary>
    /// Below level 15 a hit takes 2, levels 15 to 19 take 3, and level 20 and up take 5; with MaxHP
    /// 12, a level-10 player needs 6 Bullet hits.
    /// </summary>
    public void DownHP()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 2f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -=3f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 5;
        }
        else
        {
            actualHP -= 2f;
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
            actualHP -= 5;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -=6f;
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
            actualHP -= 6f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 7;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 9f;
        }
        else
        {
            actualHP -= 6f;
        }
    }
    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 7f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 8;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 9f;
        }
        else
        {
            actualHP -= 7f;
        }
    }
    /// <summary>
    /// Every tier takes at least 15, more than MaxHP 12, so one BulletE hit always brings HP to
    /// zero or below.
    /// </summary>
    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 15f;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 18f;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 20f;
        }
        else
        {
            actualHP -= 15f;
        }
        
    }
    /// <summary>
    /// On survival the damage clip is assigned and played; at zero or below, EnemyDefeat runs 0.1
    /// seconds later through its name.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the particle and orb spawns after it still
    /// work; each kill adds 12 to PlayerExp.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i==2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        PlayerScript.PlayerExp += 12f;
    }
#endregion
    #region Knock Back

    private void EnemyKnocbak()
    {
        if (!enemyDefeated && !EnemyOnKnockBack)
        {
            EnemyOnKnockBack = true;
        }
    }
    /// <summary>
    /// If the flag is already false when this starts, it ends without waiting.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
        if (EnemyOnKnockBack)
        {
            yield return new WaitForSeconds(1f);
            EnemyOnKnockBack = false;
        }

    }
    #endregion

    #region Visible Damage
    private IEnumerator ChangeColorEnemy()
    {
        Color color = new Color(1, 1, 1f, 0.294f);
        spriteRenderer.color = color;
        yield return new WaitForSeconds(2f);
        Color color1 = new Color(1, 1, 1f, 1f);
        spriteRenderer.color = color1;
    }
    #endregion
    #region Gizmos
    /// <summary>
    /// Draws the four range radii around the enemy in the Scene view for tuning in the editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
        Gizmos.DrawWireSphere(transform.position, rangePersecution);

    }
    #endregion

}
