  /*
   * Each physics step it measures distance to the Player-tagged object found at Start. It moves
   * toward a point one unit left of the player while inside rangeVision, sets OnRange and faces
   * the player. Bullet triggers take HP per tag by PlayerScript.PlayerLevel, start a one-second
   * knockback that halts movement and ignores further hits, and play a damage sound if the enemy
   * survives. At zero HP EnemyDefeat runs 0.1 s later, giving 20 experience and an orb when the
   * counter i reads 2.
   */
  using System.Collections;
  using System.Collections.Generic;
  using UnityEngine;

public class Enemy01Script : MonoBehaviour
{
    /// <summary>
    /// Reset every FixedUpdate to 0 during knockback and 2 otherwise.
    /// </summary>
    public float enemySpeed = 2f;
    public float playerPos;
    public float rangeVision = 5f;
    public float rangeClose = 1f;
    public float rangeShoot = 1f;
    public float rangeAttack = 1.5f;
    public float rangePersecution = 2.5f;
    /// <summary>
    /// Stepped 0 → 1 → 2 → 0 by RandomizeDrop; EnemyDefeat drops an orb only at 2.
    /// </summary>
    private int i = 0;
    /// <summary>
    /// Filled from the Player tag at Start rather than the inspector.
    /// </summary>
    private Transform player;
    public Rigidbody2D rb2D;

    public SpriteRenderer spriteRenderer;
    public static bool faceLeft;

    public bool OnRange;
    public bool Attack;
    public Animator animator;
    public Collider2D colaider;

    public float MaxHP = 10f;
    public float actualHP;

    public GameObject EnemyDefeatParticlesPrefab;
    public Transform EnDefPartic;
    public Transform PointImpact; //Es dentro del objeto para colocar particulas de impacto
    public GameObject HitParticlesPrefab;

    /// <summary>
    /// Static, shared across all instances of this class; Start and CheckHP set it to false and
    /// EnemyKnocbak reads it.
    /// </summary>
    public static bool enemyDefeated = false;
    public bool EnemyOnKnockBack;
    public GameObject OrbePrefab;
    public Transform SpawnOrbe;

    public AudioSource audioSource;
    public AudioClip soundDamage;
    void Start()
    {
        // Project-wide physics setting repeated by every instance.
        Physics2D.IgnoreLayerCollision(9, 10, true);
        actualHP = MaxHP;
        rb2D = GetComponent<Rigidbody2D>();
        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        Attack = false;
        // Takes the first object tagged Player; with none, the lookup returns null and .transform
        // throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;

    }
    private void FixedUpdate()
    {
        //Vector2.Distance es un método que funciona mejor para el cálculo de 
        //la distancia y posición entre enemigo y player
        playerPos = Vector2.Distance(player.position, rb2D.position);
        // Sets the speed the move below uses this step.
        if (EnemyOnKnockBack)
        {
            enemySpeed = 0;
        }else if (!EnemyOnKnockBack)
        {
            enemySpeed = 2f;
        }

        //#########MOVIMIENTO HACIA EL PJ#########

        if (playerPos < rangeVision && !EnemyOnKnockBack && PlayerScript.ToEvent == 0)
        {
            // The target is always one unit to the player's left, whichever side the enemy is on.
            // At speed 2 and a 0.02 s fixed step, each step moves up to 0.04 units.
            Vector2 targetPosition = new Vector2(player.position.x - 1, player.position.y);
            Vector2 newPosition = Vector2.MoveTowards(rb2D.position, targetPosition, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPosition);
        }


        //Ataque a distancia//////////////////
        if (playerPos < rangeAttack && PlayerScript.ToEvent == 0)
        {
            // Set only while nearer than rangeAttack (1.5) with no event active.
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }
        else if (playerPos < rangeClose)
        {
            // Reached only when the player is nearer than rangeClose (1) while ToEvent is nonzero.
            // At exactly 1.5, no branch changes OnRange.
            OnRange = false;
        }


        ////////////////////POSICIÓN/////////////////
        if (player.position.x < transform.position.x)
        {
            // Scale x 1 when the player is to the left, -1 when to the right; equal x keeps the
            // old scale.
            transform.localScale = new Vector3(1f, 1f, 1f);
            faceLeft = true;
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            faceLeft = false;
        }
        // Started every step; only coroutines started while i is 0 wait and advance it.
        StartCoroutine(RandomizeDrop());

    }
    private IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(3);
    }
    public void ES5Projectil()
    {
    }
    void CheckMoving()
    {
        if (i == 0)
        {

        }
        else if (i == 1)
        {

        }
        else if (i == 2)
        {

        }
    }

    /// <summary>
    /// From i == 0: i becomes 1 after 1 s, 2 after 2 s and 0 after 4 s.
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
    /// <summary>
    /// Each tag block is gated by no knockback, and the first match raises it, so a trigger counts
    /// one hit at most. EnemyKnocbak must precede OutOfKnockBack, which tests the flag
    /// synchronously when started.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        //Detecta colisión con pociones

        if(col.tag =="Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            EnemyKnocbak();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // Writes 1 to PlayerScript.cgType while PlayerScript.OnHG is 0, even during knockback.
        if (col.tag == "Player" && PlayerScript.OnHG == 0)
        {
            PlayerScript.cgType = 1;
        }
    }

    /// <summary>
    /// Below 5 and 5–14 deal 1, 15–19 deal 2 and 20+ deal 3. At level 3, MaxHP 10 needs ten hits at
    /// about one per second because of knockback.
    /// </summary>
    public void DownHP()
    {
        if(PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 1;
        }else if(PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 2;
        }else if(PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 3;
        }else
        {
            actualHP -= 1;
        }
    }
    public void DownHPb()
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
    public void DownHPc()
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
    public void DownHPd()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 5;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 7;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 9;
        }
        else
        {
            actualHP -= 5;
        }
    }
    /// <summary>
    /// BulletE deals 9, 9, 11, 14. At level 10 one hit leaves 1 HP, and from level 15 one hit
    /// defeats.
    /// </summary>
    public void DownHPe()
    {
        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP -= 9;
        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP -= 11;
        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP -= 14;
        }
        else
        {
            actualHP -= 9;
        }
    }
    /// <summary>
    /// At zero or below, EnemyDefeat is scheduled by name after 0.1 s; otherwise the damage clip is
    /// assigned and played. The knockback set next keeps more bullets out before defeat runs.
    /// </summary>
    public void CheckHP()
    {
        enemyDefeated = false;
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", 0.1f);
        }else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
    /// <summary>
    /// Destroy completes at the end of the frame, so the particles, the orb check and the 20
    /// experience still run.
    /// </summary>
    public void EnemyDefeat()
    {
        Destroy(gameObject);
        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);
        if(i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        PlayerScript.PlayerExp += 20;
    }
    /// <summary>
    /// Only raises the flag; OutOfKnockBack lowers it after 1 s.
    /// </summary>
    void EnemyKnocbak()
    {
        if (enemyDefeated == false && EnemyOnKnockBack == false)
        {
            EnemyOnKnockBack = true;
        }
    }
    /// <summary>
    /// The flag test runs on start before any wait, so EnemyKnocbak has to be called first.
    /// </summary>
    IEnumerator OutOfKnockBack()
    {

        if (EnemyOnKnockBack == true)
        {

            yield return new WaitForSeconds(1);
            EnemyOnKnockBack = false;
        }
    }

    /// <summary>
    /// Fades to 80/255 alpha for 2 s, longer than knockback, so fades from repeated hits can
    /// overlap.
    /// </summary>
    IEnumerator ChangeColorEnemy()
    {
        spriteRenderer.color = new Color(1, 1, 1, 80 / 255f);        
        yield return new WaitForSeconds(2);
        spriteRenderer.color = new Color(1, 1, 1, 1);

        
    }
    /// <summary>
    /// Editor-only wire circles, one per range radius.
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
