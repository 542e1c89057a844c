/*
 * Runs an enemy that chases the player inside rangePersecution and, within rangeAttack, fires two
 * projectiles 0.5 s apart. Its 3 s attack cycle also pauses the chase. OnTriggerEnter2D picks a
 * damage method by bullet tag (Bullet, BulletB to BulletE), each with its own table stepped on
 * PlayerScript.PlayerLevel. CheckHP then schedules EnemyDefeat once HP reaches 0. RandomizeDrop
 * keeps cycling the counter i, which EnemyDefeat reads to decide whether an orb drops with the
 * experience award.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class E02C2Script : MonoBehaviour
{
    public float MaxHP = 175f;
    public float enemySpeed = 2f;
    public float rangeVision = 6.0f;
    public float rangeClose = 1.0f;
    public float rangeAttack = 3.0f;
    public float rangePersecution = 6.5f;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;

    private Transform player;
    //Pointing
    private int i;
    //Variables
    public float actualHP;
    public float playerPos;
    public static bool faceLeft = false;
    public bool OnRange = false;
    public bool Attack = false;
    //Transform To spin
    public Transform EnDefPartic;
    public Transform PointImpact;
    public Transform SpawnOrbe;
    public Transform ProjectilSpawn;
    //Prefab
    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;
    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    //Defeat
    public static bool enemyDefeated; //Defeat
    public bool EnemyOnKnockBack = false;
    public bool EnemyKnockBack = false;
    public bool CanMove;
    //Sound
    public AudioSource audioSource;
    public AudioClip soundDamage;
    void Start()
    {
        //IgnoreCollition
        Physics2D.IgnoreLayerCollision(9, 10, true);
        //HP
        actualHP = MaxHP;
        //Rigido
        rb2D = GetComponent<Rigidbody2D>();
        //Posicion incial
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }
    /// <summary>
    /// Each physics step measures the distance to the player, chases, updates OnRange and facing,
    /// tries Attacking and starts another RandomizeDrop run. All of this relies on player having
    /// been found in Start.
    /// </summary>
    void FixedUpdate()
    {
        //playerPos
        playerPos = Vector2.Distance(player.position, rb2D.position);
        //MoveSpeed
        if (EnemyOnKnockBack == true)
        {enemySpeed = 0f;}
        else if (EnemyOnKnockBack == false)
        { enemySpeed = 2f; }
        //Persecution
        if (playerPos <= rangePersecution && !EnemyOnKnockBack && !Attack && PlayerScript.ToEvent == 0f)
        {
            Vector2 playerPosition = new Vector2(player.position.x, player.position.y);
            // The chase runs only without knockback, so enemySpeed is 2 here. That is a step of 2
            // × deltaTime that stops exactly on the player's position rather than passing it.
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, playerPosition, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }
        //enemySpeed
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0f;
        }
        else { enemySpeed = 2f; }
        //RangeAttack
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0f)
        { OnRange = true; }
        else if (playerPos > rangeAttack)
        { OnRange = false; }
        else if (playerPos < rangeClose)
        { OnRange = false; }
        //Flip sprite
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
        }
        //Attacking
        Attacking();
        StartCoroutine(RandomizeDrop());
    }
    void Attacking()
    {
        // OnRange is only set true while ToEvent is 0. It can stay true from an earlier step after
        // ToEvent changes, so ToEvent is tested again here.
        if (OnRange == true && Attack == false  && PlayerScript.ToEvent == 0f)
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
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
    /// <summary>
    /// A run proceeds only if it finds i at 0, then sets i to 1, 2 and 0 after waits of 1, 1 and 2
    /// s. A new run starts every physics step, and any that find i at 0 overlap. Between them they
    /// keep i cycling with 2 being held for about half of each roughly 4 s cycle.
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
    /// <summary>
    /// A collider has one tag, so at most one branch runs per contact. Each bullet branch is
    /// skipped while EnemyKnockBack is set.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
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
        if (col.tag == "Player")
        {
            // Touching the player sets PlayerScript.cgType to 1 only while PlayerScript.OnHG is 0.
            // This branch costs the enemy no HP.
            if (PlayerScript.OnHG == 0)
            {
                PlayerScript.cgType = 1f;
            }
        }
    }
    /// <summary>
    /// Bullet damage by PlayerLevel: 1 below 15, 2 for 15–19, 3 from 20. At level 20 the 175 HP
    /// takes 59 hits (58 × 3 = 174 leaves 1).
    /// </summary>
    public void DownHP()
    {
        //Caculo del dano al enemigo
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        { actualHP -= 1f; }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        { actualHP -= 2f; }
        else if (PlayerScript.PlayerLevel >= 20f)
        { actualHP -= 3f; }
        else
        { actualHP -= 1f; }
    }
    /// <summary>
    /// BulletB: 3 below 15, 5 for 15–19, 6 from 20.
    /// </summary>
    public void DownHPb()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        { actualHP -= 3f; }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        { actualHP -= 5f; }
        else if (PlayerScript.PlayerLevel >= 20f)
        { actualHP -= 6f; }
        else
        { actualHP -= 3f; }
    }
    /// <summary>
    /// BulletC: 2 below 15, 5 for 15–19, 6 from 20.
    /// </summary>
    public void DownHPc()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        { actualHP -= 2f; }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        { actualHP -= 5f; }
        else if (PlayerScript.PlayerLevel >= 20f)
        { actualHP -= 6f; }
        else
        { actualHP -= 2f; }
    }
    /// <summary>
    /// BulletD: 2 below 15, 3 for 15–19, 5 from 20.
    /// </summary>
    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        { actualHP -= 2f; }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        { actualHP -= 3f; }
        else if (PlayerScript.PlayerLevel >= 20f)
        { actualHP -= 5f; }
        else
        { actualHP -= 2f; }
    }
    /// <summary>
    /// BulletE, the largest table: 7 below 15, 9 for 15–19, 12 from 20. So at level 20 the 175 HP
    /// falls in 15 hits (14 × 12 = 168).
    /// </summary>
    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        { actualHP -= 7f; }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        { actualHP -= 9f; }
        else if (PlayerScript.PlayerLevel >= 20f)
        { actualHP -= 12f; }
        else
        { actualHP -= 7f; }
    }
    public void CheckHP()
    {
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // Hits can still arrive during the 0.1 s delay. The IsInvoking check keeps later
            // lethal hits from scheduling EnemyDefeat again, so it is queued once.
            if (!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat", 0.1f);
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        
        // The orb spawns only if the defeat lands while RandomizeDrop holds i at 2, about 2 s of
        // each roughly 4 s cycle. The experience award below is given either way.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        PlayerScript.PlayerExp += 135f;
    }
    private IEnumerator OutOfKnockBack()
    {

        // Each flag is waited on and cleared only if it is already set when the coroutine reaches
        // it, and this coroutine sets neither. With both false it ends at once. When set,
        // EnemyOnKnockBack clears after 0.2 s and EnemyKnockBack 1.5 s after that.
        if(EnemyOnKnockBack == true)
        {
            yield return new WaitForSeconds(0.2f);
            EnemyOnKnockBack = false;
        }
        if(EnemyKnockBack == true)
        {
            yield return new WaitForSeconds(1.5f);
            EnemyKnockBack = false;
        }

    }
    IEnumerator ChangeColorEnemy()
    {
        Color Color1 = new Color(1.0f, 1.0f, 1f, 0.29411766f);
        spriteRenderer.color = Color1;
        // The sprite stays at reduced alpha for 2 s. A run from an earlier hit can restore full
        // alpha while a later run is still waiting, cutting that flash short.
        yield return new WaitForSeconds(2F);
        Color Color2 = new Color(1.0f, 1.0f, 1f, 1f);
        spriteRenderer.color = Color2;
    }

    //Debug
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(this.transform.position, rangeVision);
        Gizmos.DrawWireSphere(this.transform.position, rangeClose);
        Gizmos.DrawWireSphere(this.transform.position, rangeAttack);
        Gizmos.DrawWireSphere(this.transform.position, rangePersecution);
    }
}
