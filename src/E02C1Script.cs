/*
 * Runs an enemy that walks toward the player inside rangePersecution and, within rangeAttack,
 * fires two projectiles 0.5 s apart. Triggers tagged BulletGatlingun cost it HP by an amount
 * stepped on the player's level. FixedUpdate recomputes the distance each physics step and derives
 * movement, OnRange and facing from it before calling Attacking. A hit goes through DownHP and
 * CheckHP. EnemyDefeat grants experience and orb points 0.1 s after HP reaches 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class E02C1Script : MonoBehaviour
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
    /// <summary>
    /// Static, so all instances write one flag. After each step it holds the facing of whichever
    /// enemy updated last.
    /// </summary>
    public static bool faceLeft = false;
    public bool OnRange = false;
    /// <summary>
    /// Each instance keeps its own flags, so one enemy's attack cooldown or knockback does not
    /// block the others.
    /// </summary>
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
            // Chasing requires no knockback, so enemySpeed here is always the 2 set just above. At
            // a 0.02 s step that moves 0.04 units, and MoveTowards never overshoots the player.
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
        // OnRange comes from FixedUpdate. When ToEvent is non-zero and the distance lies between
        // rangeClose and rangeAttack, no branch there runs and OnRange keeps its old value, so
        // this ToEvent test is what stops the shot.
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
    /// <summary>
    /// The chase needs Attack false, so after firing the enemy stands still for the full 0.5 + 2.5
    /// = 3 s. CanMove is cleared to true after the first 0.5 s.
    /// </summary>
    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }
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
    void OnTriggerEnter2D(Collider2D col)
    {
        // EnemyKnockBack blocks further hits for 0.3 s, longer than the 0.1 s defeat delay. So
        // after a lethal hit no second bullet reaches CheckHP before the object is destroyed.
        if (col.tag == "BulletGatlingun" && !EnemyKnockBack)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }
    /// <summary>
    /// Damage per hit by PlayerLevel: below 5 it is 10, 5–14 is 20, 15–19 is 30, and 20 or more is
    /// 35. So the 175 HP takes 18 hits at level 1 (17 × 10 = 170) and exactly 5 at level 20.
    /// </summary>
    public void DownHP()
    {
        //Caculo del dano al enemigo
        
        if (PlayerScript.PlayerLevel >= 5f && PlayerScript.PlayerLevel < 15f)
        { actualHP -= 20f; }
        else if (PlayerScript.PlayerLevel >= 15f && PlayerScript.PlayerLevel < 20f)
        { actualHP -= 30f; }
        else if (PlayerScript.PlayerLevel >= 20f)
        { actualHP -= 35f; }
        else
        { actualHP -= 10f; }
    }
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
    /// Destroy is deferred to the end of the frame, so the particles and both rewards still happen.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        PlayerScript.PlayerExp += 135f;
        PlayerScript.OrbesPoints += 12f;
    }
    /// <summary>
    /// EnemyOnKnockBack zeroes enemySpeed and halts the chase for 0.1 s. EnemyKnockBack gates hits
    /// for 0.3 s.
    /// </summary>
    private IEnumerator OutOfKnockBack()
    {
        
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;

        yield return new WaitForSeconds(0.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(0.2f);
        EnemyKnockBack = false;
    }
    /// <summary>
    /// The sprite shows at reduced alpha for 0.2 s, which is less than the 0.3 s hit gate, so each
    /// flash ends before the next hit can start one.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        Color Color1 = new Color(1.0f, 1.0f, 1f, 0.29411766f);
        spriteRenderer.color = Color1;
        yield return new WaitForSeconds(0.2f);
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
