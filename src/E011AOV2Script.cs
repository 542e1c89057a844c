/*
 * Runs one enemy that chases the object tagged Player, fires projectile volleys when near and
 * takes damage from several tagged projectiles. Start sizes MaxHP from PlayerScript.PlayerLevel
 * and fills the health bar. Each FixedUpdate then eases the bar, moves toward the player, sets
 * OnRange, turns toward the player and calls Attacking. Trigger hits go through a damage method,
 * then CheckHP, then the knockback and colour coroutines, whose flags gate both further hits and
 * chasing. The counter i, cycled by RandomizeDrop, decides in EnemyDefeat whether an orb drops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class E011AOV2Script : MonoBehaviour
{
    private Transform player;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    public Rigidbody2D rb2D;
    public Collider2D colaider;
    public float actualHP;
    /// <summary>
    /// Phase 0, 1 or 2, advanced only by RandomizeDrop; EnemyDefeat spawns the orb only while it is
    /// 2.
    /// </summary>
    int i;

    /// <summary>
    /// EnemyDefeat spawns DropRecoveryPrefab only when this is exactly 1; nothing in this class
    /// writes it.
    /// </summary>
    public float DropRecovery;
    public float[] RandomDrop;

    public float playerPos;

    /// <summary>
    /// faceLeft and enemyDefeated are static and shared by every instance; the range, attack,
    /// knockback and move flags belong to each enemy.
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
    public Transform SpawnDropRecovery;

    public GameObject EnemyDefeatParticlesPrefab;
    public GameObject HitParticlesPrefab;


    public GameObject OrbePrefab;
    public GameObject ProjectilPrefab;
    public GameObject DropRecoveryPrefab;

    public AudioSource audioSource;
    public AudioClip soundDamage;
    private Transform colPos;

    /// <summary>
    /// Copy of PlayerScript.PlayerLevel taken once in Start; PLDamage = PLD * 2 + 0.5 is the damage
    /// of a plain hit, e.g. 10.5 at level 5.
    /// </summary>
    public float PLD;

    /// <summary>
    /// The inspector value stays in force unless the player level is exactly 5, 10, 15, 20 or 25,
    /// when EnemyMaxHP replaces it.
    /// </summary>
    public float MaxHP = 7;
    public float PLDamage;

    public float enemySpeed = 3.0f;

    public float rangeVision = 6;
    public float rangeClose = 1;
    public float rangeShoot = 1;
    public float rangeAttack = 3;
    public float rangePersecution = 5;

    private float inicialSpeed = 2;
    /// <summary>
    /// Rate, in fill units per second, at which the health bar moves toward actualState.
    /// </summary>
    private float speed = 100.0f;
    public Image EnemyHPBarr;
    public Text EnemyMaxHPtext;
    /// <summary>
    /// Target fill fraction for the bar, set by RefreshHP after each hit.
    /// </summary>
    private float actualState;

    public Transform CanvasPos;
    public GameObject CanvasE;


    void Start()
    {
        // Turns off collisions between physics layers 9 and 10 for the whole scene, not only for
        // this object.
        Physics2D.IgnoreLayerCollision(9, 10, true);

        EnemyMaxHP();
        // Must follow EnemyMaxHP so the enemy starts at the level-scaled maximum.
        actualHP = MaxHP;

        rb2D = GetComponent<Rigidbody2D>();
        // Assigning a Vector2 to the position sets z to 0 and keeps x and y.
        transform.position = new Vector2(transform.position.x, transform.position.y);

        // enemyDefeated is static, so this resets it for every instance.
        enemyDefeated = false;
        EnemyOnKnockBack = false;
        EnemyKnockBack = false;
        CanMove = true;
        Attack = false;

        player = GameObject.FindGameObjectWithTag("Player").transform;
        // Because actualHP equals MaxHP at this point, these lines leave the bar full and the
        // target fraction at 1.
        actualState = EnemyHPBarr.fillAmount;
        EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        EnemyHPBarr.fillAmount = 1;
        EnemyHPBarr.fillAmount = (actualHP / MaxHP);
        RefreshHP(actualHP / MaxHP);
    }


    void FixedUpdate()
    {
        animator.SetBool("Move", true);
        EnemyMaxHPtext.text = MaxHP.ToString();
        EnemyHPController();
        // Keeps the health canvas one unit above CanvasPos every step.
        CanvasE.transform.position = new Vector2(CanvasPos.position.x, CanvasPos.position.y + 1);

        playerPos = Vector2.Distance(player.position, rb2D.position);

        // Speed is 0 for the 0.1 s that OutOfKnockBack keeps EnemyOnKnockBack true.
        if (EnemyOnKnockBack == true)
        {
            enemySpeed = 0;
        }
        else if (EnemyOnKnockBack == false)
        {
            enemySpeed = 3;
        }

        // Chasing needs the player within rangePersecution, no knockback, no volley in progress
        // and PlayerScript.ToEvent at 0. Inside FixedUpdate, Time.deltaTime is the fixed step, so
        // at speed 3 and a 0.02 s step the body moves 0.06 units.
        if (playerPos <= rangePersecution && EnemyOnKnockBack == false && Attack == false && PlayerScript.ToEvent == 0)
        {
            Vector2 target = new Vector2(player.position.x, player.position.y);
            Vector2 newPos = Vector2.MoveTowards(rb2D.position, target, enemySpeed * Time.deltaTime);
            rb2D.MovePosition(newPos);
        }
        if (playerPos <= rangeClose)
        {
            enemySpeed = 0;
        }
        else
        {
            enemySpeed = 3;
        }

        // No branch matches when the distance equals rangeAttack exactly, or is below it while
        // ToEvent is not 0 and not below rangeClose; in those cases OnRange keeps its previous
        // value.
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



        // The x scale flips the sprite, and the canvas x scale is flipped in step with it; equal x
        // positions change nothing. faceLeft is static, so it holds the value of whichever enemy
        // wrote it last.
        if (player.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1, 1, 1);
            faceLeft = true;
            CanvasE.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        }
        else if (player.position.x > transform.position.x)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            faceLeft = false;
            CanvasE.transform.localScale = new Vector3(-0.2f, 0.2f, 1);
        }

        Attacking();
        // A new coroutine starts every physics step; those that find i not 0 end at once.
        StartCoroutine(RandomizeDrop());
        Random.Range(0, RandomDrop.Length);
    }

    private void Attacking()
    {
        // A volley starts only while Attack is false, and CanAttack clears it 3 s later, so there
        // is at most one volley every 3 s.
        if (OnRange && Attack == false && PlayerScript.ToEvent == 0)
        {
            Attack = true;
            CanMove = false;
            Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
            // The second projectile comes 0.5 s later through Invoke, which finds the method by
            // its name string, so SpawnProjectil must keep that exact name.
            Invoke("SpawnProjectil", 0.5f);
            StartCoroutine(CanAttack());
        }
    }

    void SpawnProjectil()
    {
        Instantiate(ProjectilPrefab, ProjectilSpawn.position, ProjectilSpawn.rotation);
    }
    private IEnumerator CanAttack()
    {
        // CanMove comes back after 0.5 s; Attack, which blocks chasing and new volleys, stays true
        // for 2.5 s more.
        yield return new WaitForSeconds(0.5f);
        CanMove = true;
        yield return new WaitForSeconds(2.5f);
        Attack = false;
    }

    IEnumerator RandomizeDrop()
    {
        // A coroutine started while i is 0 sets i to 1 after 1 s, to 2 after another 1 s, and back
        // to 0 after 2 s more. So i sits at 2 for about two of every four seconds. Each inner
        // check passes because i was just set.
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
        // Gatling hits are gated by EnemyKnockBack (0.3 s) and put particles at the bullet. All
        // other tags are gated by EnemyOnKnockBack (0.1 s) and use PointImpact. StartCoroutine
        // runs OutOfKnockBack up to its first yield at once, so the flags are set before this
        // method returns.
        if (col.tag == "BulletGatlingun" && EnemyKnockBack == false)
        {
            colPos = col.transform;

            Instantiate(HitParticlesPrefab, colPos.position, colPos.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Bullet" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHP();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletB" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPb();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletC" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPc();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletD" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPd();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "BulletE" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPe();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }

        // Grenade and Splash deal a fixed 25 and 22, whatever the player level.
        if (col.tag == "Grenade" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPG();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
        if (col.tag == "Splash" && EnemyOnKnockBack == false)
        {
            Instantiate(HitParticlesPrefab, PointImpact.position, PointImpact.rotation);
            DownHPS();
            CheckHP();
            StartCoroutine(OutOfKnockBack());
            StartCoroutine(ChangeColorEnemy());
        }
    }

    public void DownHP()
    {      
        // Each damage variant subtracts its amount and passes the new fraction to RefreshHP.
        // Clamping to 0..MaxHP happens later in EnemyHPController, so this fraction can be
        // negative on a killing hit.
        actualHP -= PLDamage;
        RefreshHP((actualHP / MaxHP));
    }
    public void DownHPG()
    {
        actualHP -= 25;
        RefreshHP((actualHP / MaxHP));
    }
    public void DownHPS()
    {
        actualHP -= 22;
        RefreshHP((actualHP / MaxHP));
    }
    public void DownHPb()
    {
        // At level 5 (PLDamage 10.5) a BulletB hit removes 22.5, so a 45 HP enemy falls to 0 on
        // the second hit.
        actualHP -= PLDamage + 12;
        RefreshHP((actualHP / MaxHP));
    }
    public void DownHPc()
    {
        actualHP -= PLDamage + 9;
        RefreshHP((actualHP / MaxHP));
    }
    public void DownHPd()
    {
        actualHP -= PLDamage + 7;
        RefreshHP((actualHP / MaxHP));
    }
    public void DownHPe()
    {
        actualHP -= PLDamage + 5;
        RefreshHP((actualHP / MaxHP));
    }
    public void CheckHP()
    {
        enemyDefeated = false;

        // Defeat runs 0.1 s later through Invoke by name; the damage sound plays only on hits that
        // leave HP above 0.
        if (actualHP <= 0)
        {
            Invoke("EnemyDefeat", .1f);       
        }
        else
        {
            audioSource.clip = soundDamage;
            audioSource.Play();
        }
    }
      
    public void RefreshHP(float healthPercentage)
    {
        actualState = healthPercentage;
    }

    void EnemyHPController()
    {
        if (EnemyHPBarr.fillAmount != actualState)
        {
            // Each call moves up to speed × fixed step: 2 at the default 0.02 s step, which is
            // more than the whole 0..1 range, so the bar reaches its target in one step.
            EnemyHPBarr.fillAmount = Mathf.MoveTowards(EnemyHPBarr.fillAmount, actualState, Time.deltaTime * speed);
        }
        if (actualHP >= MaxHP)
        {
            actualHP = MaxHP;
        }
        if (actualHP < 0)
        {
            actualHP = 0;
        }
    }


    public void EnemyDefeat()
    {
        // Destroy takes effect at the end of the frame, so the spawns and rewards below still run.
        Destroy(gameObject);

        Instantiate(EnemyDefeatParticlesPrefab, EnDefPartic.position, EnDefPartic.rotation);

        if (i == 2)
        {
            Instantiate(OrbePrefab, SpawnOrbe.position, SpawnOrbe.rotation);
        }
        if(DropRecovery == 1)
        {
            Instantiate(DropRecoveryPrefab, SpawnDropRecovery.position, SpawnDropRecovery.rotation);
        }


        // Each defeat adds 15 to the static PlayerScript.LevelExp and 12 to
        // PlayerScript.LevelPoints.
        PlayerScript.LevelExp = PlayerScript.LevelExp + 15f;
        PlayerScript.LevelPoints = PlayerScript.LevelPoints + 12f;

    }
    void EnemyMaxHP()
    {
        PLD = PlayerScript.PlayerLevel;
        // Example, level 10: PLDamage = 20 + 0.5 = 20.5 and MaxHP = (20.5 + 0.5) * 3 + 10 = 73.
        // Level 5 gives 11 * 3 + 12 = 45.
        PLDamage = PLD * 2 + 1.0f - .5f;


        if (PlayerScript.PlayerLevel == 5)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 12;
        }
        if (PlayerScript.PlayerLevel == 10)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 10;
        }
        if (PlayerScript.PlayerLevel == 15)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 9;
        }
        if (PlayerScript.PlayerLevel == 20)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 7;
        }
        if (PlayerScript.PlayerLevel == 25)
        {
            MaxHP = (PLDamage + 0.5f) * 3 + 6;
        }
    }


    IEnumerator OutOfKnockBack()
    {
        // EnemyOnKnockBack lasts 0.1 s and blocks movement and non-gatling hits; EnemyKnockBack
        // lasts 0.3 s and blocks only gatling hits.
        EnemyOnKnockBack = true;
        EnemyKnockBack = true;
        yield return new WaitForSeconds(.1f);
        EnemyOnKnockBack = false;
        yield return new WaitForSeconds(.2f);
        EnemyKnockBack = false;

    }
    IEnumerator ChangeColorEnemy()
    {
        // The flash is tinted (blue channel 0.667) for 0.1 s, then partly transparent white for
        // 0.1 s, then opaque white.
        Color RedColor = new Color(1, 1, 0.666666687f, 1);
        spriteRenderer.color = RedColor;
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 0.7058824f);
        yield return new WaitForSeconds(0.1f);
        spriteRenderer.color = new Color(1, 1, 1, 1);
    }
    void OnDrawGizmos()
    {
        // Editor circles for rangeVision, rangeClose and rangeAttack; rangePersecution, which
        // drives chasing, is not drawn.
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, rangeVision);
        Gizmos.DrawWireSphere(transform.position, rangeClose);
        Gizmos.DrawWireSphere(transform.position, rangeAttack);
    }

}
