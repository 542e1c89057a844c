/*
 * Runs a stationary turret that fires at most one Enemy03CBulletPrefab per 2.5 s while the player
 * is within rangeShoot and PlayerScript.ToEvent is 0. Damage for each bullet tag is a fixed step
 * chosen by PlayerScript.PlayerLevel rather than a derived value, and CheckHP schedules
 * EnemyDefeat once HP reaches zero. EnemyDefeat spawns particles, may drop an orb depending on the
 * phase kept by RandomizeDrop, and adds experience.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stationary turret. It fires when the player is within rangeShoot. Its enemyDefeated flag is
/// static, so all turrets share it; the other state flags belong to each turret.
/// </summary>
public class E03C1Script : MonoBehaviour
{

    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Collider2D colaider;


    public float rangeClose = 1f;
    public float rangeShoot = 3f;
    public float rangeAttack = 5f;
    public float playerPos;
    public float actualHP;
    private int i;

    /// <summary>
    /// Default 120 is not scaled by player level here; only the inspector value changes it.
    /// </summary>
    public float MaxHP = 120;
    public bool OnRange;
    public bool OnAttack;
    public static bool enemyDefeated;
    public bool EnemyOnKnockBack;
    public bool EnemyKnockBack;
    public bool CanMove;


    public GameObject EnemyDefeatParticlesPrefab, HitParticlesPrefab, Enemy03CBulletPrefab, OrbePrefab;


    public Transform EnDefPartic, PointImpact, ProjectilSpawn, SpawnOrbe;

    public AudioSource audioSource;
    public AudioClip soundDamage;

    void Start()
    {

        Physics2D.IgnoreLayerCollision(9, 10, true); //Ignora colisiones con jugador//

        actualHP = MaxHP;

        transform.position = new Vector2(transform.position.x, transform.position.y);
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        OnAttack = false;
        // If no object carries the Player tag, FindGameObjectWithTag returns null and reading
        // transform throws.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        EnemyKnockBack = false;
        CanMove = true;
    }

    private void FixedUpdate()
    {

        // Distance is taken from the transform, since this class holds no rigidbody reference.
        playerPos = Vector2.Distance(player.position, transform.position);


        ///////Attacking
        ///

        if (playerPos < rangeShoot && OnAttack == false  && PlayerScript.ToEvent == 0f)
        {
            // Attack raises OnAttack before returning, so later steps skip this call until
            // CanAttack clears it 2.5 s on.
            Attack();
        }


        if (playerPos < rangeAttack)
        {
            // OnRange does not decide firing in this class; a player at exactly rangeAttack leaves
            // it unchanged.
            OnRange = true;
        }
        else if (playerPos > rangeAttack)
        {
            OnRange = false;
        }

        ////

        StartCoroutine(RandomizeDrop());

    }


    private void Attack()//////////////////Personalized//////////
    {
        OnAttack = true;

        Instantiate(Enemy03CBulletPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);



        StartCoroutine(CanAttack());




    }


    IEnumerator CanAttack()
    {
        yield return new WaitForSeconds(2.5f);
        OnAttack = false;
    }


    /// <summary>
    /// Started from every FixedUpdate; only runs that begin while i is 0 change it, stepping it to
    /// 1 and 2 one second apart and back to 0 two seconds later, which sets when EnemyDefeat drops
    /// an orb.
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





    //When the iteract with player bullet//
    void OnTriggerEnter2D(Collider2D col)
    {
       

        if (col.tag == "Bullet")
        {
            // Every bullet tag here is gated by EnemyKnockBack; Grenade, Splash and gatling tags
            // cause no damage in this class.
            if (EnemyKnockBack == false)
            {
               

                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                // HP drops before CheckHP so the check sees this hit.
                DownHP();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }




        }



        if (col.tag == "BulletB")
        {
            if (EnemyKnockBack == false)
            {
                
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPb();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletC")
        {
            if (EnemyKnockBack == false)
            {
               
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPc();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletD")
        {
            if (EnemyKnockBack == false)
            {
                
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPd();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
        if (col.tag == "BulletE")
        {
            if (EnemyKnockBack == false)
            {
               
                Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
                DownHPe();
                CheckHP();
                StartCoroutine(OutOfKnockBack());
                StartCoroutine(ChangeColorEnemy());
            }
        }
       

        if (col.tag == "Player")
        {
            // Touching the player sets PlayerScript.cgType to 1, but only while PlayerScript.OnHG
            // is 0.
            if (PlayerScript.OnHG == 0f)
            {
                PlayerScript.cgType = 1f;
            }
        }
    }



    /// <summary>
    /// Damage steps by player level: below 15 (the else branch gives levels under 5 the same
    /// value), 15 to 19, and 20 or more. Bullet deals 1, 2 or 3, so at level 1 the default 120 HP
    /// takes 120 Bullet hits.
    /// </summary>
    public void DownHP()
    {

        if (PlayerScript.PlayerLevel >= 5 && PlayerScript.PlayerLevel < 15)
        {
            actualHP = actualHP - 1;

        }
        else if (PlayerScript.PlayerLevel >= 15 && PlayerScript.PlayerLevel < 20)
        {
            actualHP = actualHP - 2;

        }
        else if (PlayerScript.PlayerLevel >= 20)
        {
            actualHP = actualHP - 3;
        }
        else
        {
            actualHP = actualHP - 1;

        }


    }
    /// <summary>
    /// BulletB and BulletC share the steps 3, 5 and 6.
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
    public void DownHPc()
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
    /// BulletD deals 9, 12 or 15; at level 16 a 120 HP turret falls after 10 hits, since 10 × 12 =
    /// 120.
    /// </summary>
    public void DownHPd()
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
            actualHP = actualHP - 15;

        }
        else
        {
            actualHP = actualHP - 9;
        }
    }
    /// <summary>
    /// BulletE deals 7, 9 or 12 by the same level bands.
    /// </summary>
    public void DownHPe()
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
            actualHP = actualHP - 12;

        }
        else
        {
            actualHP = actualHP - 7;
        }
    }


    public void CheckHP()
    {
        // Static flag shared by every turret; any hit on any turret resets it to false.
        enemyDefeated = false;

        if (actualHP <= 0)
        {
            // The defeat is delayed 0.1 s; repeated hits in that time do not schedule it again.
            // Nothing clamps HP below zero here.
            if (!IsInvoking("EnemyDefeat"))
                Invoke("EnemyDefeat", 0.1f);
        }
    }
    public void EnemyDefeat()
    {
        // Destroy is deferred to the end of the frame, so the spawns and reward below still run.
        Destroy(gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        // Orb only when the RandomizeDrop phase is 2 at the moment of defeat.
        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        // Adds 105 experience; unlike the chasing enemy, no score is added.
        PlayerScript.PlayerExp = PlayerScript.PlayerExp + 105;
    }


    /// <summary>
    /// Only clears flags that are already true: EnemyOnKnockBack after 0.5 s, then EnemyKnockBack
    /// after a further 1.5 s; with both false on entry it ends at once, and it never raises either
    /// flag.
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

    ////////ChangeColor done Attack of sword///////
    ///
    IEnumerator ChangeColorEnemy()
    {
        // Fades to partial opacity for one second; each hit starts its own run, so an earlier run
        // can restore full opacity while a later one is still waiting.
        spriteRenderer.color = new Color(1, 1, 1, 0.29411766f);
        yield return new WaitForSeconds(1f);
        spriteRenderer.color = new Color(1, 1, 1, 1);
    }



    /////Circle colliders in scene/////
    ///
    void OnDrawGizmos()
    {

        // Draws the shoot, close and attack radii in the Scene view.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeShoot);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);

    }
}
