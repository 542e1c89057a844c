/*
 * Runs a stationary shooting enemy whose HP lives in actualHP, filled from MaxHP in Start. Each
 * physics step starts a RandomizeDrop coroutine and calls Attacking, which fires only when OnRange
 * is true, no shot is pending and PlayerScript.ToEvent is 0; OnRange is not written anywhere in
 * this class. A trigger from one of five bullet tags runs that tag's damage method and then
 * CheckHP, which either plays the hurt sound or schedules EnemyDefeat. At defeat, the counter i
 * from RandomizeDrop decides whether an orb spawns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enemy that fires a projectile every 2.5 s while its OnRange flag is set, takes fixed
/// level-scaled damage per bullet tag, and awards 105 player experience on defeat.
/// </summary>
public class E06C5Script : MonoBehaviour
{
    Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator; //animaciones del personaje
    public Collider2D colaider;

    /// <summary>
    /// Copied into actualHP in Start. Worked case: at level 20 each BulletE hit removes 14, so 16
    /// hits leave 1 HP and the 17th is lethal.
    /// </summary>
    public float MaxHP = 225;
    public float actualHP;
    /// <summary>
    /// Drop-cycle counter that RandomizeDrop moves 0, 1, 2 and back to 0; EnemyDefeat spawns an orb
    /// only when it reads 2.
    /// </summary>
    private int i;

    //Vision
    public float rangeVision = 5f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 3.5f;

    //Movimiento
    public float playerPos;
    /// <summary>
    /// faceLeft and enemyDefeated are static, so every instance of this class shares them; the other
    /// flags belong to each enemy, so one enemy setting Attack or EnemyKnockBack affects only itself.
    /// </summary>
    public static bool faceLeft;
    public bool OnRange;
    public bool Attack;

    //Muerte
    public static bool enemyDefeated;

    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;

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


    // Start is called before the first frame update
    void Start()
    {
        // IgnoreLayerCollision is a global physics setting, so this turns off contacts between
        // layers 9 and 10 for every object, not only this enemy.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        transform.position = new Vector2(transform.position.x, transform.position.y);
        // enemyDefeated is static, so each instance that starts resets the one flag shared by all
        // enemies of this class.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        Attack = false;
        // FindGameObjectWithTag returns null when no object has the tag, and reading .transform
        // then throws, so a Player-tagged object must already exist.
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void FixedUpdate()
    {
        // A coroutine runs synchronously up to its first yield, so a RandomizeDrop started while i
        // is 1 or 2 ends at once; only starts made while i is 0 wait.
        StartCoroutine(RandomizeDrop());
        Attacking();
    }

    #region Ataque
    void Attacking()
    {
        if (OnRange && !Attack && PlayerScript.ToEvent == 0)
        {
            // Attack is set before spawning so later physics steps skip this branch until
            // CanAttack clears it.
            Attack = true;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            StartCoroutine(CanAttack());
        }
    }
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2.5f);

        Attack = false;
    }
    #endregion

    #region recuperacion
    /// <summary>
    /// Moves i from 0 to 1 after 1 s, to 2 after another 1 s, and back to 0 after 2 more s, so i is
    /// 2 for the last 2 s of each 4 s cycle. Each inner check follows the assignment that makes it
    /// true.
    /// </summary>
    IEnumerator RandomizeDrop()
    {
        if(i == 0)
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
    #endregion

    #region Daño
    /// <summary>
    /// Every bullet branch does the same steps in the same order: hit particles at PointImpact, the
    /// tag's damage method, CheckHP, then the knock-back and fade coroutines. A collider has one
    /// tag, so at most one bullet branch runs per contact. All of them are skipped while
    /// EnemyKnockBack is true.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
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
        // Touching the Player while PlayerScript.OnHG is 0 sets PlayerScript.cgType to 1; the
        // enemy itself takes no damage from this.
        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            PlayerScript.cgType = 1f;
        }
    }

    /// <summary>
    /// Damage by PlayerScript.PlayerLevel: 2 below level 15, 3 for 15–19, 5 from 20. The final else
    /// also catches levels below 5.
    /// </summary>
    public void DownHP()
    {
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 2;
        }
        else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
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
    /// Damage is 3 below level 15, 5 for 15–19 and 6 from 20.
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
            actualHP = actualHP - 6;
        }
        else
        {
            actualHP = actualHP - 3;
        }
    }
    /// <summary>
    /// Damage is 7 below level 15 and 9 from 15 on, because the last two bands both subtract 9.
    /// </summary>
    public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 7;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 9;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 9;
        }
        else
        {
            actualHP = actualHP - 7;
        }
    }
    /// <summary>
    /// Damage is 7 below level 15, 9 for 15–19 and 10 from 20.
    /// </summary>
    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 7;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 9;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 10;
        }
        else
        {
            actualHP = actualHP - 7;
        }
    }
    /// <summary>
    /// Damage is 9 below level 15, 12 for 15–19 and 14 from 20, the highest of the five tables.
    /// </summary>
    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 9;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 12;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 14;
        }
        else
        {
            actualHP = actualHP - 9;
        }
    }
    #endregion

    #region
    /// <summary>
    /// Every hit, lethal or not, resets the shared enemyDefeated to false. Worked case: with 3 HP
    /// left, a level-16 BulletB hit subtracts 5, which leaves −2, so EnemyDefeat is scheduled and
    /// no hurt sound plays.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            // Delayed by 0.1 s; further hits in that window do not queue EnemyDefeat again.
            if (!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat", 0.1f);
        } else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }

    public void EnemyDefeat()
    {
        // Destroy only takes effect at the end of the frame, so the spawns and the experience
        // award below still run.
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 105;
    }
    #endregion

    #region Sistema De Knock Back
    /// <summary>
    /// Clears only flags that are already true: EnemyOnKnockBack after 0.5 s, then EnemyKnockBack
    /// after a further 1.5 s. When both are false the coroutine ends at once.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {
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
    /// Sets the sprite to about 29% opacity for 2 s and then back to opaque. If hits overlap, the
    /// earliest coroutine restores opacity before a later hit's 2 s are up.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color alpha44 = new Color(1f, 1f, 1f, 0.294117647f);

        spriteRenderer.color = alpha44;
        yield return new WaitForSeconds(2);


        Color alpha = new Color(1f, 1f, 1f, 1f);

        spriteRenderer.color = alpha;
    }
    #endregion

    #region Vision
    /// <summary>
    /// Only rangeVision, rangeClose and rangeAttack get gizmos. rangeShoot and rangePersecution are
    /// not drawn.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision); //vision de persecucion
        Gizmos.DrawWireSphere(transform.position, rangeClose); //vision de cercania
        Gizmos.DrawWireSphere(transform.position, rangeAttack); //vision de ataque
    }
    #endregion
}
